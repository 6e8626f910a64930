/*
 * Gives CaseDetailTypesPopupApplet the inspection detail type's component, parent column, page and
 * title, so the popup lists inspection detail types that have a page.
 */
namespace Welririx.CDR.CodeEnforcement
{
    /// <summary>Popup listing the inspection detail types that have a detail page.</summary>
    public class CaseInspectionDetailsPopupApplet : CaseDetailTypesPopupApplet
    {
        protected override string PageUrl
        {
            get { return PagePath + "/CaseInspectionDetailsPopup.aspx"; }
        }

        protected override string DetailType
        {
            // The base builds its ids from this, e.g.
            // "InspectionDetailType.InspectionDetailTypeKey" and
            // "InspectionDetailType.ExpireDate".
            get { return "InspectionDetailType"; }
        }

        protected override string ParentTypeColumn
        {
            // A full common id, which the base selects as given without a prefix.
            get { return "InspectionDetailType.InspectionType.Code"; }
        }

        protected override string PopupTitle
        {
            get { return "Inspection Detail Types"; }
        }
    }
}
