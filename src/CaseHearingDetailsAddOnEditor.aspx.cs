using System;
using Welririx.UI.Web;
using Welririx.Core;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Editor page for one hearing details row; its edit boxes are declared for the markup and no
	/// values are set in this class.
	/// </summary>
	public class CaseHearingDetailsAddOnEditor : Welririx.UI.Web.Controls.InfoViewerPage
	{
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormula;
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormulaKey;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebOrderNo;
		protected Welririx.UI.Web.Controls.NavigationBar nbDetail;
		protected Welririx.UI.Web.Controls.EditBox Path;

		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox HearingTypeEditBox;
		protected Welririx.UI.Web.Controls.EditBox ebProcessState;
		protected Welririx.UI.Web.Controls.EditBox ClassName;
		protected Welririx.UI.Web.Controls.Button bSelectPage; 
		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent attaches Page_Load, so it has to stay ahead of base.OnInit.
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
		#endregion
	}
}
