<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html>
<head runat="server"><title>Picker example</title></head>
<body>
<form runat="server">
Case type: <wx:EditBox runat="server" ID="ebCaseType" /><br />
<fieldset><legend>Filter code picker</legend>
Group type: <wx:DropDownBox runat="server" ID="ddGroupType">
    <wx:DropDownItem runat="server" Value="CaseGroup" Text="Case Group" />
    <wx:DropDownItem runat="server" Value="HearingResult" Text="Hearing Result" />
    <wx:DropDownItem runat="server" Value="InspectionResult" Text="Inspection Result" />
    <wx:DropDownItem runat="server" Value="ReviewResult" Text="Review Result" />
</wx:DropDownBox><br />
Hearing, inspection or review type: <wx:EditBox runat="server" ID="ebTypeCode" /><br />
Initial code: <wx:EditBox runat="server" ID="ebInitialCode" /><br />
<wx:Button runat="server" ID="btnFilterCode" Text="Pick a filter code" Event="OnFilterCodePicker" />
</fieldset>
<fieldset><legend>Check type picker</legend>
Check: <wx:DropDownBox runat="server" ID="ddCheckType">
    <wx:DropDownItem runat="server" Value="Condition" Text="Condition" />
    <wx:DropDownItem runat="server" Value="Inspection" Text="Inspection" />
</wx:DropDownBox><br />
Milestone: <wx:EditBox runat="server" ID="ebMilestone" /><br />
Check type code: <wx:EditBox runat="server" ID="ebCheckCode" /><br />
<wx:Button runat="server" ID="btnCheckType" Text="Pick a check type" Event="OnCheckTypePicker" />
</fieldset>
Picked: <wx:Label runat="server" ID="lblPicked" />
</form>
</body>
</html>
