/*
 * Code-behind for the review detail type edit page, declaring the form, navigation bar, group box,
 * edit boxes and page button that ASP.NET assigns by control ID; Page_Load is empty.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.CDR.CodeEnforcement;
using CDRCommonApplet;


namespace Welririx.CDR.CodeEnforcement
{
	/// <summary>
	/// A class for the Details AddOn editor page.
	/// </summary>
    public class CaseWorkFlowReviewDetailsAddOnEditor : Welririx.UI.Web.Controls.Page
	{
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected Welririx.UI.Web.Controls.NavigationBar nbDetail;
        protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
        protected Welririx.UI.Web.Controls.EditBox ebDescription;
        protected Welririx.UI.Web.Controls.EditBox ReviewTypeEditBox;
        protected Welririx.UI.Web.Controls.EditBox ebProcessState;
        /// <summary>
        /// Its ID equals ConditionFormulaEditBoxID in CaseWorkFlowReviewDetailApplet, whose text
        /// OnSaveDetailType takes as the formula display name.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox ebConditionFormula;
        /// <summary>
        /// Its ID equals DetailPageEditBoxID; an empty value after a wizard delete makes
        /// OnSaveDetailType remove the page extension.
        /// </summary>
        protected Welririx.UI.Web.Controls.EditBox DetailPageEditBox;
        protected Welririx.UI.Web.Controls.Button bSelectPage;
        protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
        protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
        protected Welririx.UI.Web.Controls.EditBox ebConditionFormulaKey;
        protected Welririx.UI.Web.Controls.EditBox ebOrderNo;
        protected Welririx.UI.Web.Controls.EditBox Path;
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
	}
}
