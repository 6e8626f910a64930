<%@ Control Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseHearingDetailsAddOn" %>
<wx:Grid runat="server" ID="gridHearingDetails" Bind="HearingDetailTypes" OnDoubleClickRuleId="OnEditHearingDetailType" AddEvent="OnCreateHearingDetailType" DeleteEvent="OnDeleteHearingDetailType">
    <wx:GridColumn runat="server" ID="gridColumn3" Caption="Description" Bind="HearingDetailType.Description" />
    <wx:GridColumn runat="server" ID="gridColumn7" Caption="Hearing type" Bind="HearingDetailType.HearingType.HearingType" />
    <wx:GridColumn runat="server" ID="gridColumn5" Caption="Milestone" Bind="HearingDetailType.HearingType.AddOnProcessState.Code" />
    <wx:GridColumn runat="server" ID="gcCondition" Caption="Condition Formula" Bind="HearingDetailType.AddOnConditionFormula.HandlerDisplayName" />
    <wx:GridColumn runat="server" ID="gridColumn9" Caption="Order" Bind="HearingDetailType.DisplayOrder" />
    <wx:GridColumn runat="server" ID="gridColumn10" Caption="Detail Page" Bind="HearingDetailType.ClassName" />
</wx:Grid>
