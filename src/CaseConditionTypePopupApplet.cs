namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// Popup listing the condition types of a case type. It closes with the state of its grid:
    /// the selected key is the condition type's key, and the column "ConditionType.Code" holds
    /// its code.
    /// </summary>
    public class CaseConditionTypePopupApplet : ChildVisualApplet
    {
        #region Constant Fields
        private const string m_CONDITIONTYPES_ID = "ConditionTypes";
        private const string m_CONDITIONTYPE_GRID_ID = "gdConditionTypes";
        private const string m_EFFECTIVEONLY = "EffectiveOnly";
        #endregion

        #region Page Url
        protected override string PageUrl
        {
            get { return PagePath + "/CaseConditionTypePopup.aspx"; }
        }
        #endregion

        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();
            if (result.IsSuccess)
                result += CompList.Add("Welririx.CDR.CodeEnforcement.ConditionTypeCollection", m_CONDITIONTYPES_ID);
            return result;
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue(m_EFFECTIVEONLY);
        }

        #region InitView()
        /// <summary>
        /// Opens the popup over the condition types of the case type with the given key. With
        /// effectiveOnly, the types not in effect today are left out.
        /// </summary>
        public Result InitView(bool effectiveOnly, object caseTypeKey)
        {
            IConditionTypeCollection types = (IConditionTypeCollection)CompList.GetByID(m_CONDITIONTYPES_ID);
            types.CaseType = Converter.CastToInt(caseTypeKey);
            SaveStateValue(m_EFFECTIVEONLY, effectiveOnly);
            return OpenModalWindow(PageUrl, 400, 400, "Condition Types");
        }
        #endregion

        #region InitialLoad()
        /// <summary>
        /// Sets up the grid's columns (their IDs are their binds, which the callers look for) and
        /// loads the case type's condition types by code; the grid shows them.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = base.InitialLoad();
            GridState grid = (GridState)GetControlValue(m_CONDITIONTYPE_GRID_ID);
            grid.Columns.Add(new GridColumn("ConditionType.Code", "Code", "ConditionType.Code"));
            grid.Columns.Add(new GridColumn("ConditionType.Description", "Description", "ConditionType.Description"));

            IConditionTypeCollection types = (IConditionTypeCollection)CompList.GetByID(m_CONDITIONTYPES_ID);
            if (!result.IsSuccess || types.CaseType <= 1)
                return result;

            types.SetOrderBy("Code", OrderByDirection.Ascending);
            result = types.Load();
            if (result.IsSuccess && GetStateValue<bool>(m_EFFECTIVEONLY))
            {
                foreach (IComponent type in types)
                {
                    if (!type.IsEffective)
                        types.RemoveByKey(type.PrimaryKey);
                }
            }
            return result;
        }
        #endregion

        #region OnSelect()
        /// <summary>Hands the grid's state, with the chosen condition type selected, back to the caller.</summary>
        public Result OnSelect()
        {
            GridState grid = GetControlValue(m_CONDITIONTYPE_GRID_ID) as GridState;
            if (grid == null || grid.SelectedRows.Count == 0)
                return OpenMessageBox("Select a condition type.");
            return CloseModalView(grid);
        }
        #endregion
    }
}
