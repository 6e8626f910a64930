using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for CaseReviewDetailAccessGroup.
	/// </summary>
	public class CaseReviewDetailAccessGroup : Welririx.UI.Web.Controls.Page
	{
		

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected Welririx.UI.Web.Controls.NavigationBar nbDetail;
		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
		protected Welririx.UI.Web.Controls.EditBox ebAccessGroupName;
		protected Welririx.UI.Web.Controls.Label lblExplain;


		/// <summary>
		/// Protected so that auto event wiring can bind to it.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}
	}
}
