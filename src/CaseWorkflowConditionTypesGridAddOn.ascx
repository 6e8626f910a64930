<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid runat="server" ID="gridConditionTypes" Bind="ConditionType" KeyColumn="gcKey" Editable="true"
    AddEvent="OnCreateConditionType" UpdateEvent="OnEditConditionType" DeleteEvent="OnDeleteConditionType">
    <wx:GridColumn runat="server" ID="gcKey" Bind="CaseConditionTypeKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcType" Bind="Code" Caption="Condition Type" />
    <wx:GridColumn runat="server" ID="gcDescription" Bind="Description" Caption="Description" />
    <wx:GridColumn runat="server" ID="gcProcessState" Bind="AddOnProcessState.Code" Caption="Add-on Milestone" />
    <wx:GridColumn runat="server" ID="gcProcessStateKey" Bind="AddOnProcessState.ProcessStateKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcCondition" Bind="AddOnConditionFormula.HandlerDisplayName" Caption="Add-on Condition" PopupEvent="OnConditionFormulaRule" />
    <wx:GridColumn runat="server" ID="gcConditionKey" Bind="AddOnConditionFormula.HandlerKey" HideAlways="true" />
</wx:Grid>
