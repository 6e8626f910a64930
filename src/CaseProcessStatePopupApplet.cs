namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// Popup listing the milestones of a case type. It closes with the state of its grid: the
    /// selected key is the chosen milestone's code, which is also the cell bound to
    /// "CaseProcessState.Code".
    /// </summary>
    public class CaseProcessStatePopupApplet : ChildVisualApplet
    {
        #region Constant Fields
        private const string m_PROCESSSTATES_ID = "CaseProcessStates";
        private const string m_PROCESSSTATE_GRID_ID = "gdProcessStates";
        private const string m_EFFECTIVEONLY = "EffectiveOnly";
        #endregion

        #region Page Url
        protected override string PageUrl
        {
            get { return PagePath + "/CaseProcessStatePopup.aspx"; }
        }
        #endregion

        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();
            if (result.IsSuccess)
                result += CompList.Add("Welririx.CDR.CodeEnforcement.CaseProcessStateCollection", m_PROCESSSTATES_ID);
            return result;
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue(m_EFFECTIVEONLY);
        }

        #region InitView()
        /// <summary>
        /// Opens the popup over the milestones of the case type with the given key (callers
        /// without a case type pass null or 0 and get an empty list). With effectiveOnly, the
        /// milestones not in effect today are left out.
        /// </summary>
        public Result InitView(bool effectiveOnly, object caseTypeKey)
        {
            ICaseProcessStateCollection states = (ICaseProcessStateCollection)CompList.GetByID(m_PROCESSSTATES_ID);
            states.CaseType = Converter.CastToInt(caseTypeKey);
            SaveStateValue(m_EFFECTIVEONLY, effectiveOnly);
            return OpenModalWindow(PageUrl, 400, 400, "Milestones");
        }
        #endregion

        #region InitialLoad()
        /// <summary>Loads the case type's milestones in display order; the grid shows them.</summary>
        protected override Result InitialLoad()
        {
            Result result = base.InitialLoad();
            ICaseProcessStateCollection states = (ICaseProcessStateCollection)CompList.GetByID(m_PROCESSSTATES_ID);
            if (!result.IsSuccess || states.CaseType <= 1)
                return result;

            states.SetOrderBy("DisplayOrder", OrderByDirection.Ascending);
            result = states.Load();
            if (result.IsSuccess && GetStateValue<bool>(m_EFFECTIVEONLY))
            {
                foreach (IComponent state in states)
                {
                    if (!state.IsEffective)
                        states.RemoveByKey(state.PrimaryKey);
                }
            }
            return result;
        }
        #endregion

        #region OnSelect()
        /// <summary>Hands the grid's state, with the chosen milestone selected, back to the caller.</summary>
        public Result OnSelect()
        {
            GridState grid = GetControlValue(m_PROCESSSTATE_GRID_ID) as GridState;
            if (grid == null || grid.SelectedRows.Count == 0)
                return OpenMessageBox("Select a milestone.");
            return CloseModalView(grid);
        }
        #endregion
    }
}
