/*
 * Code-behind for an InfoViewerPage holding the detail type edit controls. The ids include
 * ebProcessState, ebConditionFormula, ClassName and nbDetail, the same names the applet reads, and
 * Page_Load does nothing.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;

namespace Welririx.CDR.CodeEnforcement
{
	public class CaseDetailsAddOnEditor : Welririx.UI.Web.Controls.InfoViewerPage
	{
		#region Controls
		protected EditBox ebConditionFormula;
		protected EditBox ebConditionFormulaKey;
		protected EditBox ebProcessState;
		protected EditBox ebDescription;
		protected EditBox ebOrderNo;
		protected Welririx.UI.Web.Controls.CheckBox cbStartup;
		/// <summary>
		/// Same id as the bar named by the command that DisableSaveButton queues.
		/// </summary>
		protected NavigationBar nbDetail;
		protected EditBox ClassName;
		protected EditBox ebExpireDate;
		protected EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.Button bSelectPage;
		protected GroupBox Groupbox2;
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//

			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
