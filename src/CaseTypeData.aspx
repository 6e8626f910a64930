<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html>
<head runat="server"><title>Case Type</title></head>
<body>
<form runat="server">
Case type: <wx:EditBox runat="server" ID="ebCaseType" Bind="ApplType.CaseTypeName" Required="true" /><br />
Description: <wx:EditBox runat="server" ID="ebDescription" Bind="ApplType.Description" /><br />
Expiration date formula: <wx:EditBox runat="server" ID="ebExpireDateFormula" Bind="ApplType.ExpirationDateFormula.HandlerDisplayName" PopupEvent="OnExpireDateFormulaPopup" /><br />
<wx:EditBox runat="server" ID="ebCategory" Bind="ApplType.CaseTypeCategory.CategoryName" PopupEvent="OnCategoryPopup" ReadOnly="true" Visible="false" />
<wx:Button runat="server" ID="btnSave" Text="Save" Event="OnSaveCaseType" />
<wx:Button runat="server" ID="btnCancel" Text="Cancel" Event="CloseView" />
</form>
</body>
</html>
