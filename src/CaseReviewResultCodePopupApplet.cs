namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core;
    using Welririx.UI.Web.Controls;

    /// <summary>
    /// Popup listing the review result codes that start with the code of the given filter. It
    /// closes with its grid's state, whose selected key is the chosen code.
    /// </summary>
    public class CaseReviewResultCodePopupApplet : CasePickerPopupApplet
    {
        protected override string CollectionMoniker
        {
            get { return "Welririx.CDR.CodeEnforcement.ReviewResultCollection"; }
        }

        protected override string CodeBind
        {
            get { return "ReviewResult.Code"; }
        }

        protected override GridColumn[] PickerColumns
        {
            get
            {
                return new GridColumn[]
                {
                    new GridColumn("ReviewResult.Code", "Result", "ReviewResult.Code"),
                    new GridColumn("ReviewResult.Description", "Description", "ReviewResult.Description")
                };
            }
        }

        public Result InitView(IReviewResult filter)
        {
            return OpenPicker(1, 1, false, filter.Code, "Review Results");
        }
    }
}
