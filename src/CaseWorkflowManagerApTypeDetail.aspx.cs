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
	///		Page class for CaseWorkflowManagerApTypeDetail.
	/// </summary>
	public class CaseWorkflowManagerApTypeDetail : Welririx.UI.Web.Controls.Page 
	{
		#region Private Declarations
		/// <summary>
		/// Control fields bound to the controls of the same ID in the page markup.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox     ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox     ebExpireDate;
		protected Welririx.UI.Web.Controls.CheckBox    cbIsInitialState;
		protected Welririx.UI.Web.Controls.CheckBox    cbIsCompleted;
		protected Welririx.UI.Web.Controls.NavigationBar nbCaseWorkflowManagerApTypeDetail;
		protected Welririx.UI.Web.Controls.EditBox     ebApplTypeDesc;
		protected Welririx.UI.Web.Controls.GroupBox	 GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox     ebApType;
		#endregion

		#region Event Handlers

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// InitializeComponent must run before base.OnInit so that Page_Load is hooked up before
		/// the base class raises Load.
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
			HeaderTitle = "Application Type Milestone";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
