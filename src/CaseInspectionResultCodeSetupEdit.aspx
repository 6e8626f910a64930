<%@ Page Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseInspectionResultCodeSetupEdit" %>
<html>
<head runat="server"><title>Inspection Result</title></head>
<body>
<form runat="server">
<wx:GroupBox runat="server" ID="GroupBox1">
Result code: <wx:EditBox runat="server" ID="ebResultCode" Bind="InspectionResult.Code" Required="true" MaxSize="10" /><br/>
Description: <wx:EditBox runat="server" ID="ebDescription" Bind="InspectionResult.Description" /><br/>
Effective: <wx:EditBox runat="server" ID="ebEffective" Bind="InspectionResult.EffectiveDate" Format="Date" /><br/>
Expires: <wx:EditBox runat="server" ID="ebExpires" Bind="InspectionResult.ExpireDate" Format="Date" /><br/>
Auto compliance status: <wx:EditBox runat="server" ID="ebAutoComplianceStatus" Bind="InspectionResult.AutoComplianceCodeViolationStatus.Code" />
</wx:GroupBox>
<wx:GroupBox runat="server" ID="Groupbox2">
Follow-up inspection condition: <wx:EditBox runat="server" ID="ebFollowupInspCondition" Bind="InspectionResult.AddFollowUpInspectionFormula.HandlerDisplayName" PopupEvent="OnConditionFormulaPopup" /><br/>
Scheduled date formula: <wx:EditBox runat="server" ID="ebScheduledFormula" Bind="InspectionResult.InspScheduleDateFormula.HandlerDisplayName" PopupEvent="OnScheduleFormulaPopup" />
</wx:GroupBox>
<wx:NavigationBar runat="server" ID="nbDetail">
    <wx:Button runat="server" ID="btnSave" Text="Save" Event="AddInspectionResult" />
    <wx:Button runat="server" ID="btnCancel" Text="Cancel" Event="CloseView" />
</wx:NavigationBar>
</form>
</body>
</html>
