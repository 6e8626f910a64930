/*
 * Code-behind for the process state detail page of the case workflow manager. It declares the
 * page's server controls, attaches the empty Page_Load handler during initialization, and exposes
 * the case status edit box so other code can reach it through the page object.
 */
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
	///		Page class for CaseWorkflowManagerProcessState.
	/// </summary>
	public class CaseWorkflowManagerProcessState : Welririx.UI.Web.Controls.Page 
	{
		#region Private Declarations
		/// <summary>
		/// ASP.NET binds each protected field to the server control with the same ID in the page
		/// markup. Renaming a field without changing the markup leaves that field null.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebProcessState;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox ebNextStateFormula;
		protected Welririx.UI.Web.Controls.EditBox ebDefaultNextState;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox ebNextStateFormulaHidden;
		protected Welririx.UI.Web.Controls.DropDownItem ddiStatusNone;
		protected Welririx.UI.Web.Controls.CheckBox cbSetStatusDate;
		protected Welririx.UI.Web.Controls.HTMLComments hcComments;
		protected Welririx.UI.Web.Controls.CheckBox cbCalcExpireDate;
		protected Welririx.UI.Web.Controls.DropDownItem ddiDateNone;
        protected Welririx.UI.Web.Controls.CheckBox cbInitialProcessState;
        protected Welririx.UI.Web.Controls.CheckBox cbCompletedProcessState;
        protected Welririx.UI.Web.Controls.NavigationBar nbBldgProcessManagerProcessState;
        protected Welririx.UI.Web.Controls.EditBox ebDisplayOrder;
		protected Welririx.UI.Web.Controls.DropDownBox ddbCaseStatusDate;
		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
		protected Welririx.UI.Web.Controls.GroupBox Groupbox3;
		protected Welririx.UI.Web.Controls.EditBox ebResolveCode;
        protected Welririx.UI.Web.Controls.EditBox ebCaseStatus;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		#endregion

		#region Event Handlers

		private void Page_Load(object sender, System.EventArgs e)
		{

		}


	    #endregion


		#region FPS generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the Load handler is attached during
		/// initialization, before the Load event is raised.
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

		/// <summary>
		/// Read-only access to the case status box; it is the only control this class exposes
		/// publicly.
		/// </summary>
		public EditBox CaseStatus
		{
			get { return ebCaseStatus; }
		}
	}
}
