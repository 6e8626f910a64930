using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	///		Page class for CaseWorkflowManagerStatusCheck.
	/// </summary>
	public class CaseWorkflowManagerStatusCheck : Welririx.UI.Web.Controls.Page 
	{
		#region Private Declarations
		/// <summary>
		/// Control fields bound to the controls of the same ID in the status-check markup.
		/// uccCheckTypeGridSwap is the container whose grid view can be swapped.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.DropDownBox ddbStatusChecks;
		protected Welririx.UI.Web.Controls.UserControlContainer uccCheckTypeGridSwap;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox3;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
		protected Welririx.UI.Web.Controls.NavigationBar nbBldgProcessStateStatusCheck;
		protected Welririx.UI.Web.Controls.EditBox ebBldgCheckTitle;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		#endregion


		#region Event Handlers

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#endregion	
		#region FPS generated code

		/// <summary>
		/// InitializeComponent runs before base.OnInit so that Page_Load is wired up before Load is
		/// raised.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN : This call is required by the ASP.NET Web Form Designer.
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
