namespace Welririx.CDR.CodeEnforcement
{
	using System;
	using Welririx.Content.Editor;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	/// <summary>
	/// Summary description for CaseInspectionDetailsAddOnEditor.
	/// </summary>
	public class CaseInspectionDetailsAddOnEditor : InfoViewerPage
	{
		/// <summary>
		/// Server-side handles for the editor's controls; each field name has to match the control
		/// ID in the markup or the field stays null.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormula;
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormulaKey;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebOrderNo;
		protected Welririx.UI.Web.Controls.NavigationBar nbDetail;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox InspectionTypeEditBox;
		protected Welririx.UI.Web.Controls.EditBox DetailPageEditBox;
		protected Welririx.UI.Web.Controls.EditBox ebProcessState;
		protected Welririx.UI.Web.Controls.Button bSelectPage;
		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
		
		/// <summary>
		/// Does nothing; the hosting viewer does all the population of these controls.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit so the Page_Load handler is attached before
		/// the page's load stage begins.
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
