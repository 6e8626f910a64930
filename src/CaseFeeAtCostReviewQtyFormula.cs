/*
 * Declares a user control with no fields or logic of its own.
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
	/// Summary description for CaseFeeAtCostReviewQtyFormula.
	/// </summary>
	public class CaseFeeAtCostReviewQtyFormula : System.Web.UI.UserControl
	{
	
		/// <summary>
		/// No OnInit wires this handler; it is bound only through AutoEventWireup.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e){}
	}
}
