<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html>
<head runat="server"><title>Case Groups</title></head>
<body>
<form runat="server">
Code: <wx:EditBox runat="server" ID="ebCode" />
Description: <wx:EditBox runat="server" ID="ebDesc" />
<wx:CheckBox runat="server" ID="cbEffectiveOnly" Text="Effective only" Checked="true" />
<wx:Grid runat="server" ID="gFilterCodePopup" Bind="FilterCodeCollection" KeyColumn="gcCode" Editable="true" OnDoubleClickRuleId="OnSelect" AddEvent="OnRowAdd" UpdateEvent="OnRowChange" DeleteEvent="OnRowDelete">
    <wx:GridColumn runat="server" ID="gcCode" Caption="Code" Bind="CaseGroup.Code" />
    <wx:GridColumn runat="server" ID="gcDescription" Caption="Description" Bind="CaseGroup.Description" />
    <wx:GridColumn runat="server" ID="gcEffectiveDate" Caption="Effective" Bind="CaseGroup.EffectiveDate" Format="Date" />
    <wx:GridColumn runat="server" ID="gcExpireDate" Caption="Expires" Bind="CaseGroup.ExpireDate" Format="Date" />
</wx:Grid>
<wx:Button runat="server" ID="btnSearch" Text="Search" Event="OnSearch" />
<wx:Button runat="server" ID="btnClear" Text="Clear" Event="OnClear" />
<wx:Button runat="server" ID="btnSelect" Text="Select" Event="OnSelect" />
<wx:Button runat="server" ID="btnCancel" Text="Cancel" Event="CloseView" />
</form>
</body>
</html>
