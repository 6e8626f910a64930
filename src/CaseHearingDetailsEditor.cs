using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Editor page for a hearing detail type. Control IDs such as ebConditionFormula,
	/// PagePathEditBox and DetailPageEditBox match the string constants the applet uses with
	/// GetControlValue and SetControlValue, so a rename must change both.
	/// </summary>
	public class CaseHearingDetailsEditor : Welririx.UI.Web.Controls.InfoViewerPage
	{
		#region Controls
		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormula;
		protected Welririx.UI.Web.Controls.EditBox ebOrderNo;
		protected Welririx.UI.Web.Controls.EditBox ebProcessState;
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormulaKey;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.EditBox PagePathEditBox;
		protected Welririx.UI.Web.Controls.EditBox DetailPageEditBox;
		protected Welririx.UI.Web.Controls.NavigationBar nbDetail;
        #endregion
		
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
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
