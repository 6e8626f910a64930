<%@ Control Language="C#" Inherits="CodeEnforcementCaseWorkflowApplet.StatusCheckHearing" %>
<wx:Grid runat="server" ID="gdCheckHearing" Bind="ProcessStateHearingStatusCheck" Editable="true" DeleteEvent="OnCheckTypeGridDelete">
    <wx:GridColumn runat="server" ID="gcHearingType" Bind="ProcessStateHearingStatusCheck.HearingType.HearingType" Caption="Hearing type" PopupEvent="OnCaseProcessStateCheckTypesPopup" />
    <wx:GridColumn runat="server" ID="gcHearingTypeDesc" Bind="ProcessStateHearingStatusCheck.HearingType.Description" Caption="Description" ReadOnly="true" />
    <wx:GridColumn runat="server" ID="gcHearingResult" Bind="ProcessStateHearingStatusCheck.HearingResult.Code" Caption="Hearing result" />
    <wx:GridColumn runat="server" ID="gcKey" Bind="ProcessStateHearingStatusCheck.ProcessStateHearingStatusCheckKey" HideAlways="true" />
</wx:Grid>
