namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core;
    using Welririx.Core.Business;

    /// <summary>
    /// Popup listing the milestones of a case type. It closes with the state of its grid: the
    /// selected key is the chosen milestone's code, which is also the cell bound to
    /// "CaseProcessState.Code".
    /// </summary>
    public class CaseProcessStatePopupApplet : CasePickerPopupApplet
    {
        protected override string PageUrl { get { return PagePath + "/CaseProcessStatePopup.aspx"; } }
        protected override string GridId { get { return "gdProcessStates"; } }
        protected override string ListId { get { return "CaseProcessStates"; } }
        protected override string CollectionMoniker { get { return "Welririx.CDR.CodeEnforcement.CaseProcessStateCollection"; } }
        protected override string CodeBind { get { return "CaseProcessState.Code"; } }

        /// <summary>
        /// Opens the popup over the milestones of the case type with the given key, in display
        /// order (callers without a case type pass null or 0 and get an empty list). With
        /// effectiveOnly, the milestones not in effect today are left out.
        /// </summary>
        public Result InitView(bool effectiveOnly, object caseTypeKey)
        {
            if (Converter.CastToInt(caseTypeKey) <= 1)
                return OpenModalWindow(PageUrl, 400, 400, "Milestones");
            ((IComponentCollection)CompList.GetByID(ListId)).SetOrderBy("DisplayOrder", OrderByDirection.Ascending);
            return OpenPicker(Converter.CastToInt(caseTypeKey), 1, effectiveOnly, "", "Milestones");
        }
    }
}
