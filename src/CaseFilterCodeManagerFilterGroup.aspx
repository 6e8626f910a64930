<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html>
<head runat="server"><title>Filter Group</title></head>
<body>
<form runat="server">
Group name: <wx:EditBox runat="server" ID="ebGroupName" Bind="FilterGroup.Name" Required="true" />
<wx:CheckBox runat="server" ID="cbShowAllCode" Bind="FilterGroup.ShowAllCode" Text="Show all codes" />
<wx:Button runat="server" ID="btnSave" Text="Save" Event="OnCreateGroupSave" />
<wx:Button runat="server" ID="btnCancel" Text="Cancel" Event="CloseView" />
</form>
</body>
</html>
