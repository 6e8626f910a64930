namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// Popup listing the inspection types of a case type (key 1: of every case type). It closes
    /// with its grid's state; the rows carry "InspectionType.Code" and "InspectionType.CaseInspTypeKey".
    /// </summary>
    public class CaseInspectionTypePopupApplet : CasePickerPopupApplet
    {
        protected override string CollectionMoniker
        {
            get { return "Welririx.CDR.CodeEnforcement.InspectionTypeCollection"; }
        }

        protected override string CodeBind
        {
            get { return "InspectionType.Code"; }
        }

        protected override GridColumn[] PickerColumns
        {
            get
            {
                return new GridColumn[]
                {
                    new GridColumn("InspectionType.Code", "Inspection Type", "InspectionType.Code"),
                    new GridColumn("InspectionType.Description", "Description", "InspectionType.Description"),
                    new GridColumn("InspectionType.CaseInspTypeKey", null, "InspectionType.CaseInspTypeKey") { HideAlways = true }
                };
            }
        }

        /// <summary>The types of the case type; with effectiveOnly those in effect.</summary>
        public Result InitView(bool effectiveOnly, int caseTypeKey)
        {
            return OpenPicker(caseTypeKey, 1, effectiveOnly, "", "Inspection Types");
        }

        /// <summary>The types of the case type and add-on milestone; with effectiveOnly those in effect.</summary>
        public Result InitView(bool effectiveOnly, int caseTypeKey, int processStateKey)
        {
            return OpenPicker(caseTypeKey, processStateKey, effectiveOnly, "", "Inspection Types");
        }
    }
}
