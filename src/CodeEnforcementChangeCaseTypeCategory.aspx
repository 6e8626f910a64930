<%@ Page Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CodeEnforcementChangeCaseTypeCategory" %>
<html>
<head runat="server"><title>Case Type Category</title></head>
<body>
<form runat="server">
<wx:GroupBox runat="server" ID="gbCategory" GroupingText="Category">
    <wx:EditBox runat="server" ID="ebCatName" Bind="ApplType.CaseTypeCategory.CategoryName" PopupEvent="OnCategoryPopup" ReadOnly="true" />
</wx:GroupBox>
<wx:NavigationBar runat="server" ID="nbNavigationBar">
    <wx:Button runat="server" ID="btnSave" Text="Save" Event="OnSaveChangeCaseTypeCategory" />
    <wx:Button runat="server" ID="btnCancel" Text="Cancel" Event="CloseView" />
</wx:NavigationBar>
</form>
</body>
</html>
