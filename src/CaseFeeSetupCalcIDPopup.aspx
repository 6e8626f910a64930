<%@ Page Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseFeeSetupCalcIDPopup" %>
<html>
<head runat="server"><title>Formula</title></head>
<body>
<form runat="server">
<wx:Grid runat="server" ID="CalcGrid" OnDoubleClickRuleId="OnSelect">
    <wx:GridColumn runat="server" ID="intName" Bind="HandlerKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="dispName" Bind="FormulaName" Caption="Formula" />
</wx:Grid>
<wx:NavigationBar runat="server" ID="PageNavBar">
    <wx:Button runat="server" ID="button1" Text="Select" Event="OnSelect" />
    <wx:Button runat="server" ID="button2" Text="Cancel" Event="CloseView" />
</wx:NavigationBar>
</form>
</body>
</html>
