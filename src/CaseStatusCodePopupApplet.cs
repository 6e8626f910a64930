namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core;

    /// <summary>
    /// Lists the status codes linked to a case type and hands the chosen row back to the caller;
    /// the grid's key is the status code, so the caller's SelectedKey is the code.
    /// </summary>
    public class CaseStatusCodePopupApplet : CasePickerPopupApplet
    {
        protected override string PageUrl { get { return PagePath + "/CaseStatusCode.aspx"; } }
        protected override string GridId { get { return "gStatusCode"; } }
        protected override string ListId { get { return "StatusCodes"; } }
        protected override string CollectionMoniker { get { return "Welririx.CDR.CodeEnforcement.StatusCodeLinkCollection"; } }
        protected override string CodeBind { get { return "StatusCodeLink.StatusCode.Code"; } }

        /// <summary>
        /// Loads the status codes of the case type and opens the list.
        /// </summary>
        /// <param name="bSingleSelection">Only one row can be chosen.</param>
        /// <param name="nCaseTypeKey">Key of the case type whose status codes are listed.</param>
        public Result InitView(bool bSingleSelection, int nCaseTypeKey)
        {
            ((IStatusCodeLinkCollection)CompList.GetByID(ListId)).CaseTypeKey = nCaseTypeKey;
            return OpenPicker(1, 1, false, "", "Status Codes");
        }
    }
}
