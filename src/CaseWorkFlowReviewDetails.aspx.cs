/*
 * Code-behind for the review details list control, holding eleven protected grid column fields
 * that ASP.NET assigns from declared controls with matching IDs; Page_Load is empty, so the class
 * adds no behaviour of its own.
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
    /// A class that contains functionality on the Review Details list page.
    /// </summary>
    public class CaseWorkFlowReviewDetails : System.Web.UI.UserControl
    {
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
        /// <summary>
        /// Left empty, so loading the control runs only the base UserControl behaviour.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }


    }
}
