<%@ Control Language="C#" %>
<wx:Grid runat="server" ID="grCaseHearingResultGroupLink" Bind="CaseHearingResultGroupLinkCollection" KeyColumn="gcCaseHearingResult" Editable="true" DeleteEvent="OnDeleteCaseHearingResultGroupLink">
    <wx:GridColumn runat="server" ID="gcCaseHearingResult" Caption="Result" Bind="HearingResultGroupLink.HearingResult.Code" />
    <wx:GridColumn runat="server" ID="gcCaseHearingResultDesc" Caption="Description" Bind="HearingResultGroupLink.HearingResult.Description" ReadOnly="true" />
</wx:Grid>
