/*
 * Declares a fee entry page with the same fee fields as the other deposit page, adding two
 * milestone edit boxes; it holds no state beyond these control references and runs no code on
 * load.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
    public class CaseFeeInitialDeposit : Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected NavigationBar Navigationbar1;
        protected GroupBox Groupbox2;
        /// <summary>
        /// Typed as EditBox like its neighbours, despite the different prefix.
        /// </summary>
        protected EditBox edAdditionalMilestone;
        protected EditBox ebPayFeeMilestone;
        protected EditBox ebFeeCode;
        protected EditBox ebFeeDescription;
        protected EditBox ebFeeGroup;
        protected EditBox ebProcessState;
        protected EditBox ebConditionFormula;
        protected EditBox ebEffectiveDate;
        protected EditBox ebExpireDate;
        protected CheckBox cbDelinquencyExempt;
         protected EditBox ebConditionFormulaKey;


        protected void Page_Load(object sender, EventArgs e)
        {

        }

    }
}
