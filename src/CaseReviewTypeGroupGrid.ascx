<%@ Control Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseReviewTypeGroupGrid" %>
<wx:Grid runat="server" ID="grReviewTypeGroupLink" Bind="ReviewTypeGroupLinkCollection" KeyColumn="gcReviewTypeKey" AddEvent="OnReviewTypePopup" DeleteEvent="OnDeleteReviewTypeGroupLink">
    <wx:GridColumn runat="server" ID="gcReviewType" Caption="Review Type" Bind="ReviewTypeGroupLink.ReviewType.Code" />
    <wx:GridColumn runat="server" ID="gcReviewTypeDesc" Caption="Description" Bind="ReviewTypeGroupLink.ReviewType.Description" />
    <wx:GridColumn runat="server" ID="gcReviewTypeKey" Bind="ReviewTypeGroupLink.ReviewType.ReviewTypeKey" HideAlways="true" />
</wx:Grid>
