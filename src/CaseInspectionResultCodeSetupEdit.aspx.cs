using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for CaseInspectionResultCodeSetupEdit.
	/// </summary>
	public class CaseInspectionResultCodeSetupEdit : Welririx.UI.Web.Controls.Page
	{
        #region UI
		/// <summary>
		/// The field names must match control IDs in the edit markup; the applet reads
		/// ebResultCode, ebFollowupInspCondition and ebScheduledFormula by name.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar nbDetail;
		protected Welririx.UI.Web.Controls.EditBox ebResultCode;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebScheduledFormula;
		protected Welririx.UI.Web.Controls.EditBox ebEffective;
		protected Welririx.UI.Web.Controls.EditBox ebExpires;
		protected Welririx.UI.Web.Controls.EditBox ebAutoComplianceStatus;
		protected Welririx.UI.Web.Controls.DropDownBox ddbResultAction;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.HTMLComments hcComments;
		protected Welririx.UI.Web.Controls.EditBox ebFollowupInspCondition;
		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
	
		/// <summary>
		/// Empty; the editor applet supplies all data and behaviour.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Wires Page_Load before the base init, as the other pages here do.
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
		#endregion
	}
}
