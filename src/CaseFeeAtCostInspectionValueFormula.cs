using System;
using System.ComponentModel;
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
	/// Summary description for CaseFeeAtCostInspectionValueFormula.
	/// </summary>
	public class CaseFeeAtCostInspectionValueFormula : System.Web.UI.UserControl
	{
		#region CONTROLS
        //CONTROLS ON THE CASE FEE AT COST INSPECTION VALUE FORMULA UC
		protected Welririx.UI.Web.Controls.EditBox ebValueCalcID = null;
		/// <summary>
		/// The hidden box stores the value alongside the visible calculation ID. The IDs must match
		/// the .ascx markup.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebValueHidden = null;
		#endregion

		private void Page_Load(object sender, EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
