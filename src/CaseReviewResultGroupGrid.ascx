<%@ Control Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseReviewResultGroupGrid" %>
<wx:Grid runat="server" ID="grReviewResultGroupLink" Bind="ReviewResultGroupLinkCollection" KeyColumn="gcReviewResult" Editable="true" DeleteEvent="OnDeleteReviewResultGroupLink">
    <wx:GridColumn runat="server" ID="gcReviewResult" Caption="Result" Bind="ReviewResultGroupLink.ReviewResult.Code" PopupEvent="OnReviewResPopup" />
    <wx:GridColumn runat="server" ID="gcReviewResultDesc" Caption="Description" Bind="ReviewResultGroupLink.ReviewResult.Description" ReadOnly="true" />
</wx:Grid>
