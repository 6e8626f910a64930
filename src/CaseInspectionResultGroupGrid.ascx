<%@ Control Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseInspectionResultGroupGrid" %>
<wx:Grid runat="server" ID="grInspectionResultGroupLink" Bind="InspectionResultGroupLinkCollection" KeyColumn="gcInspectionResult" Editable="true" DeleteEvent="OnDeleteInspectionResultGroupLink">
    <wx:GridColumn runat="server" ID="gcInspectionResult" Caption="Result" Bind="InspectionResultGroupLink.InspectionResult.Code" PopupEvent="OnInspectionResPopup" />
    <wx:GridColumn runat="server" ID="gcInspectionResultDesc" Caption="Description" Bind="InspectionResultGroupLink.InspectionResult.Description" ReadOnly="true" />
</wx:Grid>
