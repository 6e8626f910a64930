/*
 * Code-behind for a user control that declares the case details grid and its columns, fields that
 * ASP.NET binds to the controls of the same id in the markup; it holds no logic.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.CodeEnforcement
{
	public abstract class CaseDetails : System.Web.UI.UserControl
	{
		protected GridColumn gcCondition;
		protected GridColumn gcConditionKey;
		protected GridColumn gridColumn1;
		protected Grid gridCaseDetails;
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
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// InitializeComponent attaches the empty Page_Load handler before base initialisation
		/// runs, so the handler is in place when Load fires.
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
