<%@ Control Language="C#" Inherits="Welririx.CDR.CodeEnforcement.HearingTemplateListAddOn" %>
<wx:Grid runat="server" ID="gdHearingTypeListAddOn" Bind="CaseHearingType" OnDoubleClickRuleId="OnEditHearingType" AddEvent="OnAddHearingType" DeleteEvent="OnDeleteHearingType">
    <wx:GridColumn runat="server" ID="gcHearingType" Caption="Hearing Type" Bind="CaseHearingType.HearingType" />
    <wx:GridColumn runat="server" ID="gcDescription" Caption="Description" Bind="CaseHearingType.Description" />
    <wx:GridColumn runat="server" ID="gcExpireDate" Caption="Expire Date" Bind="CaseHearingType.ExpireDate" />
</wx:Grid>
