<%@ Page Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseDetailsPopup" %>
<html>
<head runat="server"><title>Case Detail Types</title></head>
<body>
<form runat="server">
<wx:Grid runat="server" ID="DetailTypeGrid" SelectEvent="OnRowSelected" OnDoubleClickRuleId="OnGridSelect">
    <wx:GridColumn runat="server" ID="intName" Bind="CaseDetailType.CaseDetailTypeKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gridColumn1" Caption="Description" Bind="CaseDetailType.Description" />
    <wx:GridColumn runat="server" ID="gridColumn2" Caption="Condition Formula" Bind="CaseDetailType.AddOnConditionFormula.HandlerDisplayName" />
    <wx:GridColumn runat="server" ID="gridColumn3" Caption="Milestone" Bind="CaseDetailType.AddOnProcessState.Code" />
    <wx:GridColumn runat="server" ID="gridColumn4" Caption="Order" Bind="CaseDetailType.DisplayOrder" />
    <wx:GridColumn runat="server" ID="gridColumn5" Caption="Detail Page" Bind="CaseDetailType.ClassName" />
    <wx:GridColumn runat="server" ID="gridColumn6" Bind="CaseDetailType.AccessItem" HideAlways="true" />
</wx:Grid>
<wx:NavigationBar runat="server" ID="PageNavBar">
    <wx:Button runat="server" ID="NavBarSelectButton" Text="Select" Event="OnSelect" />
    <wx:Button runat="server" ID="button2" Text="Cancel" Event="CloseView" />
</wx:NavigationBar>
</form>
</body>
</html>
