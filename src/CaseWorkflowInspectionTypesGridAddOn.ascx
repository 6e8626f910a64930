<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<wx:Grid runat="server" ID="gridInspectionTypes" Bind="InspectionType" KeyColumn="gcKey" Editable="true"
    AddEvent="OnCreateInspectionType" UpdateEvent="OnEditInspectionType" DeleteEvent="OnDeleteInspectionType">
    <wx:GridColumn runat="server" ID="gcKey" Bind="CaseInspTypeKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcType" Bind="Code" Caption="Inspection Type" />
    <wx:GridColumn runat="server" ID="gcDescription" Bind="Description" Caption="Description" />
    <wx:GridColumn runat="server" ID="gcProcessState" Bind="AddOnProcessState.Code" Caption="Add-on Milestone" />
    <wx:GridColumn runat="server" ID="gcProcessStateKey" Bind="AddOnProcessState.ProcessStateKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcCondition" Bind="AddOnConditionFormula.HandlerDisplayName" Caption="Add-on Condition" PopupEvent="OnInspectionConditionRule" />
    <wx:GridColumn runat="server" ID="gcConditionKey" Bind="AddOnConditionFormula.HandlerKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcScheduleCondition" Bind="ScheduleConditionFormula.HandlerDisplayName" Caption="Schedule Condition" PopupEvent="OnScheduleConditionFormulaPopup" />
    <wx:GridColumn runat="server" ID="gcScheduleConditionKey" Bind="ScheduleConditionFormula.HandlerKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcAssignGroupFormula" Bind="AssignmentGroupFormula.HandlerDisplayName" Caption="Assignment Group" PopupEvent="OnAssignmentGroupFormulaPopup" />
    <wx:GridColumn runat="server" ID="gcAssignGroupFormulaKey" Bind="AssignmentGroupFormula.HandlerKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcMaxInspFormula" Bind="MaximumInspectionFormula.HandlerDisplayName" Caption="Maximum Inspections" PopupEvent="OnMaxInspConditionPopup" />
    <wx:GridColumn runat="server" ID="gcMaxInspFormulaKey" Bind="MaximumInspectionFormula.HandlerKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcMaxInspFee" Bind="MaximumInspectionFee.FeeDescription" Caption="Maximum Inspections Fee" PopupEvent="OnMaxInspFeePopup" />
    <wx:GridColumn runat="server" ID="gcFeeCode" Bind="MaximumInspectionFee.FeeCode" Caption="Fee Code" />
    <wx:GridColumn runat="server" ID="gcFeeTypeKey" Bind="MaximumInspectionFee.FeeTypeKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcFollowUpInspectionFee" Bind="FollowUpInspectionFee.FeeDescription" Caption="Follow-up Inspection Fee" PopupEvent="OnFollowUpInspectionFeePopup" />
    <wx:GridColumn runat="server" ID="gcFollowUpInspectionFeeCode" Bind="FollowUpInspectionFee.FeeCode" Caption="Fee Code" />
    <wx:GridColumn runat="server" ID="gcFollowUpInspectionFeeKey" Bind="FollowUpInspectionFee.FeeTypeKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcFollowUpInspectionFeeFormula" Bind="FollowUpInspectionFeeFormula.HandlerDisplayName" Caption="Follow-up Fee Condition" PopupEvent="OnFollowUpFeeFormulaPopup" />
    <wx:GridColumn runat="server" ID="gcFollowUpInspectionFeeFormulaKey" Bind="FollowUpInspectionFeeFormula.HandlerKey" HideAlways="true" />
</wx:Grid>
