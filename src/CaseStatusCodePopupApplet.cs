namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// Lists the status codes linked to a case type and hands the chosen row back to the caller;
    /// the grid's key is the status code, so the caller's SelectedKey is the code.
    /// </summary>
    public class CaseStatusCodePopupApplet : ChildVisualApplet
    {
        #region Constant Fields
        private const string m_StatusCodes = "StatusCodes";
        private const string m_StatusCodeGridID = "gStatusCode";
        #endregion

        #region Properties
        protected override string PageUrl { get { return this.PagePath + "/CaseStatusCode.aspx"; } }
        #endregion

        #region SetDefaultValues
        protected override Result SetDefaultValues()
        {
            Result myResult = base.SetDefaultValues();
            if (myResult.IsSuccess)
            {
                myResult = this.CompList.Add("Welririx.CDR.CodeEnforcement.StatusCodeLinkCollection", m_StatusCodes);
            }
            return myResult;
        }//SetDefaultValues
        #endregion

        #region InitView
        /// <summary>
        /// Loads the status codes of the case type and opens the list.
        /// </summary>
        /// <param name="bSingleSelection">Only one row can be chosen.</param>
        /// <param name="nCaseTypeKey">Key of the case type whose status codes are listed.</param>
        public Result InitView(bool bSingleSelection, int nCaseTypeKey)
        {
            IStatusCodeLinkCollection statusCodes = (IStatusCodeLinkCollection)this.CompList.GetByID(m_StatusCodes);
            statusCodes.CaseTypeKey = nCaseTypeKey;
            Result myResult = statusCodes.Load();
            if (myResult.IsSuccess)
            {
                myResult = this.OpenModalWindow(PageUrl, 400, 400, "Status Codes");
            }
            return myResult;
        }//InitView
        #endregion

        #region OnStatusCodeSelect
        public Result OnStatusCodeSelect()
        {
            GridState gridState = this.GetControlValue(m_StatusCodeGridID) as GridState;
            if (gridState == null || gridState.SelectedRows.Count == 0)
            {
                return this.OpenMessageBox("Select a status code.");
            }
            return this.CloseModalView(true, gridState);
        }//OnStatusCodeSelect
        #endregion

        #region OnStatusCodeClose
        public Result OnStatusCodeClose()
        {
            return this.CloseModalView(true);
        }//OnStatusCodeClose
        #endregion
    }
}
