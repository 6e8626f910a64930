/*
 * Overrides four settings of CaseDetailTypesPopupApplet (page, detail type, parent type column and
 * title) so the shared popup works on review detail types.
 */
namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>Popup listing the review detail types that have a detail page.</summary>
    public class CaseReviewDetailsPopupApplet : CaseDetailTypesPopupApplet
    {
        protected override string PageUrl
        {
            get { return PagePath + "/CaseReviewDetailsPopup.aspx"; }
        }

        protected override string DetailType
        {
            get { return "ReviewDetailType"; }
        }

        protected override string ParentTypeColumn
        {
            // A dotted path that runs from each detail type row through its ReviewType reference
            // to that review type's code.
            get { return "ReviewDetailType.ReviewType.Code"; }
        }

        protected override string PopupTitle
        {
            get { return "Review Detail Types"; }
        }
    }
}
