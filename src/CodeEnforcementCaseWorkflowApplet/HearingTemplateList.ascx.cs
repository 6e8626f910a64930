namespace CodeEnforcementCaseWorkflowApplet
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls; 
	using Welririx.UI.Web.Events;

	/// <summary>
	/// Summary description for HearingTemplateList.
	/// </summary>
	public class HearingTemplateList : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.GridColumn gcHearingType;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcName;
		protected Welririx.UI.Web.Controls.GridColumn gcLocation;
		protected Welririx.UI.Web.Controls.GridColumn gcAddOn;
		protected Welririx.UI.Web.Controls.Grid gdHearingTypeList;
		protected Welririx.UI.Web.Controls.GridColumn gcCondFormula;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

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
