<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid runat="server" ID="gridInspectionTypes" Bind="InspectionType" KeyColumn="gcKey" Editable="true"
    AddEvent="OnCreateInspectionType" UpdateEvent="OnEditInspectionType" DeleteEvent="OnDeleteInspectionType">
    <wx:GridColumn runat="server" ID="gcKey" Bind="CaseInspTypeKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcType" Bind="Code" Caption="Inspection Type" />
    <wx:GridColumn runat="server" ID="gcDescription" Bind="Description" Caption="Description" />
    <wx:GridColumn runat="server" ID="gcProcessStateKey" Bind="AddOnProcessState.ProcessStateKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcCondition" Bind="AddOnConditionFormula.HandlerDisplayName" Caption="Add-on Condition" PopupEvent="OnInspectionConditionRule" />
    <wx:GridColumn runat="server" ID="gcConditionKey" Bind="AddOnConditionFormula.HandlerKey" HideAlways="true" />
</wx:Grid>
