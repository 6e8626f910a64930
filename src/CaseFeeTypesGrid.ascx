<%@ Control Language="C#" %>
<wx:Grid runat="server" ID="gridFeeTypes" Bind="ApplType.FeeTypes" AddEvent="OnAddFeeType" DeleteEvent="OnDeleteFeeType">
    <wx:GridColumn runat="server" ID="gcFeeCode" Caption="Fee Code" Bind="FeeType.FeeCode" />
    <wx:GridColumn runat="server" ID="gcFeeDescription" Caption="Description" Bind="FeeType.FeeDescription" />
    <wx:GridColumn runat="server" ID="gcProcess1" Caption="Milestone" Bind="FeeType.AddOnProcessState.Code" />
    <wx:GridColumn runat="server" ID="gcExpireDate" Caption="Expire Date" Bind="FeeType.ExpireDate" />
</wx:Grid>
