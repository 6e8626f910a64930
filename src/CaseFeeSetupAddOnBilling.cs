/*
 * Declares the code-behind for the billing form of the add-on case fee setup page. It is a Page
 * subclass whose protected fields reference its controls: a delinquency-exempt check box and a
 * penalty assessment code box, alongside the payment method check boxes and budget number boxes.
 * OnInit hooks the empty Page_Load to Load through InitializeComponent and then calls the base
 * OnInit. FeeDescription gives code in the same assembly access to the description box.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.UI.Web.Controls;
    using System;
    using System.Web.UI.WebControls;

    public class CaseFeeSetupAddOnBilling : Welririx.UI.Web.Controls.Page
    {
        protected Welririx.UI.Web.Controls.CheckBox cbCashMethod;
        protected Welririx.UI.Web.Controls.CheckBox cbCheckMethod;
        protected Welririx.UI.Web.Controls.CheckBox cbCreditMethod;
        protected Welririx.UI.Web.Controls.CheckBox cbDebitMethod;
        /// <summary>
        /// Like the other check boxes, this one names the Welririx namespace in full because
        /// System.Web.UI.WebControls also defines a CheckBox.
        /// </summary>
        protected Welririx.UI.Web.Controls.CheckBox cbDelinquencyExempt;
        protected Welririx.UI.Web.Controls.CheckBox cbEscrowMethod;
        protected Welririx.UI.Web.Controls.CheckBox cbRefundable;
        protected Welririx.UI.Web.Controls.CheckBox cbSurcharge;
        protected Welririx.UI.Web.Controls.CheckBox cbWaivable;
        protected Welririx.UI.Web.Controls.EditBox ebComments;
        protected Welririx.UI.Web.Controls.EditBox ebConditionFormula;
        protected Welririx.UI.Web.Controls.EditBox ebConditionFormulaKey;
        protected Welririx.UI.Web.Controls.EditBox ebDestBudgetNo;
        protected Welririx.UI.Web.Controls.EditBox ebDPDescription;
        protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
        protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
        protected EditBox ebFeeDescription;
        protected Welririx.UI.Web.Controls.EditBox ebFeeGroup;
        protected Welririx.UI.Web.Controls.EditBox ebOrderNo;
        protected Welririx.UI.Web.Controls.EditBox ebPenaltyAssessmentCode;
        protected Welririx.UI.Web.Controls.EditBox ebProcessState;
        protected Welririx.UI.Web.Controls.EditBox ebSourceBudgetNo;
        protected Welririx.UI.Web.Controls.GroupBox gbQty;
        protected Welririx.UI.Web.Controls.GroupBox gbValue;
        protected Welririx.UI.Web.Controls.DropDownBox ddbFeeQty;
        protected Welririx.UI.Web.Controls.DropDownBox ddbFeeValue;
        protected Welririx.UI.Web.Controls.NavigationBar nbFeeSetup;
        protected Welririx.UI.Web.Controls.UserControlContainer uccQtySwap;
        protected Welririx.UI.Web.Controls.UserControlContainer uccValueSwap;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.Label lbPaymentMethodTxt;

        /// <summary>
        /// Reads the field on each call, so callers get null if ebFeeDescription has not been set
        /// yet.
        /// </summary>
        internal EditBox FeeDescription =>
            this.ebFeeDescription;

        private void Page_Load(object sender, EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
        {
            // Attaches the Load handler ahead of base initialization, so it is registered before
            // the Load stage.
            this.InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new EventHandler(this.Page_Load);
        }
    }
}
