/*
 * Declares the server controls of an at-cost case fee setup page and hooks up an empty load
 * handler, holding no logic itself. Compared with the plain setup page, it adds order number,
 * refundable, waivable, auto-pay and used-for controls plus a third user control container, and it
 * lacks the payment method check boxes. OnInit attaches Page_Load through InitializeComponent
 * before calling base.OnInit.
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
	/// Summary description for CaseFeeAtCostSetup.
	/// </summary>
	public class CaseFeeAtCostSetup : Welririx.UI.Web.Controls.Page
	{
		#region CONTROLS

        //CONTROLS ON THE CASE FEE AT COST SETUP PAGE
		protected Welririx.UI.Web.Controls.NavigationBar nbFeeSetup = null;
		/// <summary>
		/// Every field stays null unless the inheriting markup declares a control with the same ID
		/// and a compatible type.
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
		protected Welririx.UI.Web.Controls.EditBox ebOrderNo = null;
		protected Welririx.UI.Web.Controls.EditBox ebPayOrder = null;
        protected Welririx.UI.Web.Controls.EditBox ebInitialDeposit = null;
		/// <summary>
		/// Among the setup pages here, these three check boxes exist only on this at-cost variant.
		/// </summary>
		protected Welririx.UI.Web.Controls.CheckBox cbRefundable = null;
		protected Welririx.UI.Web.Controls.CheckBox cbWaivable = null;
		protected Welririx.UI.Web.Controls.CheckBox cbAutoPay = null;
		protected Welririx.UI.Web.Controls.Label Label1 = null;
		protected Welririx.UI.Web.Controls.HTMLComments ebComments = null;
		protected Welririx.UI.Web.Controls.EditBox ebDPDescription = null;
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormulaKey = null;
		protected Welririx.UI.Web.Controls.UserControlContainer uccSwapInspectionReview = null;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1 = null;
        protected Welririx.UI.Web.Controls.EditBox ebUsedFor = null;
		#endregion

		/// <summary>
		/// Has no initializer and uses the standard ASP.NET AdRotator type.
		/// </summary>
		protected AdRotator AdRotator1;

		/// <summary>
		/// Empty: nothing is set on load.
		/// </summary>
		private void Page_Load(object sender, EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Removing the InitializeComponent call would leave Page_Load unattached, since nothing
		/// else subscribes it.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// base.OnInit raises Init for any other subscribers.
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
