/*
 * Code-behind for a user control that shows hearing details in a grid. The grid and its columns
 * are protected fields bound to the control's markup. During OnInit, InitializeComponent attaches
 * Page_Load to the Load event before the base initialization runs.
 */
using System;
using System.Web.UI;

namespace Welririx.CDR.CodeEnforcement
{
    public abstract class CaseHearingDetailsAddOn : System.Web.UI.UserControl
	{
		protected UI.Web.Controls.GridColumn gcCondition;
		protected UI.Web.Controls.GridColumn gcConditionKey;
		protected UI.Web.Controls.GridColumn gridColumn1;
		protected UI.Web.Controls.GridColumn gridColumn3;
		protected UI.Web.Controls.GridColumn gridColumn4;
		protected UI.Web.Controls.GridColumn gridColumn5;
		protected UI.Web.Controls.GridColumn gridColumn6;
		protected UI.Web.Controls.GridColumn gridColumn7;
		protected UI.Web.Controls.GridColumn gridColumn8;
		protected UI.Web.Controls.GridColumn gridColumn9;
		protected UI.Web.Controls.GridColumn gridColumn10;
		protected UI.Web.Controls.GridColumn gridColumn11;
		protected UI.Web.Controls.GridColumn gridColumn12;
		protected UI.Web.Controls.GridColumn gridColumn13;
        protected UI.Web.Controls.Grid gridHearingDetails;
		protected UI.Web.Controls.GridColumn gridColumn2;

        /// <summary>
        /// Runs on Load and passes the load event arguments to the base OnPreRender, so the base
        /// pre-render step is invoked during the Load stage.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {  
            base.OnPreRender (e);
		}

		#region Web Form Designer generated code

        protected override void OnInit(System.EventArgs e)
        {
			InitializeComponent();		
            base.OnInit(e);
        }		
		
		/// <summary>
		///		Required method for Designer support. Do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.Load += new System.EventHandler(Page_Load);
		}
		#endregion
    }
}
