<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html>
<head runat="server"><title>Check Types</title></head>
<body>
<form runat="server">
Code: <wx:EditBox runat="server" ID="ebCode" />
<wx:Button runat="server" ID="btnSearch" Text="Search" Event="OnCheckTypeSearch" />
<wx:Button runat="server" ID="btnClear" Text="Clear" Event="OnClearSearchCriteria" />
<wx:Grid runat="server" ID="gAllCheckTypes" />
<wx:Button runat="server" ID="btnSelect" Text="Select" Event="OnCheckTypeSelect" />
<wx:Button runat="server" ID="btnClose" Text="Close" Event="OnCheckTypeClose" />
</form>
</body>
</html>
