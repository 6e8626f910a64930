<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html>
<head runat="server"><title>Search</title></head>
<body>
<form runat="server">
<wx:Grid runat="server" ID="gResults" OnDoubleClickRuleId="OnSelect" />
<wx:NavigationBar runat="server" ID="nbSearch">
    <wx:Button runat="server" ID="bSearch" Text="Search" Event="OnSearch" />
    <wx:Button runat="server" ID="bSelect" Text="Select" Event="OnSelect" />
    <wx:Button runat="server" ID="bCancel" Text="Cancel" Event="OnCancel" />
</wx:NavigationBar>
</form>
</body>
</html>
