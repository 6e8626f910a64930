<%@ Control Language="C#" %>
<wx:Grid runat="server" ID="gCaseStatusChecks" Bind="CaseProcessState.ProcessStateStatusChecks" OnDoubleClickRuleId="OnCaseStatusCheckChange" DeleteEvent="OnCaseStatusCheckDelete">
    <wx:GridColumn runat="server" ID="gcCheckType" Bind="ProcessStateStatusCheck.CheckType" Caption="Check type" />
    <wx:GridColumn runat="server" ID="gcEffectiveDate" Bind="ProcessStateStatusCheck.EffectiveDate" Caption="Effective date" />
    <wx:GridColumn runat="server" ID="gcExpireDate" Bind="ProcessStateStatusCheck.ExpireDate" Caption="Expire date" />
</wx:Grid>
<wx:Button runat="server" ID="btnAddStatusCheck" Text="Add Status Check" Event="OnCaseStatusCheckAdd" />
