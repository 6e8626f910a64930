namespace Welririx.CDR.CodeEnforcement
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// Summary description for HearingTemplateAttendee.
	/// </summary>
	public class HearingTemplateAttendee : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.HTMLComments htmlAttndComments;
		protected Welririx.UI.Web.Controls.EditBox ebAttendeeTitle;
		protected Welririx.UI.Web.Controls.EditBox ebAttendeeName;
		protected Welririx.UI.Web.Controls.EditBox ebAttndExpireDate;
		protected Welririx.UI.Web.Controls.EditBox ebAttndEffectiveDate;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

		/// <summary>
		/// Page_Load does nothing, but it stays wired up through InitializeComponent.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(System.EventArgs e)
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
	}
}
