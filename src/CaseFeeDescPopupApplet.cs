namespace Welririx.CDR.CodeEnforcement
{
    using Welririx.Core;

    /// <summary>
    /// Fee popup: lists the fees of a case type. It closes with the state of its grid, whose
    /// cells are bound to "FeeType.FeeTypeKey", "FeeType.FeeLibraryType.FeeCode" and
    /// "FeeType.FeeLibraryType.FeeDescription", in that order; the selected key is the fee's key.
    /// </summary>
    public class CaseFeeDescPopupApplet : CasePickerPopupApplet
    {
        protected override string PageUrl { get { return PagePath + "/CaseFeeDescPopup.aspx"; } }
        protected override string GridId { get { return "gdFeeTypes"; } }
        protected override string ListId { get { return "FeeTypes"; } }
        protected override string CollectionMoniker { get { return "Welririx.CDR.CodeEnforcement.FeeTypeCollection"; } }
        protected override string CodeBind { get { return "FeeType.FeeLibraryType.FeeCode"; } }

        /// <summary>Opens the popup over the fees of the given fee's case type.</summary>
        public Result InitView(IFeeType feeType)
        {
            return OpenPicker(feeType.CaseType.CaseTypeKey, 1, false, "", "Fees");
        }
    }
}
