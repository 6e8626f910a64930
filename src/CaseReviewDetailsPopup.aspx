<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html>
<head runat="server"><title>Review Detail Types</title></head>
<body>
<form runat="server">
<wx:Grid runat="server" ID="DetailTypeGrid" SelectEvent="OnRowSelected" OnDoubleClickRuleId="OnSelect">
    <wx:GridColumn runat="server" ID="REVIEWDETAILTYPEKEY" HideAlways="true" />
    <wx:GridColumn runat="server" ID="DESCRIPTION" Caption="Description" />
    <wx:GridColumn runat="server" ID="CODE" Caption="Review Type" />
    <wx:GridColumn runat="server" ID="CLASSNAME" Caption="Detail Page" />
</wx:Grid>
<wx:NavigationBar runat="server" ID="PageNavBar">
    <wx:Button runat="server" ID="NavBarSelectButton" Text="Select" Event="OnSelect" />
    <wx:Button runat="server" ID="btnCancel" Text="Cancel" Event="CloseView" />
</wx:NavigationBar>
</form>
</body>
</html>
