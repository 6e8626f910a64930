namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// Popup listing the hearing types. The filter group manager (key 1: every type) and the
    /// workflow manager take back the chosen hearing type key as text; the hearing detail editor
    /// takes back the grid's state (selected key and "DESCRIPT" cell).
    /// </summary>
    public class CaseHearingTypePopupApplet : CasePickerPopupApplet
    {
        private const string m_RETURNGRID = "ReturnGridState";

        protected override string CollectionMoniker
        {
            get { return "Welririx.CDR.CodeEnforcement.CaseHearingTypeCollection"; }
        }

        protected override string CodeBind
        {
            get { return "CaseHearingType.HearingType"; }
        }

        protected override GridColumn[] PickerColumns
        {
            get
            {
                return new GridColumn[]
                {
                    new GridColumn("HearingType.HearingType", "Hearing Type", "CaseHearingType.HearingType"),
                    new GridColumn("DESCRIPT", "Description", "CaseHearingType.Description")
                };
            }
        }

        /// <summary>The hearing types of the case type with the key.</summary>
        public Result InitView(int caseTypeKey)
        {
            return OpenPicker(caseTypeKey, 1, false, "", "Hearing Types");
        }

        /// <summary>The hearing types of the case type; with effectiveOnly those in effect.</summary>
        public Result InitView(int caseTypeKey, bool effectiveOnly)
        {
            return OpenPicker(caseTypeKey, 1, effectiveOnly, "", "Hearing Types");
        }

        /// <summary>The hearing types of the case type and add-on milestone whose name starts with the text.</summary>
        public Result InitView(object startText, int caseTypeKey, int processStateKey)
        {
            SaveStateValue(m_RETURNGRID, true);
            return OpenPicker(caseTypeKey, processStateKey, false, Converter.CastToString(startText), "Hearing Types");
        }

        protected override object Selection(GridState grid)
        {
            return GetStateValue<bool>(m_RETURNGRID) ? grid : (object)Converter.CastToString(grid.SelectedKey);
        }
    }
}
