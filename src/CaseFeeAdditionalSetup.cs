/*
 * Declares the server controls of a case fee setup page and hooks up an empty load handler; the
 * class holds no logic of its own. OnInit runs InitializeComponent, which attaches Page_Load to
 * Load, and then calls base.OnInit. Each control field starts as null. Under the ASP.NET
 * code-behind model, a field gets its control only when the inheriting markup declares one with
 * the same ID.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.Core.Data;




namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// Summary description for CA_CaseFeeAdditionalSetup.
	/// </summary>
	public class CaseFeeAdditionalSetup : Welririx.UI.Web.Controls.Page
	{
		#region CONTROLS

		//CONTROLS ON THE CASE FEE SETUP PAGE
		protected Welririx.UI.Web.Controls.NavigationBar nbFeeSetup = null;
		/// <summary>
		/// Field names must match the control IDs in the markup exactly; renaming only one side
		/// leaves the field null, and dereferencing it would then throw.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebFeeDescription = null;
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormula = null;
		protected Welririx.UI.Web.Controls.EditBox ebFeeGroup = null;
		protected Welririx.UI.Web.Controls.EditBox ebProcessState = null;
		protected Welririx.UI.Web.Controls.DropDownBox ddbFeeValue = null;
		protected Welririx.UI.Web.Controls.UserControlContainer uccValueSwap = null;
		protected Welririx.UI.Web.Controls.GroupBox gbValue = null;
		protected Welririx.UI.Web.Controls.DropDownBox ddbFeeQty = null;
		protected Welririx.UI.Web.Controls.UserControlContainer uccQtySwap = null;
        protected Welririx.UI.Web.Controls.GroupBox gbQty = null;
        protected Welririx.UI.Web.Controls.EditBox ebDestBudgetNo = null;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate = null;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate = null;
		protected Welririx.UI.Web.Controls.EditBox ebPayOrder = null;
		protected Welririx.UI.Web.Controls.EditBox ebInitialDeposit = null;
		protected Welririx.UI.Web.Controls.Label Label1 = null;
		protected Welririx.UI.Web.Controls.HTMLComments ebComments = null;
		protected Welririx.UI.Web.Controls.EditBox ebDPDescription = null;
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormulaKey = null;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1 = null;
		protected Welririx.UI.Web.Controls.CheckBox cbCashMethod = null;
		protected Welririx.UI.Web.Controls.CheckBox cbCheckMethod = null;
		protected Welririx.UI.Web.Controls.CheckBox cbEscrowMethod = null;
		protected Welririx.UI.Web.Controls.CheckBox cbCreditMethod = null;
		protected Welririx.UI.Web.Controls.CheckBox cbDebitMethod = null;
		protected Welririx.UI.Web.Controls.Label lbPaymentMethodTxt = null;
		#endregion

		/// <summary>
		/// Unlike the fields above, this one has no explicit initializer and uses the standard
		/// ASP.NET AdRotator type rather than a framework control.
		/// </summary>
		protected AdRotator AdRotator1;

		/// <summary>
		/// Empty, so loading the page sets no control values here.
		/// </summary>
		private void Page_Load(object sender, EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Without the InitializeComponent call, Page_Load is never attached to Load, since nothing
		/// else in this class subscribes it.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// base.OnInit raises the Init event for any other subscribers.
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
		#endregion
	}
}
