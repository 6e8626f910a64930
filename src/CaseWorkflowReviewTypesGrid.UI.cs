/*
 * Two code-behind user controls for a review-types grid declare protected fields that ASP.NET
 * binds to the markup controls with the same IDs. The first declares the grid and three of its
 * columns, and attaches its empty load handler during initialization. The second declares thirteen
 * columns for a grid with the same ID, including every column the first declares, and has no
 * wiring in code for its load handler.
 */
namespace Welririx.CDR.CodeEnforcement
{
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	/// <summary>
	///		Summary description for CaseWorkflowReviewTypesGridUI.
	/// </summary>
	public class CaseWorkflowReviewTypesGrid : System.Web.UI.UserControl
	{
		/// <summary>
		/// Protected so that ASP.NET can assign the markup control with the same ID to this field;
		/// if only one of the two names changes, the field stays null.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcIsDays;
		protected Welririx.UI.Web.Controls.GridColumn gcCondition;
		protected Welririx.UI.Web.Controls.GridColumn gcConditionKey;
		protected Welririx.UI.Web.Controls.Grid gridReviewTypes;

		private void Page_Load(object sender, System.EventArgs e)
		{
			
		}
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first, so the Load handler is attached before base.OnInit
			// raises Init, well ahead of the Load event.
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

        #endregion
    }

    /// <summary>
    /// Declares gcIsDays, gcCondition and gcConditionKey like the class above, plus ten more
    /// columns, including gcProcess1 and gridColumn1.
    /// </summary>
    public class CaseWorkflowReviewTypesGridAddOn : System.Web.UI.UserControl
    {
        protected Welririx.UI.Web.Controls.Grid gridReviewTypes;
        protected Welririx.UI.Web.Controls.GridColumn gcType;
        protected Welririx.UI.Web.Controls.GridColumn gcDepartment;
        protected Welririx.UI.Web.Controls.GridColumn gcProcess1;
        protected Welririx.UI.Web.Controls.GridColumn gcCondition;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
        protected Welririx.UI.Web.Controls.GridColumn gcIsDays;
        protected Welririx.UI.Web.Controls.GridColumn gcEffective;
        protected Welririx.UI.Web.Controls.GridColumn gcExpire;
        protected Welririx.UI.Web.Controls.GridColumn gcComments;
        protected Welririx.UI.Web.Controls.GridColumn gcDynamicPortal;
        protected Welririx.UI.Web.Controls.GridColumn gcConditionKey;
        protected Welririx.UI.Web.Controls.GridColumn gcKey;
        protected Welririx.UI.Web.Controls.GridColumn gcProcessStateKey;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
