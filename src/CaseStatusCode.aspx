<%@ Page Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseStatusCode" %>
<html>
<head runat="server"><title>Status Codes</title></head>
<body>
<form runat="server">
<wx:Grid runat="server" ID="gStatusCode" Bind="StatusCodes" KeyColumn="gcKey" OnDoubleClickRuleId="OnSelect">
    <wx:GridColumn runat="server" ID="gcKey" Bind="StatusCodeLink.StatusCode.Code" Caption="Status Code" />
</wx:Grid>
<wx:NavigationBar runat="server" ID="NavigationBar1">
    <wx:Button runat="server" ID="button1" Text="Select" Event="OnSelect" />
    <wx:Button runat="server" ID="button2" Text="Close" Event="CloseView" />
</wx:NavigationBar>
</form>
</body>
</html>
