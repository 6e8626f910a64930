namespace Welririx.CDR.CodeEnforcement
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web.Controls;

	/// <summary>
	///		Summary description for CaseRegularFeeTypeGridMileStone.
	/// </summary>
	public class CaseRegularFeeTypeGridMileStone : System.Web.UI.UserControl
	{
		/// <summary>
		/// The field name must match the grid ID in the milestone markup, or it stays null.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gridFeeTypes;
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Attaches Page_Load before the base init runs.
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
