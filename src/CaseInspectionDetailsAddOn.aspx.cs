/*
 * Declares the code-behind of a user control that lists inspection details in one grid with its
 * columns. ASP.NET sets these fields from the controls declared in the matching markup. During
 * Init, OnInit attaches Page_Load to the Load event through InitializeComponent. The class is
 * abstract, so only a derived class, such as one built from the markup, can be created.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>
    ///		Summary description for CaseInspectionDetailsAddOn.
    /// </summary>
    public abstract class CaseInspectionDetailsAddOn : System.Web.UI.UserControl
    {
        /// <summary>
        /// Each protected field is matched by ID to a control in the markup and assigned by
        /// ASP.NET, so renaming a field without its markup ID leaves it null.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn gcCondition;
        protected Welririx.UI.Web.Controls.GridColumn gcConditionKey;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn6;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn7;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn8;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn9;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn10;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn11;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn12;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn13;
        protected Welririx.UI.Web.Controls.Grid gridInspectionDetails;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn14;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn15;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn2;

        //*****************************************************************************
        //
        // Additional Code included on this page
        //
        //*****************************************************************************

        private void Page_Load(object sender, System.EventArgs e)
        {
            base.OnPreRender(e);
        }




        /// <summary>
        /// Page_Load is attached here, during Init, because the Load event fires later in the
        /// control life cycle. Without this wiring Page_Load never runs.
        /// </summary>
        protected override void OnInit(EventArgs e)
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
