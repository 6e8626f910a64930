namespace Welririx.CDR.CodeEnforcement
{
    using System.Data;
    using Welririx.Core;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// Formula popup: lists the formulas (handlers) of one event of a business object, e.g. the
    /// "NextStateFormula" event of "Welririx.CDR.CodeEnforcement.Case". It closes with the state
    /// of its grid: the selected key is the formula's handler key, and the row's "dispName" cell
    /// (internal column "FormulaName") holds the formula's display name.
    /// </summary>
    public class CaseFeeSetupCalcIDPopupApplet : CasePickerPopupApplet
    {
        #region Constant Fields
        private const string m_CALC_GRID_ID = "CalcGrid";
        private const string m_BUSINESSOBJECT = "BusinessObject";
        private const string m_EVENTNAME = "EventName";
        #endregion

        #region Page Url
        protected override string PageUrl
        {
            get { return PagePath + "/CaseFeeSetupCalcIDPopup.aspx"; }
        }
        #endregion

        protected override string GridId { get { return m_CALC_GRID_ID; } }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue(m_BUSINESSOBJECT);
            ClearStateValue(m_EVENTNAME);
        }

        #region InitView()
        /// <summary>
        /// The long form of the call. The flag and the detail key (every caller passes -1) do not
        /// change the list.
        /// </summary>
        public Result InitView(bool flag, string businessObject, string eventName, int detailKey, string title, int messageId, int parameterId, int descriptionId)
        {
            return InitView(businessObject, eventName, title, messageId, parameterId, descriptionId);
        }

        /// <summary>
        /// Opens the popup over the formulas of the business object's event. The three message ids
        /// name the texts of the formula's label, parameter and description, which this popup does
        /// not show.
        /// </summary>
        public Result InitView(string businessObject, string eventName, string title, int messageId, int parameterId, int descriptionId)
        {
            SaveStateValue(m_BUSINESSOBJECT, businessObject);
            SaveStateValue(m_EVENTNAME, eventName);
            return OpenModalWindow(PageUrl, 400, 400, title);
        }
        #endregion

        #region InitialLoad()
        /// <summary>Fills the grid with the handlers of the event: key and display name.</summary>
        protected override Result InitialLoad()
        {
            Result result = base.InitialLoad();
            string businessObject = (string)GetStateValue(m_BUSINESSOBJECT);
            IWelririxEvent theEvent = (IWelririxEvent)NewComponent("Welririx.Core.WelririxEvent");
            theEvent.ProductFamilyName = Moniker.GetFamilyName(businessObject);
            theEvent.BusinessObjectName = Moniker.GetCompName(businessObject);
            theEvent.Name = (string)GetStateValue(m_EVENTNAME);
            if (result.IsSuccess)
                result = theEvent.Load();
            if (!result.IsSuccess || result.IsNoDataFound)
                return result;

            result = theEvent.AssociatedEvents.Load();
            DataTable table = new DataTable();
            table.Columns.Add("HandlerKey", typeof(int));
            table.Columns.Add("FormulaName", typeof(string));
            foreach (IEventHandler handler in theEvent.AssociatedEvents)
                table.Rows.Add(handler.HandlerKey, handler.HandlerDisplayName);

            GridState grid = (GridState)GetControlValue(m_CALC_GRID_ID);
            grid.ClearData();
            grid.AddData(table);
            return result;
        }
        #endregion
    }
}
