<%@ Control Language="C#" %>
<wx:Grid runat="server" ID="grCaseGroupGroupLink" Bind="CaseGroupGroupLinkCollection" KeyColumn="gcCaseGroup" Editable="true" DeleteEvent="OnDeleteCaseGroupGroupLink">
    <wx:GridColumn runat="server" ID="gcCaseGroup" Caption="Case Group" Bind="CaseGroupGroupLink.CaseGroup.Code" />
    <wx:GridColumn runat="server" ID="gcCaseGroupDesc" Caption="Description" Bind="CaseGroupGroupLink.CaseGroup.Description" ReadOnly="true" />
</wx:Grid>
