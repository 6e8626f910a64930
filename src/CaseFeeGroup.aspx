<%@ Page Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseFeeGroup" %>
<html>
<head runat="server"><title>Fee Group</title></head>
<body>
<form runat="server">
Fee group: <wx:EditBox runat="server" ID="ebFeeGroup" Bind="FeeGroup.Code" Required="true" />
Description: <wx:EditBox runat="server" ID="ebDescription" Bind="FeeGroup.Description" />
<wx:NavigationBar runat="server" ID="nbFeeGroup">
    <wx:Button runat="server" ID="btnSave" Text="Save" Event="OnSaveFeeGroup" />
    <wx:Button runat="server" ID="btnCancel" Text="Cancel" Event="CloseView" />
</wx:NavigationBar>
</form>
</body>
</html>
