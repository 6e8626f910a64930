<%@ Page Language="C#" Inherits="Welririx.CDR.CaseFilterHearingResultPopup" %>
<html>
<head runat="server"><title>Hearing Results</title></head>
<body>
<form runat="server">
Code: <wx:EditBox runat="server" ID="ebCode" />
Description: <wx:EditBox runat="server" ID="ebDesc" />
<wx:CheckBox runat="server" ID="cbEffectiveOnly" Text="Effective only" Checked="true" />
<wx:Grid runat="server" ID="gFilterCodePopup" Bind="FilterCodeCollection" KeyColumn="gcCode" Editable="true" OnDoubleClickRuleId="OnSelect" AddEvent="OnRowAdd" UpdateEvent="OnRowChange" DeleteEvent="OnRowDelete">
    <wx:GridColumn runat="server" ID="gcCode" Caption="Code" Bind="CaseHearingResult.Code" />
    <wx:GridColumn runat="server" ID="gcDescription" Caption="Description" Bind="CaseHearingResult.Description" />
    <wx:GridColumn runat="server" ID="gcEffectiveDate" Caption="Effective" Bind="CaseHearingResult.EffectiveDate" Format="Date" />
    <wx:GridColumn runat="server" ID="gcExpireDate" Caption="Expires" Bind="CaseHearingResult.ExpireDate" Format="Date" />
</wx:Grid>
<wx:Button runat="server" ID="btnSearch" Text="Search" Event="OnSearch" />
<wx:Button runat="server" ID="btnClear" Text="Clear" Event="OnClear" />
<wx:Button runat="server" ID="btnSelect" Text="Select" Event="OnSelect" />
<wx:Button runat="server" ID="btnCancel" Text="Cancel" Event="CloseView" />
</form>
</body>
</html>
