/*
 * Declares the code-behind for the initial deposit fee setup page: a Page subclass holding
 * protected references to its check boxes, edit boxes, drop-downs, group boxes and user control
 * containers, plus a Load handler. OnInit first runs InitializeComponent, which attaches Page_Load
 * to the Load event, and then calls the base OnInit. Page_Load has an empty body. No code in this
 * class assigns the fields, so each stays null unless something outside the class sets it.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.UI.Web.Controls;
    using System;
    using System.Web.UI.WebControls;

    public class CaseFeeInitialDepositSetup : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// AdRotator is written without a namespace, so it resolves through the
        /// System.Web.UI.WebControls using. The fields below spell out the Welririx namespace in
        /// full because that using also brings in CheckBox and Label types of its own, which would
        /// make the short names ambiguous.
        /// </summary>
        protected AdRotator AdRotator1;
        protected Welririx.UI.Web.Controls.CheckBox cbCashMethod;
        protected Welririx.UI.Web.Controls.CheckBox cbCheckMethod;
        protected Welririx.UI.Web.Controls.CheckBox cbCreditMethod;
        protected Welririx.UI.Web.Controls.CheckBox cbDebitMethod;
        protected Welririx.UI.Web.Controls.CheckBox cbEscrowMethod;
        protected Welririx.UI.Web.Controls.CheckBox CheckBox1;
        protected Welririx.UI.Web.Controls.GroupBox gbQty;
        protected Welririx.UI.Web.Controls.GroupBox gbValue;
        protected Welririx.UI.Web.Controls.GroupBox gbMinBal;
        protected Welririx.UI.Web.Controls.DropDownBox ddbFeeQty;
        protected Welririx.UI.Web.Controls.DropDownBox ddbFeeValue;
        protected Welririx.UI.Web.Controls.DropDownBox ddMinBalance;
        protected Welririx.UI.Web.Controls.EditBox ebAccountPrefix;
        protected Welririx.UI.Web.Controls.EditBox ebConditionFormula;
        protected Welririx.UI.Web.Controls.EditBox ebConditionFormulaKey;
        protected Welririx.UI.Web.Controls.EditBox ebDestBudgetNo;
        protected Welririx.UI.Web.Controls.EditBox ebDPDescription;
        protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
        protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
        protected Welririx.UI.Web.Controls.EditBox ebFeeDescription;
        protected Welririx.UI.Web.Controls.EditBox ebFeeGroup;
        protected Welririx.UI.Web.Controls.EditBox ebOrderNo;
        protected Welririx.UI.Web.Controls.EditBox ebPayFeeMilestone;
        protected Welririx.UI.Web.Controls.EditBox ebPayOrder;
        protected Welririx.UI.Web.Controls.EditBox ebProcessState;
        protected Welririx.UI.Web.Controls.EditBox edAdditionalMilestone;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.Label lbPaymentMethodTxt;
        protected Welririx.UI.Web.Controls.Label Label1;
        protected Welririx.UI.Web.Controls.NavigationBar nbFeeSetup;
        /// <summary>
        /// Typed as the Welririx HTMLComments control here, while several of the fee type pages use
        /// an EditBox for ebComments.
        /// </summary>
        protected Welririx.UI.Web.Controls.HTMLComments ebComments;
        protected Welririx.UI.Web.Controls.UserControlContainer uccMinBal;
        protected Welririx.UI.Web.Controls.UserControlContainer uccQtySwap;
        protected Welririx.UI.Web.Controls.UserControlContainer uccValueSwap;

        private void Page_Load(object sender, EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
        {
            // Runs before base.OnInit, so the Load handler is attached before base initialization
            // and before any Load event that follows it.
            this.InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new EventHandler(this.Page_Load);
        }
    }
}
