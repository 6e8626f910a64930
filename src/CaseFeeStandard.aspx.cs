/*
 * Declares a fee entry page that adds a penalty assessment code box. It is the only page here that
 * exposes a control outside the class, the description box through an internal property.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
    public class CaseFeeStandard : Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected NavigationBar Navigationbar1;
        protected GroupBox Groupbox2;
        protected EditBox ebFeeCode;
        protected EditBox ebFeeDescription;
        protected EditBox ebFeeGroup;
        protected EditBox ebPenaltyAssessmentCode;
        protected EditBox ebProcessState;
        protected EditBox ebConditionFormula;
        protected EditBox ebEffectiveDate;
        protected EditBox ebExpireDate;
        protected CheckBox cbDelinquencyExempt;

        protected EditBox ebConditionFormulaKey;

        /// <summary>
        /// Returns whatever ebFeeDescription holds, so it is null until that field is assigned.
        /// </summary>
        internal EditBox FeeDescription
        {
            get
            {
                return ebFeeDescription;
            }
        }


        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
