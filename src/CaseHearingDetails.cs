/*
 * Declares an abstract user control whose fields bind to a hearing-details grid and its columns.
 * OnInit calls InitializeComponent, which hooks an empty Page_Load to the Load event.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Content.Editor;
namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Being abstract, it is only created through a derived class.
	/// </summary>
	public abstract class CaseHearingDetails : System.Web.UI.UserControl
	{
		#region Controls
		/// <summary>
		/// Nothing in this class reads or sets these grid and column fields after declaring them.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcCondition;
		protected Welririx.UI.Web.Controls.GridColumn gcConditionKey;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn6;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn7;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn8;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn9;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn10;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn11;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn12;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn13;
		protected Welririx.UI.Web.Controls.Grid gridHearingDetails;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
		#endregion

		/// <summary>
		/// Runs on each Load through the subscription made in InitializeComponent, and its body is
		/// empty.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
						
		}

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// The handler is wired before base.OnInit raises Init, so the Load subscription is in
			// place long before the Load phase.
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
	}
}
