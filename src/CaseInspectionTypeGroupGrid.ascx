<%@ Control Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseInspectionTypeGroupGrid" %>
<wx:Grid runat="server" ID="grInspectionTypeGroupLink" Bind="InspectionTypeGroupLinkCollection" KeyColumn="gcInspectionTypeKey" AddEvent="OnInspectionTypePopup" DeleteEvent="OnDeleteInspectionTypeGroupLink">
    <wx:GridColumn runat="server" ID="gcInspectionType" Caption="Inspection Type" Bind="InspectionTypeGroupLink.InspectionType.Code" />
    <wx:GridColumn runat="server" ID="gcInspectionTypeDesc" Caption="Description" Bind="InspectionTypeGroupLink.InspectionType.Description" />
    <wx:GridColumn runat="server" ID="gcInspectionTypeKey" Bind="InspectionTypeGroupLink.InspectionType.CaseInspTypeKey" HideAlways="true" />
</wx:Grid>
