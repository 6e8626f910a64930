namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// Fee popup: lists the fees of a case type. It closes with the state of its grid, whose
    /// cells are bound to "FeeType.FeeTypeKey", "FeeType.FeeLibraryType.FeeCode" and
    /// "FeeType.FeeLibraryType.FeeDescription", in that order; the selected key is the fee's key.
    /// </summary>
    public class CaseFeeDescPopupApplet : ChildVisualApplet
    {
        #region Constant Fields
        private const string m_FEETYPES_ID = "FeeTypes";
        private const string m_FEETYPE_GRID_ID = "gdFeeTypes";
        #endregion

        #region Page Url
        protected override string PageUrl
        {
            get { return PagePath + "/CaseFeeDescPopup.aspx"; }
        }
        #endregion

        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();
            if (result.IsSuccess)
                result += CompList.Add("Welririx.CDR.CodeEnforcement.FeeTypeCollection", m_FEETYPES_ID);
            return result;
        }

        #region InitView()
        /// <summary>Opens the popup over the fees of the given fee's case type.</summary>
        public Result InitView(IFeeType feeType)
        {
            IFeeTypeCollection feeTypes = (IFeeTypeCollection)CompList.GetByID(m_FEETYPES_ID);
            feeTypes.CaseType = feeType.CaseType.CaseTypeKey;
            return OpenModalWindow(PageUrl, 500, 400, "Fees");
        }
        #endregion

        #region InitialLoad()
        /// <summary>Loads the case type's fees; the grid shows them.</summary>
        protected override Result InitialLoad()
        {
            Result result = base.InitialLoad();
            IFeeTypeCollection feeTypes = (IFeeTypeCollection)CompList.GetByID(m_FEETYPES_ID);
            if (result.IsSuccess && feeTypes.CaseType > 1)
                result = feeTypes.Load();
            return result;
        }
        #endregion

        #region OnSelect()
        /// <summary>Hands the grid's state, with the chosen fee selected, back to the caller.</summary>
        public Result OnSelect()
        {
            GridState grid = GetControlValue(m_FEETYPE_GRID_ID) as GridState;
            if (grid == null || grid.SelectedRows.Count == 0)
                return OpenMessageBox("Select a fee.");
            return CloseModalView(grid);
        }
        #endregion
    }
}
