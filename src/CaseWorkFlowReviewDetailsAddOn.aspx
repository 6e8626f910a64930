<%@ Page Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseWorkFlowReviewDetailsAddOnEditor" %>
<html>
<head runat="server"><title>Review Details</title></head>
<body>
<form runat="server">
<wx:GroupBox runat="server" ID="Groupbox2" GroupingText="Review Detail Type">
Review type: <wx:EditBox runat="server" ID="ReviewTypeEditBox" Bind="ReviewDetailType.ReviewType.Code" PopupEvent="OnReviewTypePopup" Required="true" ReadOnly="true" /><br />
Milestone: <wx:EditBox runat="server" ID="ebProcessState" Bind="ReviewDetailType.ReviewType.AddOnProcessState.Code" ReadOnly="true" /><br />
Description: <wx:EditBox runat="server" ID="ebDescription" Bind="ReviewDetailType.Description" Required="true" /><br />
Condition formula: <wx:EditBox runat="server" ID="ebConditionFormula" Bind="ReviewDetailType.AddOnConditionFormula.HandlerDisplayName" PopupEvent="OnDetailConditionFormulaPopup" /><br />
Display order: <wx:EditBox runat="server" ID="ebOrderNo" Bind="ReviewDetailType.DisplayOrder" Format="Integer" /><br />
Effective date: <wx:EditBox runat="server" ID="ebEffectiveDate" Bind="ReviewDetailType.EffectiveDate" Format="Date" /><br />
Expire date: <wx:EditBox runat="server" ID="ebExpireDate" Bind="ReviewDetailType.ExpireDate" Format="Date" /><br />
Detail page: <wx:EditBox runat="server" ID="DetailPageEditBox" Bind="ReviewDetailType.ClassName" ReadOnly="true" />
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
