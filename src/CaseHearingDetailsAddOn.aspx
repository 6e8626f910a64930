<%@ Page Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseHearingDetailsAddOnEditor" %>
<html>
<head runat="server"><title>Hearing Details</title></head>
<body>
<form runat="server">
<wx:GroupBox runat="server" ID="Groupbox2" GroupingText="Hearing Detail Type">
Hearing type: <wx:EditBox runat="server" ID="HearingTypeEditBox" Bind="HearingDetailType.HearingType.HearingType" PopupEvent="OnHearingTypePopup" Required="true" ReadOnly="true" /><br />
Milestone: <wx:EditBox runat="server" ID="ebProcessState" Bind="HearingDetailType.HearingType.AddOnProcessState.Code" ReadOnly="true" /><br />
Description: <wx:EditBox runat="server" ID="ebDescription" Bind="HearingDetailType.Description" Required="true" /><br />
Condition formula: <wx:EditBox runat="server" ID="ebConditionFormula" Bind="HearingDetailType.AddOnConditionFormula.HandlerDisplayName" PopupEvent="OnDetailConditionFormulaPopup" /><br />
Display order: <wx:EditBox runat="server" ID="ebOrderNo" Bind="HearingDetailType.DisplayOrder" Format="Integer" /><br />
Effective date: <wx:EditBox runat="server" ID="ebEffectiveDate" Bind="HearingDetailType.EffectiveDate" Format="Date" /><br />
Expire date: <wx:EditBox runat="server" ID="ebExpireDate" Bind="HearingDetailType.ExpireDate" Format="Date" /><br />
Detail page: <wx:EditBox runat="server" ID="ClassName" Bind="HearingDetailType.ClassName" ReadOnly="true" />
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
