<%@ Page Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseFeeAtcost" %>
<html>
<head runat="server"><title>At Cost Fee Type</title></head>
<body>
<form id="Form1" runat="server">
<wx:GroupBox runat="server" ID="Groupbox2">
Fee code: <wx:EditBox runat="server" ID="ebFeeCode" Bind="FeeType.FeeLibraryType.FeeCode" Required="true" PopupEvent="OnFeeLibraryPopup" /><br />
Description: <wx:EditBox runat="server" ID="ebFeeDescription" Bind="FeeType.FeeLibraryType.FeeDescription" /><br />
Milestone: <wx:EditBox runat="server" ID="ebProcessState" Bind="FeeType.AddOnProcessState.Code" /><br />
Condition: <wx:EditBox runat="server" ID="ebConditionFormula" Bind="FeeType.AddOnConditionFormula.HandlerDisplayName" PopupEvent="OnFeeConditionFormulaPopup" /><br />
Used for (None, Inspection, Review): <wx:EditBox runat="server" ID="ebUsedFor" Bind="FeeType.UsedFor" /><br />
Effective date: <wx:EditBox runat="server" ID="ebEffectiveDate" Bind="FeeType.EffectiveDate" Format="Date" /><br />
Expire date: <wx:EditBox runat="server" ID="ebExpireDate" Bind="FeeType.ExpireDate" Format="Date" />
</wx:GroupBox>
<wx:UserControlContainer runat="server" ID="uccSwapInspectionReview" />
<wx:NavigationBar runat="server" ID="Navigationbar1">
    <wx:Button runat="server" ID="btnSave" Text="Save" Event="OnSaveFeeType" />
    <wx:Button runat="server" ID="btnCancel" Text="Cancel" Event="CloseView" />
</wx:NavigationBar>
</form>
</body>
</html>
