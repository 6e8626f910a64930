/*
 * Code-behind for a user control with the case details grid and its columns, filled in by ASP.NET
 * from the markup ids. Its only behaviour comes from the Load handler wired in
 * InitializeComponent.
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
	public abstract class CaseDetailsAddOn : System.Web.UI.UserControl
	{
		protected GridColumn gcCondition;
		protected GridColumn gcConditionKey;
		protected GridColumn gridColumn1;
		protected GridColumn gridColumn3;
		protected GridColumn gridColumn4;
		protected GridColumn gridColumn5;
		protected GridColumn gridColumn6;
		protected GridColumn gridColumn7;
		protected GridColumn gridColumn8;
		protected GridColumn gridColumn9;
		protected GridColumn gridColumn10;
		protected GridColumn gridColumn11;
		protected GridColumn gridColumn12;
		protected GridColumn gridColumn13;
		protected GridColumn gridColumn2;
		protected Grid gridCaseDetails;

		private void Page_Load(object sender, System.EventArgs e)
		{
			base.OnPreRender (e);
		}

		/// <summary>
		/// Raises init event
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{

			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//

			InitializeComponent();

			// The Load handler is attached before the base OnInit runs, so it is in place when
			// Load fires.
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
