/*
 * A page class that only declares a navigation bar, a group box and the edit box ebCatName, with
 * an empty load handler that nothing in this class wires up.
 */
namespace Welririx.CDR.CodeEnforcement
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.UI;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

    using Welririx.CDR.CodeEnforcement;

    /// <summary>
    ///		Summary description for CodeEnforcementNavigateCategoryTypeUI.
    /// </summary>
    public class CodeEnforcementChangeCaseTypeCategory : Welririx.UI.Web.Controls.Page
    {
        #region Constructors

        #endregion Constructors

        #region Controls declaration
        protected Welririx.UI.Web.Controls.NavigationBar nbNavigationBar;
        protected Welririx.UI.Web.Controls.GroupBox gbCategory;
        protected Welririx.UI.Web.Controls.EditBox ebCatName;
        #endregion Controls declaration

        /// <summary>
        /// Unlike the pages that subscribe their handler in InitializeComponent, this class has no
        /// OnInit, and the empty body adds no load behavior.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
