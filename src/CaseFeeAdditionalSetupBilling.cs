/*
 * Declares the server controls of a billing variant of the case fee setup page and hooks up an
 * empty load handler, with no logic of its own. Compared with the plain setup page, it adds a
 * penalty assessment code box and a delinquency exemption check box, and it has no pay order box.
 * The fields start as null and are filled by ID matching from the inheriting markup.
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
	/// Summary description for CaseFeeAdditionalSetupBilling.
	/// </summary>
	public class CaseFeeAdditionalSetupBilling : Welririx.UI.Web.Controls.Page
	{
		#region CONTROLS

        //CONTROLS ON THE CASE FEE ADDITIONAL SETUP BILLING PAGE
		protected Welririx.UI.Web.Controls.NavigationBar nbFeeSetup = null;
		/// <summary>
		/// Each name here must equal a control ID in the markup; a mismatch leaves the field null
		/// at run time.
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
        /// <summary>
        /// These two fields are the billing-only additions; the markup must declare controls with
        /// these IDs and matching types.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebPenaltyAssessmentCode = null;
        protected Welririx.UI.Web.Controls.CheckBox cbDelinquencyExempt = null;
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
		/// InitializeComponent is the only place Page_Load gets attached to Load, so the call must
		/// stay.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// base.OnInit still raises Init for any other subscribers.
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
