/*
 * Abstract code-behind for the details add-on control: it declares the gridReviewDetails grid and
 * eleven column fields for ASP.NET to assign by ID, and has an empty Page_Load. Being abstract, it
 * is only used through a derived class.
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


namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>
    /// A class for the Details AddOn editor page.
    /// </summary>
    public abstract class CaseWorkFlowReviewDetailsAddOn : System.Web.UI.UserControl
    {
        /// <summary>
        /// The one field the review details list control lacks; the column fields match that class
        /// one for one.
        /// </summary>
        protected Welririx.UI.Web.Controls.Grid gridReviewDetails;
        protected Welririx.UI.Web.Controls.GridColumn gcKey;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn14;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn15;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
        protected Welririx.UI.Web.Controls.GridColumn gcCondition;        
        protected Welririx.UI.Web.Controls.GridColumn gridColumn11;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn12;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn7;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn9;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn10;
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }


    }
}
