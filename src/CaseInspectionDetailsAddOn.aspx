<%@ Page Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseInspectionDetailsAddOnEditor" %>
<html>
<head runat="server"><title>Inspection Details</title></head>
<body>
<form runat="server">
<wx:GroupBox runat="server" ID="Groupbox2" GroupingText="Inspection Detail Type">
Inspection type: <wx:EditBox runat="server" ID="InspectionTypeEditBox" Bind="InspectionDetailType.InspectionType.Code" PopupEvent="OnInspectionTypePopup" Required="true" ReadOnly="true" /><br />
Milestone: <wx:EditBox runat="server" ID="ebProcessState" Bind="InspectionDetailType.InspectionType.AddOnProcessState.Code" ReadOnly="true" /><br />
Description: <wx:EditBox runat="server" ID="ebDescription" Bind="InspectionDetailType.Description" Required="true" /><br />
Condition formula: <wx:EditBox runat="server" ID="ebConditionFormula" Bind="InspectionDetailType.AddOnConditionFormula.HandlerDisplayName" PopupEvent="OnDetailConditionFormulaPopup" /><br />
Display order: <wx:EditBox runat="server" ID="ebOrderNo" Bind="InspectionDetailType.DisplayOrder" Format="Integer" /><br />
Effective date: <wx:EditBox runat="server" ID="ebEffectiveDate" Bind="InspectionDetailType.EffectiveDate" Format="Date" /><br />
Expire date: <wx:EditBox runat="server" ID="ebExpireDate" Bind="InspectionDetailType.ExpireDate" Format="Date" /><br />
Detail page: <wx:EditBox runat="server" ID="DetailPageEditBox" Bind="InspectionDetailType.ClassName" ReadOnly="true" />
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
