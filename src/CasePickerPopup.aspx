<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html>
<head runat="server"><title>Select</title></head>
<body>
<form runat="server">
<wx:Grid runat="server" ID="gdPicker" Bind="PickerList" OnDoubleClickRuleId="OnSelect" />
<wx:Button runat="server" ID="btnSelect" Text="Select" Event="OnSelect" />
<wx:Button runat="server" ID="btnCancel" Text="Cancel" Event="CloseView" />
</form>
</body>
</html>
