/*
 * Declares a review grid and three of its columns for a user control. There is no OnInit override,
 * so the empty Page_Load runs only through ASP.NET AutoEventWireup.
 */
using System;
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
	/// Summary description for CaseFeeAtCostReviewGrid.
	/// </summary>
	public class CaseFeeAtCostReviewGrid : System.Web.UI.UserControl
	{
        #region CONTROLS
        //CONTROLS ON THE CASE FEE AT COST REVIEW GRID UC
        protected Welririx.UI.Web.Controls.Grid gridFeeTypeReview;
        /// <summary>
        /// Like the grid, these column fields stay unset unless the markup declares controls with
        /// these IDs.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn gcReviewTypeKey;
        protected Welririx.UI.Web.Controls.GridColumn gcReviewType;
        protected Welririx.UI.Web.Controls.GridColumn gcReviewDescription;
        #endregion

		protected void Page_Load(object sender, EventArgs e){}
	}
}
