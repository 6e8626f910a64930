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
	/// Summary description for CaseHearingDetailAccessGroup.
	/// </summary>
	public class CaseHearingDetailAccessGroup : Welririx.UI.Web.Controls.Page
	{
		#region Controls
		/// <summary>
		/// Page that asks for the access group name. ebAccessGroupName is the control
		/// OnSaveDetailAccessGroup targets with its duplicate-name validation message, so its ID
		/// must stay as is.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
		protected Welririx.UI.Web.Controls.EditBox ebAccessGroupName;
		protected Welririx.UI.Web.Controls.Label lblExplain;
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
