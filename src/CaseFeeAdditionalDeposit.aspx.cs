/*
 * Declares the controls of a fee entry page: edit boxes for the fee's code, description, group,
 * process state, condition formula and key, and date range, plus a delinquency-exempt check box,
 * with no logic of its own.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
    public class CaseFeeAdditionalDeposit : Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected NavigationBar Navigationbar1;
        protected GroupBox Groupbox2;
        protected EditBox ebFeeCode;
        protected EditBox ebFeeDescription;
        protected EditBox ebFeeGroup;
        protected EditBox ebProcessState;
        protected EditBox ebConditionFormula;
        protected EditBox ebEffectiveDate;
        protected EditBox ebExpireDate;
        protected CheckBox cbDelinquencyExempt;
        protected EditBox ebConditionFormulaKey;


        /// <summary>
        /// Empty, so loading the page reads nothing into or out of these controls.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }

    }
}
