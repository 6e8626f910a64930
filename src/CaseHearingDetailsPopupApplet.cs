/*
 * Gives CaseDetailTypesPopupApplet the hearing detail type's component, parent column, page and
 * title, so the popup lists hearing detail types that have a page.
 */
namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>Popup listing the hearing detail types that have a detail page.</summary>
    public class CaseHearingDetailsPopupApplet : CaseDetailTypesPopupApplet
    {
        protected override string PageUrl
        {
            get { return PagePath + "/CaseHearingDetailsPopup.aspx"; }
        }

        protected override string DetailType
        {
            // The base builds its ids from this, e.g. "HearingDetailType.HearingDetailTypeKey" and
            // "HearingDetailType.ClassName".
            get { return "HearingDetailType"; }
        }

        protected override string ParentTypeColumn
        {
            // A full common id, which the base selects as given without a prefix.
            get { return "HearingDetailType.HearingType.HearingType"; }
        }

        protected override string PopupTitle
        {
            get { return "Hearing Detail Types"; }
        }
    }
}
