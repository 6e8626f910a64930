/*
 * Declares the code-behind for a popup page that holds three buttons, a grid with one named column
 * and a navigation bar. It exposes the grid publicly as SelectionGrid. OnInit only hooks the empty
 * Page_Load and then calls the base OnInit.
 */
namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.UI.Web.Controls;
    using System;
    using System.Web.UI.WebControls;

    public class CaseFeeSetupCalcIDPopup : Welririx.UI.Web.Controls.Page
    {
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.Grid CalcGrid;
        protected Welririx.UI.Web.Controls.GridColumn intName;
        protected Welririx.UI.Web.Controls.NavigationBar PageNavBar;

        /// <summary>
        /// Public, unlike the protected fields, so code outside the class hierarchy can read the
        /// grid. It returns null until CalcGrid is set.
        /// </summary>
        public Welririx.UI.Web.Controls.Grid SelectionGrid =>
            this.CalcGrid;

        private void Page_Load(object sender, EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new EventHandler(this.Page_Load);
        }
    }
}
