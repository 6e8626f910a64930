<%@ Control Language="C#" %>
<wx:Grid runat="server" ID="gdHearingTypeList" Bind="CaseHearingType" OnDoubleClickRuleId="OnEditHearingTypeFromPS" AddEvent="OnAddHearingTypeFromPS" DeleteEvent="OnDeleteHearingTypeFromPS">
    <wx:GridColumn runat="server" ID="gcHearingType" Caption="Hearing Type" Bind="CaseHearingType.HearingType" />
    <wx:GridColumn runat="server" ID="gcDescription" Caption="Description" Bind="CaseHearingType.Description" />
    <wx:GridColumn runat="server" ID="gcExpireDate" Caption="Expire Date" Bind="CaseHearingType.ExpireDate" />
</wx:Grid>
