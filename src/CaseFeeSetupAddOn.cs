/*
 * Declares the code-behind for the add-on case fee setup page, a Page subclass whose protected
 * fields reference its payment method check boxes, edit boxes, drop-downs, group boxes and user
 * control containers. OnInit runs InitializeComponent, which attaches the empty Page_Load to Load,
 * before calling the base OnInit. Apart from that, the class only exposes the fee description box
 * through the internal FeeDescription property.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.UI.Web.Controls;
    using System;
    using System.Web.UI.WebControls;

    public class CaseFeeSetupAddOn : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// Fully qualified because both imported control namespaces define a CheckBox, and the
        /// short name would be ambiguous.
        /// </summary>
        protected Welririx.UI.Web.Controls.CheckBox cbCashMethod;
        protected Welririx.UI.Web.Controls.CheckBox cbCheckMethod;
        protected Welririx.UI.Web.Controls.CheckBox cbCreditMethod;
        protected Welririx.UI.Web.Controls.CheckBox cbDebitMethod;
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
        /// <summary>
        /// The short name still compiles because, of the two imported control namespaces, EditBox
        /// exists only in the Welririx one.
        /// </summary>
        protected EditBox ebFeeDescription;
        protected Welririx.UI.Web.Controls.EditBox ebFeeGroup;
        protected Welririx.UI.Web.Controls.EditBox ebOrderNo;
        protected Welririx.UI.Web.Controls.EditBox ebPayOrder;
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
        /// Internal, so only code in the same assembly can reach the box. It returns the field's
        /// current value, which is null until the field is set.
        /// </summary>
        internal EditBox FeeDescription =>
            this.ebFeeDescription;

        private void Page_Load(object sender, EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new EventHandler(this.Page_Load);
        }
    }
}
