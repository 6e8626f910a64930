<%@ Control Language="C#" %>
<wx:Grid runat="server" ID="gCheckTypeInspection" Bind="ProcessStateStatusCheck.ProcessStateInspStatusChecks" Editable="true" DeleteEvent="OnCheckTypeGridDelete">
    <wx:GridColumn runat="server" ID="gcInspectionTypeKey" Bind="ProcessStateInspectionStatusCheck.InspectionType.CaseInspTypeKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcInspectionType" Bind="ProcessStateInspectionStatusCheck.InspectionType.Code" Caption="Inspection type" PopupEvent="OnCaseProcessStateCheckTypesPopup" />
    <wx:GridColumn runat="server" ID="gcInspectionResult" Bind="ProcessStateInspectionStatusCheck.InspectionResult.Code" Caption="Inspection result" />
    <wx:GridColumn runat="server" ID="gcKey" Bind="ProcessStateInspectionStatusCheck.ProcessStateInspectionStatusCheckKey" HideAlways="true" />
</wx:Grid>
