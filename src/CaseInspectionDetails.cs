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
    ///		Summary description for CaseInspectionDetails.
    /// </summary>
    public abstract class CaseInspectionDetails : System.Web.UI.UserControl
    {
        /// <summary>
        /// ASP.NET binds these fields to markup controls by matching ID. A renamed control leaves
        /// its field null.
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
            // Put user code to initialize the page here
        }




        /// <summary>
        /// Load is wired before base.OnInit raises Init, so Page_Load runs when the control loads.
        /// Keep InitializeComponent first.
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
