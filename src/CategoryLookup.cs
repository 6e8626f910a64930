/*
 * A lookup page whose code only declares a navigation bar, a category group box and a category
 * tree. CategoryLookupApplet opens this page as a modal window and fills the tree.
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
    ///		Summary description for CategoryLookup.
    /// </summary>
    public class CategoryLookup : Welririx.UI.Web.Controls.Page
    {

        #region Controls declaration

        /////////////////////////////////
        // Case Type Category Tree //
        /////////////////////////////////
        protected System.Web.UI.HtmlControls.HtmlForm RequestTypeSearch;
        protected Welririx.UI.Web.Controls.NavigationBar nbNavigationBar;
        protected Welririx.UI.Web.Controls.GroupBox gbCategory;
        protected Welririx.UI.Web.Controls.Tree trCategoryTree;

        #endregion Controls declaration

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
