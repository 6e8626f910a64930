namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using System.Linq;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// Base of the popups that list rows to pick one from (hearing, inspection or review types,
    /// inspection or review result codes, milestones, fees, status codes, formulas). They close with
    /// the state of their grid (its selected key is the chosen row's key); the columns this base adds
    /// are named after their binds, as the callers read them.
    /// </summary>
    public abstract class CasePickerPopupApplet : ChildVisualApplet
    {
        #region Constant Fields
        private const string m_LIST_ID = "PickerList";
        private const string m_GRID_ID = "gdPicker";
        #endregion

        protected override string PageUrl
        {
            get { return PagePath + "/CasePickerPopup.aspx"; }
        }

        /// <summary>ID of the grid the row is picked in.</summary>
        protected virtual string GridId { get { return m_GRID_ID; } }

        /// <summary>ID of the collection listed, as the grid binds it.</summary>
        protected virtual string ListId { get { return m_LIST_ID; } }

        /// <summary>Moniker of the collection listed (null: the picker fills its grid itself).</summary>
        protected virtual string CollectionMoniker { get { return null; } }

        /// <summary>Bind of the code the initial text is matched against.</summary>
        protected virtual string CodeBind { get { return null; } }

        /// <summary>The columns added to the grid (ID, caption, bind); none where the view has them.</summary>
        protected virtual GridColumn[] PickerColumns { get { return new GridColumn[0]; } }

        protected override Result SetDefaultValues()
        {
            Result result = base.SetDefaultValues();
            if (result.IsSuccess && CollectionMoniker != null)
                result += CompList.Add(CollectionMoniker, ListId);
            return result;
        }

        /// <summary>
        /// Lists the rows of the case type and add-on milestone with the given keys (1 or less: any),
        /// with effectiveOnly only those in effect, and only those whose code starts with the text.
        /// </summary>
        protected Result OpenPicker(int caseTypeKey, int processStateKey, bool effectiveOnly, string startText, string title)
        {
            IComponentCollection list = (IComponentCollection)CompList.GetByID(ListId);
            if (caseTypeKey > 1)
                list.SetProperty("CaseType", caseTypeKey);
            if (processStateKey > 1)
                list.SetProperty("AddOnProcessState", processStateKey);
            Result result = list.Load();
            if (!result.IsSuccess)
                return result;
            startText = Converter.CastToString(startText).Trim();
            foreach (IComponent item in list.Cast<IComponent>().ToList())
            {
                string code = Converter.CastToString(GridState.Evaluate(item, CodeBind));
                if ((effectiveOnly && !item.IsEffective) || !code.StartsWith(startText, StringComparison.OrdinalIgnoreCase))
                    list.RemoveByKey(item.PrimaryKey);
            }
            return OpenModalWindow(PageUrl, 500, 400, title);
        }

        /// <summary>Gives the grid its columns.</summary>
        protected override Result InitialLoad()
        {
            Result result = base.InitialLoad();
            Grid grid = FindControl(GridId) as Grid;
            if (grid != null)
            {
                foreach (GridColumn column in PickerColumns)
                    grid.Columns.Add(column);
            }
            return result;
        }

        /// <summary>What the caller gets back: the grid's state.</summary>
        protected virtual object Selection(GridState grid)
        {
            return grid;
        }

        public Result OnSelect()
        {
            GridState grid = GetControlValue(GridId) as GridState;
            if (grid == null || grid.SelectedRows.Count == 0)
                return OpenMessageBox("Select a row.");
            return CloseModalView(Selection(grid));
        }
    }
}
