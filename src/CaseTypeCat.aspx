<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html>
<head runat="server"><title>Case Type Category</title></head>
<body>
<form runat="server">
Category name: <wx:EditBox runat="server" ID="ebCatName" Bind="CaseTypeCategory.CategoryName" />
<wx:Button runat="server" ID="btnSave" Text="Save" Event="OnSaveCategory" />
<wx:Button runat="server" ID="btnCancel" Text="Cancel" Event="CloseView" />
</form>
</body>
</html>
