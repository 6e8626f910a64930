<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html>
<head runat="server"><title>Detail Page</title></head>
<body>
<form runat="server">
<asp:RadioButtonList runat="server" ID="rbaCaseDetail1">
    <asp:ListItem Value="1" Text="Create a new page" />
    <asp:ListItem Value="2" Text="Edit the page" />
    <asp:ListItem Value="3" Text="Select an existing page" />
    <asp:ListItem Value="4" Text="Remove the page" />
</asp:RadioButtonList>
<wx:Button runat="server" ID="btnNext" Text="Next" Event="OnNext" />
<wx:Button runat="server" ID="btnCancel" Text="Cancel" Event="CloseView" />
</form>
</body>
</html>
