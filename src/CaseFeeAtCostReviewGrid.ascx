<%@ Control Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseFeeAtCostReviewGrid" %>
<wx:Grid runat="server" ID="gridFeeTypeReview" Bind="FeeType.ReviewTypes" AddEvent="OnFeeReviewTypePopup">
    <wx:GridColumn runat="server" ID="gcReviewTypeKey" Bind="FeeReviewTypeLink.ReviewType.ReviewTypeKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcReviewType" Caption="Review Type" Bind="FeeReviewTypeLink.ReviewType.Code" />
    <wx:GridColumn runat="server" ID="gcReviewDescription" Caption="Description" Bind="FeeReviewTypeLink.ReviewType.Description" />
</wx:Grid>
