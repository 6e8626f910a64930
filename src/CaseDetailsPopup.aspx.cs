/*
 * Code-behind for a popup page that declares the DetailTypeGrid, its columns, a navigation bar and
 * three buttons, each filled from the markup control of the same id; it holds no logic of its own.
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
	public class CaseDetailsPopup : Welririx.UI.Web.Controls.Page
	{
		#region Controls
		protected GridColumn intName;
		protected NavigationBar PageNavBar;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected GridColumn gridColumn1;
		protected GridColumn gridColumn2;
		protected GridColumn gridColumn3;
		protected GridColumn gridColumn4;
		protected GridColumn gridColumn5;
		protected Grid DetailTypeGrid;
		protected GridColumn gridColumn6;
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Attaches the empty Load handler and then runs the base initialisation.
		/// </summary>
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
