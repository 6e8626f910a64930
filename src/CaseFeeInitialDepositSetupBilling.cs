/*
 * Declares the code-behind for the billing form of the initial deposit fee setup page. It is a
 * Page subclass whose protected fields reference its controls, including a delinquency-exempt
 * check box and a penalty assessment code box. OnInit runs InitializeComponent, which only hooks
 * the empty Page_Load to Load, and then calls the base OnInit. The fields are never assigned here,
 * so they read as null until something outside this class sets them, and nothing in the class
 * reads them.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.UI.Web.Controls;
    using System;
    using System.Web.UI.WebControls;

    public class CaseFeeInitialDepositSetupBilling : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// AdRotator has no namespace prefix, so it comes from System.Web.UI.WebControls through
        /// the using above.
        /// </summary>
        protected AdRotator AdRotator1;
        protected Welririx.UI.Web.Controls.CheckBox cbCashMethod;
        protected Welririx.UI.Web.Controls.CheckBox cbCheckMethod;
        protected Welririx.UI.Web.Controls.CheckBox cbCreditMethod;
        protected Welririx.UI.Web.Controls.CheckBox cbDebitMethod;
        /// <summary>
        /// Fully qualified because System.Web.UI.WebControls, imported above, also defines a
        /// CheckBox type, and the short name would not compile as ambiguous.
        /// </summary>
        protected Welririx.UI.Web.Controls.CheckBox cbDelinquencyExempt;
        protected Welririx.UI.Web.Controls.CheckBox cbEscrowMethod;
        protected Welririx.UI.Web.Controls.CheckBox CheckBox1;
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
        protected Welririx.UI.Web.Controls.EditBox ebPenaltyAssessmentCode;
        protected Welririx.UI.Web.Controls.EditBox ebProcessState;
        protected Welririx.UI.Web.Controls.DropDownBox ddbFeeQty;
        protected Welririx.UI.Web.Controls.DropDownBox ddbFeeValue;
        protected Welririx.UI.Web.Controls.DropDownBox ddMinBalance;
        protected Welririx.UI.Web.Controls.EditBox edAdditionalMilestone;
        protected Welririx.UI.Web.Controls.GroupBox gbMinBal;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.Label lbPaymentMethodTxt;
        protected Welririx.UI.Web.Controls.Label Label1;
        protected Welririx.UI.Web.Controls.NavigationBar nbFeeSetup;
        protected Welririx.UI.Web.Controls.GroupBox gbQty;
        protected Welririx.UI.Web.Controls.GroupBox gbValue;
        protected Welririx.UI.Web.Controls.HTMLComments ebComments;
        protected Welririx.UI.Web.Controls.UserControlContainer uccMinBal;
        protected Welririx.UI.Web.Controls.UserControlContainer uccQtySwap;
        protected Welririx.UI.Web.Controls.UserControlContainer uccValueSwap;

        private void Page_Load(object sender, EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
        {
            // The handler has to be registered before the Load stage. Attaching it here, ahead of
            // base.OnInit, puts it in place during initialization.
            this.InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new EventHandler(this.Page_Load);
        }
    }
}
