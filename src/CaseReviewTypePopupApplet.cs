namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// Popup listing the review types of a case type (key 1: of every case type). It closes
    /// with its grid's state; the rows carry "ReviewType.Code" and "ReviewType.ReviewTypeKey".
    /// </summary>
    public class CaseReviewTypePopupApplet : CasePickerPopupApplet
    {
        protected override string CollectionMoniker
        {
            get { return "Welririx.CDR.CodeEnforcement.ReviewTypeCollection"; }
        }

        protected override string CodeBind
        {
            get { return "ReviewType.Code"; }
        }

        protected override GridColumn[] PickerColumns
        {
            get
            {
                return new GridColumn[]
                {
                    new GridColumn("ReviewType.Code", "Review Type", "ReviewType.Code"),
                    new GridColumn("ReviewType.Description", "Description", "ReviewType.Description"),
                    new GridColumn("ReviewType.ReviewTypeKey", null, "ReviewType.ReviewTypeKey") { HideAlways = true }
                };
            }
        }

        /// <summary>The types of the case type; with effectiveOnly those in effect.</summary>
        public Result InitView(bool effectiveOnly, int caseTypeKey)
        {
            return OpenPicker(caseTypeKey, 1, effectiveOnly, "", "Review Types");
        }

        /// <summary>The types of the case type and add-on milestone; with effectiveOnly those in effect.</summary>
        public Result InitView(bool effectiveOnly, int caseTypeKey, int processStateKey)
        {
            return OpenPicker(caseTypeKey, processStateKey, effectiveOnly, "", "Review Types");
        }
    }
}
