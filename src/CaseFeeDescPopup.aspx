<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html>
<head runat="server"><title>Fees</title></head>
<body>
<form runat="server">
<wx:Grid runat="server" ID="gdFeeTypes" Bind="FeeTypes" OnDoubleClickRuleId="OnSelect">
    <wx:GridColumn runat="server" ID="gcFeeTypeKey" Bind="FeeType.FeeTypeKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcFeeCode" Bind="FeeType.FeeLibraryType.FeeCode" Caption="Code" />
    <wx:GridColumn runat="server" ID="gcFeeDescription" Bind="FeeType.FeeLibraryType.FeeDescription" Caption="Description" />
</wx:Grid>
<wx:Button runat="server" ID="btnSelect" Text="Select" Event="OnSelect" />
<wx:Button runat="server" ID="btnCancel" Text="Cancel" Event="CloseView" />
</form>
</body>
</html>
