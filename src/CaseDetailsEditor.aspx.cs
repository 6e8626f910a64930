/*
 * Code-behind for an InfoViewerPage that declares the case detail edit fields, including the
 * formula, process state, dates, order number, startup box and nbDetail bar; ASP.NET fills each
 * field from the markup control of the same id.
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
using System.Xml.Xsl;
using System.IO;

namespace Welririx.CDR.CodeEnforcement
{
	public class CaseDetailsEditor : Welririx.UI.Web.Controls.InfoViewerPage
	{
		#region Controls
		protected GroupBox Groupbox2;
		protected EditBox ebDescription;
		protected EditBox ebConditionFormula;
		protected EditBox ClassName;
		protected EditBox ebOrderNo;
		protected EditBox ebProcessState;
		protected EditBox ebConditionFormulaKey;
		protected EditBox ebEffectiveDate;
		protected EditBox ebExpireDate;
		protected EditBox Path;
		protected Welririx.UI.Web.Controls.CheckBox cbStartup;
        protected NavigationBar nbDetail;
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
