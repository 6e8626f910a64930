<%@ Control Language="C#" %>
<wx:Grid runat="server" ID="gOpenCheckTypeStatus" Bind="ProcessStateStatusCheck.ProcessStateCaseStatusCheckStatus" Editable="true" DeleteEvent="OnCheckTypeGridDelete">
    <wx:GridColumn runat="server" ID="gcStatus" Bind="ProcessStateCaseStatusCheck.CaseInfoStatus.Code" Caption="Case status" />
    <wx:GridColumn runat="server" ID="gcKey" Bind="ProcessStateCaseStatusCheck.ProcessStateCaseStatusCheckKey" HideAlways="true" />
</wx:Grid>
