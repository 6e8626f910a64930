/*
 * Declares a fee entry page with edit boxes for fee details, a used-for field and a user control
 * container, but no delinquency-exempt check box; its load handler runs no code.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.CodeEnforcement
{
    public class CaseFeeAtcost : Page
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

        protected EditBox ebConditionFormulaKey;
        protected EditBox ebUsedFor;
       

        /// <summary>
        /// The only control in this page that is neither an edit box nor part of the layout.
        /// </summary>
        protected UserControlContainer uccSwapInspectionReview;


        protected void Page_Load(object sender, EventArgs e)
        {

        }
        
    }
}
