<%@ Page Language="C#" Inherits="Welririx.CDR.CodeEnforcement.HearingTemplate" %>
<html>
<head runat="server"><title>Hearing Type</title></head>
<body>
<form runat="server">
<wx:GroupBox runat="server" ID="GroupBox1">
Hearing type: <wx:EditBox runat="server" ID="ebHearingType" Bind="CaseHearingType.HearingType" Required="true" /><br/>
Name: <wx:EditBox runat="server" ID="ebName" Bind="CaseHearingType.Description" /><br/>
Effective: <wx:EditBox runat="server" ID="ebEffective" Bind="CaseHearingType.EffectiveDate" Format="Date" /><br/>
Expires: <wx:EditBox runat="server" ID="ebExpire" Bind="CaseHearingType.ExpireDate" Format="Date" /><br/>
Add-on milestone: <wx:EditBox runat="server" ID="ebAddOnState" Bind="CaseHearingType.AddOnProcessState.Code" PopupEvent="OnProcessStatePopup" /><br/>
Add-on condition: <wx:EditBox runat="server" ID="ebCondFormula" Bind="CaseHearingType.AddOnConditionFormula.HandlerDisplayName" PopupEvent="OnConditionFormulaPopup" />
</wx:GroupBox>
<wx:Grid runat="server" ID="gdAttendee" Bind="CaseHearingType.HearingTypeAttendees" KeyColumn="gcKey" Editable="true">
    <wx:GridColumn runat="server" ID="gcKey" Bind="AttendeeKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcTitle" Bind="Title" Caption="Title" />
    <wx:GridColumn runat="server" ID="gcName" Bind="Name" Caption="Name" />
    <wx:GridColumn runat="server" ID="gcEffective" Bind="EffectiveDate" Caption="Effective" />
    <wx:GridColumn runat="server" ID="gcExpire" Bind="ExpireDate" Caption="Expires" />
</wx:Grid>
<wx:NavigationBar runat="server" ID="NavigationBar1">
    <wx:Button runat="server" ID="btnSave" Text="Save" Event="OnSaveHearingType" />
    <wx:Button runat="server" ID="btnClose" Text="Close" Event="OnCloseHearingType" />
</wx:NavigationBar>
</form>
</body>
</html>
