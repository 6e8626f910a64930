/*
 * A hearing template page that declares edit boxes, group boxes, an HTMLComments control, the grid
 * gdAttendee with its column gcKey, a user control container and a navigation bar. Its only logic
 * is the designer wiring: OnInit calls InitializeComponent, which attaches the empty Page_Load to
 * the Load event, and then lets the base class finish initialization.
 */
namespace Welririx.CDR.CodeEnforcement
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.UI;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

	using Welririx.CDR.CodeEnforcement;


	/// <summary>
	///		Summary description for HearingTemplate.
	/// </summary>
	public class HearingTemplate : Welririx.UI.Web.Controls.Page
	{
		#region Controls declaration
		protected Welririx.UI.Web.Controls.EditBox ebHearingType;
		protected Welririx.UI.Web.Controls.EditBox ebEffective;
		protected Welririx.UI.Web.Controls.EditBox ebExpire;
		protected Welririx.UI.Web.Controls.EditBox ebAddOnState;
		protected Welririx.UI.Web.Controls.EditBox ebCondFormula;
		protected Welririx.UI.Web.Controls.EditBox ebMaxLoad;
		protected Welririx.UI.Web.Controls.EditBox ebName;
		protected Welririx.UI.Web.Controls.EditBox ebLocation;
        protected Welririx.UI.Web.Controls.GroupBox gbRecurrence;
        protected Welririx.UI.Web.Controls.GroupBox gbSOP;
        protected Welririx.UI.Web.Controls.HTMLComments htmlSOP;
        /// <summary>
        /// Declared as its own field so that code can reach this column of gdAttendee directly
        /// instead of searching the grid for it.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn gcKey;
        protected Welririx.UI.Web.Controls.Grid gdAttendee;
        protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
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
			// Runs after InitializeComponent, so the Load subscription already exists when the
			// base Init processing and the later Load event occur.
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
