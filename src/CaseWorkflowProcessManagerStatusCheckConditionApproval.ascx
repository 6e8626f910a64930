<%@ Control Language="C#" %>
<wx:Grid runat="server" ID="gCheckTypeCond" Bind="ProcessStateStatusCheck.ProcessStateConditionStatusChecks" Editable="true" DeleteEvent="OnCheckTypeGridDelete">
    <wx:GridColumn runat="server" ID="gcConditionTypeKey" Bind="ProcessStateConditionStatusCheck.ConditionType.CaseConditionTypeKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcConditionType" Bind="ProcessStateConditionStatusCheck.ConditionType.Code" Caption="Condition type" PopupEvent="OnCaseProcessStateCheckTypesPopup" />
    <wx:GridColumn runat="server" ID="gcDescription" Bind="ProcessStateConditionStatusCheck.ConditionType.Description" Caption="Description" ReadOnly="true" />
    <wx:GridColumn runat="server" ID="gcApproval" Bind="ProcessStateConditionStatusCheck.ApprovalCode.Code" Caption="Approval code" />
    <wx:GridColumn runat="server" ID="gcKey" Bind="ProcessStateConditionStatusCheck.ProcessStateConditionStatusCheckKey" HideAlways="true" />
</wx:Grid>
