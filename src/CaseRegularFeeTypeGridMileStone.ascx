<%@ Control Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseRegularFeeTypeGridMileStone" %>
<wx:Grid runat="server" ID="gridFeeTypes" Bind="ApplType.StandardFeeTypes" OnDoubleClickRuleId="OnUpdateFeeType" AddEvent="OnAddRegularFeeType" DeleteEvent="OnDeleteFeeType">
    <wx:GridColumn runat="server" ID="gcFeeCode" Caption="Fee Code" Bind="FeeType.FeeCode" />
    <wx:GridColumn runat="server" ID="gcFeeDescription" Caption="Description" Bind="FeeType.FeeDescription" />
    <wx:GridColumn runat="server" ID="gcProcess1" Caption="Milestone" Visible="false" Bind="FeeType.AddOnProcessState.Code" />
    <wx:GridColumn runat="server" ID="gcExpireDate" Caption="Expire Date" Bind="FeeType.ExpireDate" />
</wx:Grid>
