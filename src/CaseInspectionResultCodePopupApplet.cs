namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// Popup listing the inspection result codes that start with the code of the given filter. It
    /// closes with its grid's state, whose selected key is the chosen code.
    /// </summary>
    public class CaseInspectionResultCodePopupApplet : CasePickerPopupApplet
    {
        protected override string CollectionMoniker
        {
            get { return "Welririx.CDR.CodeEnforcement.InspectionResultCollection"; }
        }

        protected override string CodeBind
        {
            get { return "InspectionResult.Code"; }
        }

        protected override GridColumn[] PickerColumns
        {
            get
            {
                return new GridColumn[]
                {
                    new GridColumn("InspectionResult.Code", "Result", "InspectionResult.Code"),
                    new GridColumn("InspectionResult.Description", "Description", "InspectionResult.Description")
                };
            }
        }

        public Result InitView(IInspectionResult filter)
        {
            return OpenPicker(1, 1, false, filter.Code, "Inspection Results");
        }
    }
}
