namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using System.ComponentModel;

    /// <summary>
    /// Code-behind for the review type group grid control; it hooks up only the Load handler.
    /// </summary>
    public class CaseReviewTypeGroupGrid : System.Web.UI.UserControl
    {
        #region Methods

        #region Infrastructure methods

        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit so the Load handler is attached before any
        /// later page events fire.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }

        #endregion Infrastructure methods
        #endregion Methods
    }
}
