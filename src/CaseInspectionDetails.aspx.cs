using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>
    /// This is the editor page for an inspection detail type; its controls back the applet's edit
    /// fields.
    /// </summary>
    public class CaseInspectionDetailsEditor : Welririx.UI.Web.Controls.InfoViewerPage
    {
        protected Welririx.UI.Web.Controls.NavigationBar nbDetail;
        protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
        protected Welririx.UI.Web.Controls.EditBox ebDescription;
        /// <summary>
        /// This ID must equal ConditionFormulaEditBoxID in the applet, which reads the formula text
        /// from it on save.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebConditionFormula;
        protected Welririx.UI.Web.Controls.EditBox ebOrderNo;
        protected Welririx.UI.Web.Controls.EditBox ebProcessState;
        protected Welririx.UI.Web.Controls.EditBox ebConditionFormulaKey;
        protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
        protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
        /// <summary>
        /// These IDs must equal PagePathEditBoxID and DetailPageEditBoxID in the applet; a rename
        /// breaks the page-path check on save.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox PagePathEditBox;
        protected Welririx.UI.Web.Controls.EditBox DetailPageEditBox;

        //*****************************************************************************
        //
        // Additional Code included on this page
        //
        //*****************************************************************************

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Put user code to initialize the page here
        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit so the Load handler is attached in time.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
