<%@ Control Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseWorkflowReviewTypesGrid" %>
<wx:Grid runat="server" ID="gridReviewTypes" Bind="ReviewType" KeyColumn="gcKey" Editable="true"
    AddEvent="OnCreateReviewType" UpdateEvent="OnEditReviewType" DeleteEvent="OnDeleteReviewType">
    <wx:GridColumn runat="server" ID="gcKey" Bind="ReviewTypeKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcType" Bind="Code" Caption="Review Type" />
    <wx:GridColumn runat="server" ID="gcDescription" Bind="Description" Caption="Description" />
    <wx:GridColumn runat="server" ID="gcProcessStateKey" Bind="AddOnProcessState.ProcessStateKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcCondition" Bind="AddOnConditionFormula.HandlerDisplayName" Caption="Add-on Condition" PopupEvent="OnReviewConditionRule" />
    <wx:GridColumn runat="server" ID="gcConditionKey" Bind="AddOnConditionFormula.HandlerKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcEffective" Bind="EffectiveDate" Caption="Effective" />
    <wx:GridColumn runat="server" ID="gcExpire" Bind="ExpireDate" Caption="Expires" />
</wx:Grid>
