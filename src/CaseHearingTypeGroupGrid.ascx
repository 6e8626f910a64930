<%@ Control Language="C#" %>
<wx:Grid runat="server" ID="grHearingTypeGroupLink" Bind="CaseHearingTypeGroupLinkCollection" KeyColumn="gcHearingTypeKey" AddEvent="OnHearingTypePopup" DeleteEvent="OnDeleteCaseHearingTypeGroupLink">
    <wx:GridColumn runat="server" ID="gcHearingType" Caption="Hearing Type" Bind="HearingTypeGroupLink.HearingType.HearingType" />
    <wx:GridColumn runat="server" ID="gcHearingTypeDesc" Caption="Description" Bind="HearingTypeGroupLink.HearingType.Description" />
    <wx:GridColumn runat="server" ID="gcHearingTypeKey" Bind="HearingTypeGroupLink.HearingType.HearingTypeKey" HideAlways="true" />
</wx:Grid>
