<%@ Page Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseDetailsAddOnEditor" %>
<html>
<head runat="server"><title>Case Details</title></head>
<body>
<form runat="server">
<wx:GroupBox runat="server" ID="Groupbox2" GroupingText="Case Detail Type">
Description: <wx:EditBox runat="server" ID="ebDescription" Bind="CaseDetailType.Description" Required="true" /><br />
Milestone: <wx:EditBox runat="server" ID="ebProcessState" Bind="CaseDetailType.AddOnProcessState.Code" PopupEvent="ProcessStatePopup" /><br />
Condition formula: <wx:EditBox runat="server" ID="ebConditionFormula" Bind="CaseDetailType.AddOnConditionFormula.HandlerDisplayName" PopupEvent="OnDetailConditionFormulaPopup" /><br />
Display order: <wx:EditBox runat="server" ID="ebOrderNo" Bind="CaseDetailType.DisplayOrder" Format="Integer" /><br />
Effective date: <wx:EditBox runat="server" ID="ebEffectiveDate" Bind="CaseDetailType.EffectiveDate" Format="Date" /><br />
Expire date: <wx:EditBox runat="server" ID="ebExpireDate" Bind="CaseDetailType.ExpireDate" Format="Date" /><br />
<wx:CheckBox runat="server" ID="cbStartup" Bind="CaseDetailType.IsShownInStartCase" Text="Show when a case is started" /><br />
Detail page: <wx:EditBox runat="server" ID="ClassName" Bind="CaseDetailType.ClassName" ReadOnly="true" />
<wx:Button runat="server" ID="bSelectPage" Text="Page..." Event="OnPage" />
</wx:GroupBox>
<wx:NavigationBar runat="server" ID="nbDetail">
    <wx:Button runat="server" ID="btnSave" Text="Save" Event="OnSaveDetailType" PredefinedType="Save" />
    <wx:Button runat="server" ID="btnTest" Text="Test" Event="OnTest" />
    <wx:Button runat="server" ID="btnCancel" Text="Cancel" Event="OnRecordResultCancel" />
</wx:NavigationBar>
</form>
</body>
</html>
