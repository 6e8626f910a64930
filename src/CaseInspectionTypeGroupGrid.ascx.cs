namespace Welririx.CDR.CodeEnforcement
{
	using System;
	using Welririx.Core.Business;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;

	/// <summary>
	///		Summary description for CaseInspectionTypeGroupGrid.
	/// </summary>
	public class CaseInspectionTypeGroupGrid : System.Web.UI.UserControl
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Runs InitializeComponent before base.OnInit so Page_Load is attached in time.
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
