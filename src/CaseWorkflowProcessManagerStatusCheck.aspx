<%@ Page Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseWorkflowManagerStatusCheck" %>
<html>
<head runat="server"><title>Status Check</title></head>
<body>
<form runat="server">
<wx:GroupBox runat="server" ID="GroupBox1" GroupingText="Status check">
Check type:
<wx:DropDownBox runat="server" ID="ddbStatusChecks" Bind="ProcessStateStatusCheck.CheckType" Event="OnStatusCheckOptionSelect">
    <wx:DropDownItem runat="server" Value="None" Text="None" />
    <wx:DropDownItem runat="server" Value="AllConditions" Text="All conditions" />
    <wx:DropDownItem runat="server" Value="RequiredApprovedConditions" Text="Required approved conditions" />
    <wx:DropDownItem runat="server" Value="RequiredFees" Text="Required fees" />
    <wx:DropDownItem runat="server" Value="Inspection" Text="Inspection" />
    <wx:DropDownItem runat="server" Value="Review" Text="Review" />
    <wx:DropDownItem runat="server" Value="Formula" Text="Formula" />
    <wx:DropDownItem runat="server" Value="OpenCase" Text="Open case" />
    <wx:DropDownItem runat="server" Value="Hearing" Text="Hearing" />
</wx:DropDownBox><br />
Effective date: <wx:EditBox runat="server" ID="ebEffectiveDate" Bind="ProcessStateStatusCheck.EffectiveDate" Format="Date" /><br />
Expire date: <wx:EditBox runat="server" ID="ebExpireDate" Bind="ProcessStateStatusCheck.ExpireDate" Format="Date" />
</wx:GroupBox>
<wx:GroupBox runat="server" ID="GroupBox2" GroupingText="Checks">
<wx:UserControlContainer runat="server" ID="uccCheckTypeGridSwap" />
</wx:GroupBox>
<wx:NavigationBar runat="server" ID="nbCaseProcessStateStatusCheck">
    <wx:Button runat="server" ID="btnSave" Text="Save" Event="OnProcessStateStatusCheckSave" />
    <wx:Button runat="server" ID="btnClose" Text="Close" Event="OnStatusCheckClose" />
</wx:NavigationBar>
</form>
</body>
</html>
