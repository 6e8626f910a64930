namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// Popup listing the condition types of a case type. It closes with the state of its grid:
    /// the selected key is the condition type's key, and the column "ConditionType.Code" holds
    /// its code.
    /// </summary>
    public class CaseConditionTypePopupApplet : CasePickerPopupApplet
    {
        protected override string CollectionMoniker
        {
            get { return "Welririx.CDR.CodeEnforcement.ConditionTypeCollection"; }
        }

        protected override string CodeBind
        {
            get { return "ConditionType.Code"; }
        }

        protected override GridColumn[] PickerColumns
        {
            get
            {
                return new GridColumn[]
                {
                    new GridColumn("ConditionType.Code", "Code", "ConditionType.Code"),
                    new GridColumn("ConditionType.Description", "Description", "ConditionType.Description")
                };
            }
        }

        /// <summary>The condition types of the case type; with effectiveOnly those in effect today.</summary>
        public Result InitView(bool effectiveOnly, object caseTypeKey)
        {
            return OpenPicker(Converter.CastToInt(caseTypeKey), 1, effectiveOnly, "", "Condition Types");
        }
    }
}
