<%@ Control Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseInspectionDetails" %>
<wx:Grid runat="server" ID="gridInspectionDetails" Bind="InspectionDetailTypes" OnDoubleClickRuleId="OnEditInspectionDetailType" AddEvent="OnCreateInspectionDetailType" DeleteEvent="OnDeleteInspectionDetailType">
    <wx:GridColumn runat="server" ID="gridColumn3" Caption="Description" Bind="InspectionDetailType.Description" />
    <wx:GridColumn runat="server" ID="gridColumn7" Caption="Inspection type" Bind="InspectionDetailType.InspectionType.Code" />
    <wx:GridColumn runat="server" ID="gridColumn5" Caption="Milestone" Bind="InspectionDetailType.InspectionType.AddOnProcessState.Code" Visible="false" />
    <wx:GridColumn runat="server" ID="gcCondition" Caption="Condition Formula" Bind="InspectionDetailType.AddOnConditionFormula.HandlerDisplayName" />
    <wx:GridColumn runat="server" ID="gridColumn9" Caption="Order" Bind="InspectionDetailType.DisplayOrder" />
    <wx:GridColumn runat="server" ID="gridColumn10" Caption="Detail Page" Bind="InspectionDetailType.ClassName" />
</wx:Grid>
