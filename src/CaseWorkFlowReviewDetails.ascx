<%@ Control Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseWorkFlowReviewDetails" %>
<wx:Grid runat="server" ID="gridReviewDetails" Bind="ReviewDetailTypes" OnDoubleClickRuleId="OnEditReviewDetailType" AddEvent="OnCreateReviewDetailType" DeleteEvent="OnDeleteReviewDetailType">
    <wx:GridColumn runat="server" ID="gridColumn3" Caption="Description" Bind="ReviewDetailType.Description" />
    <wx:GridColumn runat="server" ID="gridColumn7" Caption="Review type" Bind="ReviewDetailType.ReviewType.Code" />
    <wx:GridColumn runat="server" ID="gridColumn5" Caption="Milestone" Bind="ReviewDetailType.ReviewType.AddOnProcessState.Code" Visible="false" />
    <wx:GridColumn runat="server" ID="gcCondition" Caption="Condition Formula" Bind="ReviewDetailType.AddOnConditionFormula.HandlerDisplayName" />
    <wx:GridColumn runat="server" ID="gridColumn9" Caption="Order" Bind="ReviewDetailType.DisplayOrder" />
    <wx:GridColumn runat="server" ID="gridColumn10" Caption="Detail Page" Bind="ReviewDetailType.ClassName" />
</wx:Grid>
