namespace Welririx.CDR.CodeEnforcement
{
	using System;
	using System.Web;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
	using System.Resources;

	/// <summary>
	/// Status code page. The fields are bound to markup controls by ID, so renaming a field also
	/// needs the matching ID in the markup changed.
	/// </summary>
	public class CaseStatusCode : Welririx.UI.Web.Controls.Page
	{
		#region Members (Controls) 
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.GridColumn gcAGKey;
		protected Welririx.UI.Web.Controls.GridColumn gcGroup;
		protected Welririx.UI.Web.Controls.GridColumn gcObjectModel;
		protected Welririx.UI.Web.Controls.GridColumn gcProperties;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.GridColumn gcEffectiveDate;
		protected Welririx.UI.Web.Controls.Grid gStatusCode;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.GridColumn gcExpireDate;
		#endregion
		#region Event Handlers
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		#endregion

		#region Methods

		/// <summary>
		/// InitializeComponent wires Page_Load before base.OnInit so the handler is attached in
		/// time for the Load event.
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
		#endregion Methods
	}

}
