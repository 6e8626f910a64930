<%@ Control Language="C#" %>
<wx:Grid runat="server" ID="gCheckTypeReview" Bind="ProcessStateStatusCheck.ProcessStateReviewStatusChecks" Editable="true" DeleteEvent="OnCheckTypeGridDelete">
    <wx:GridColumn runat="server" ID="gcReviewTypeKey" Bind="ProcessStateReviewStatusCheck.ReviewType.ReviewTypeKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcReviewType" Bind="ProcessStateReviewStatusCheck.ReviewType.Code" Caption="Review type" PopupEvent="OnCaseProcessStateCheckTypesPopup" />
    <wx:GridColumn runat="server" ID="gcReviewResult" Bind="ProcessStateReviewStatusCheck.ReviewResult.Code" Caption="Review result" />
    <wx:GridColumn runat="server" ID="gcKey" Bind="ProcessStateReviewStatusCheck.ProcessStateReviewStatusCheckKey" HideAlways="true" />
</wx:Grid>
