<%@ Page Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseWorkflowManagerProcessState" %>
<html>
<head runat="server"><title>Milestone</title></head>
<body>
<form runat="server">
<wx:GroupBox runat="server" ID="GroupBox1" GroupingText="Milestone">
Milestone: <wx:EditBox runat="server" ID="ebProcessState" Bind="CaseProcessState.Code" Required="true" /><br />
Case status: <wx:EditBox runat="server" ID="ebCaseStatus" Bind="CaseProcessState.CaseInfoStatus.Code" PopupEvent="OnRuleStatusSearch" /><br />
Display order: <wx:EditBox runat="server" ID="ebDisplayOrder" Bind="CaseProcessState.DisplayOrder" Format="Integer" /><br />
<wx:CheckBox runat="server" ID="cbInitialProcessState" Bind="CaseProcessState.IsInitialProcessState" Text="Initial milestone" /><br />
<wx:CheckBox runat="server" ID="cbCompletedProcessState" Bind="CaseProcessState.IsCompletedProcessState" Text="Completed milestone" /><br />
Effective date: <wx:EditBox runat="server" ID="ebEffectiveDate" Bind="CaseProcessState.EffectiveDate" Format="Date" /><br />
Expire date: <wx:EditBox runat="server" ID="ebExpireDate" Bind="CaseProcessState.ExpireDate" Format="Date" />
</wx:GroupBox>
<wx:GroupBox runat="server" ID="Groupbox2" GroupingText="Next milestone">
Next milestone formula: <wx:EditBox runat="server" ID="ebNextStateFormula" Bind="CaseProcessState.NextStateFormula.HandlerDisplayName" PopupEvent="OnNextStateFormulaPopup" /><br />
Default next milestone: <wx:EditBox runat="server" ID="ebDefaultNextState" Bind="CaseProcessState.DefaultNextState.Code" PopupEvent="OnProcessDefultMileStone" />
</wx:GroupBox>
<wx:NavigationBar runat="server" ID="nbCaseWorkflowManagerProcessState">
    <wx:Button runat="server" ID="btnSave" Text="Save" Event="OnProcessStateSave" />
    <wx:Button runat="server" ID="btnCancel" Text="Cancel" Event="OnProcessStateCancel" />
</wx:NavigationBar>
</form>
</body>
</html>
