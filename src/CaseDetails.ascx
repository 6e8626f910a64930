<%@ Control Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseDetails" %>
<wx:Grid runat="server" ID="gridCaseDetails" Bind="CaseDetailTypes" OnDoubleClickRuleId="OnEditCaseDetailType" AddEvent="OnCreateCaseDetailType" DeleteEvent="OnDeleteCaseDetailType">
    <wx:GridColumn runat="server" ID="gridColumn1" Caption="Description" Bind="CaseDetailType.Description" />
    <wx:GridColumn runat="server" ID="gridColumn5" Caption="Milestone" Visible="false" Bind="CaseDetailType.AddOnProcessState.Code" />
    <wx:GridColumn runat="server" ID="gcCondition" Caption="Condition Formula" Bind="CaseDetailType.AddOnConditionFormula.HandlerDisplayName" />
    <wx:GridColumn runat="server" ID="gridColumn3" Caption="Order" Bind="CaseDetailType.DisplayOrder" />
    <wx:GridColumn runat="server" ID="gridColumn4" Caption="Detail Page" Bind="CaseDetailType.ClassName" />
</wx:Grid>
