<%@ Page Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseInspectionResultCodeSetup" %>
<html>
<head runat="server"><title>Inspection Result Codes</title></head>
<body>
<form runat="server">
Result code: <wx:EditBox runat="server" ID="ebResultCode" />
Description: <wx:EditBox runat="server" ID="ebCodeDesc" />
<wx:Grid runat="server" ID="gInspResult" Bind="InspectionResults" DeleteEvent="OnInspectionResultDelete" OnDoubleClickRuleId="OnInspectionResultEdit">
    <wx:GridColumn runat="server" ID="gcCode" Bind="InspectionResult.Code" Caption="Result Code" />
    <wx:GridColumn runat="server" ID="gcDescription" Bind="InspectionResult.Description" Caption="Description" />
    <wx:GridColumn runat="server" ID="gcEffective" Bind="InspectionResult.EffectiveDate" Caption="Effective" />
    <wx:GridColumn runat="server" ID="gcExpires" Bind="InspectionResult.ExpireDate" Caption="Expires" />
</wx:Grid>
<wx:NavigationBar runat="server" ID="NBCaseInspectionResultCode">
    <wx:Button runat="server" ID="btnAdd" Text="Add" Event="OnInspectionResultAdd" />
    <wx:Button runat="server" ID="btnClear" Text="Clear" Event="OnClearSearchCriteria" />
    <wx:Button runat="server" ID="btnSelect" Text="Select" Event="OnInspectionResultSelect" />
    <wx:Button runat="server" ID="btnClose" Text="Close" Event="OnInspectionResultClose" />
</wx:NavigationBar>
</form>
</body>
</html>
