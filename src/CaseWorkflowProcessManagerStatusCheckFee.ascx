<%@ Control Language="C#" %>
<wx:Grid runat="server" ID="gCheckTypeFee" Bind="ProcessStateStatusCheck.ProcessStateFeeStatusChecks" Editable="true" DeleteEvent="OnCheckTypeGridDelete">
    <wx:GridColumn runat="server" ID="gcFeeCode" Bind="ProcessStateFeeStatusCheck.FeeType.FeeCode" Caption="Fee code" PopupEvent="OnFeeTypePopup" />
    <wx:GridColumn runat="server" ID="gcFeeType" Bind="ProcessStateFeeStatusCheck.FeeType.FeeDescription" Caption="Fee" />
    <wx:GridColumn runat="server" ID="gcFeeStatus" Bind="ProcessStateFeeStatusCheck.FeeStatus" Caption="Fee status (Due, Paid)" />
    <wx:GridColumn runat="server" ID="gcFeeTypeKey" Bind="ProcessStateFeeStatusCheck.FeeType.FeeTypeKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcKey" Bind="ProcessStateFeeStatusCheck.ProcessStateFeeStatusCheckKey" HideAlways="true" />
</wx:Grid>
