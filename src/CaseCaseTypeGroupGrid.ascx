<%@ Control Language="C#" %>
<wx:Grid runat="server" ID="grCaseTypeGroupLink" Bind="CaseTypeGroupLinkCollection" KeyColumn="gcCaseTypeKey" Editable="true" DeleteEvent="OnDeleteCaseTypeGroupLink">
    <wx:GridColumn runat="server" ID="gcCaseType" Caption="Case Type" Bind="CaseTypeGroupLink.CaseType.CaseType" />
    <wx:GridColumn runat="server" ID="gcCaseTypeDesc" Caption="Description" Bind="CaseTypeGroupLink.CaseType.Description" ReadOnly="true" />
    <wx:GridColumn runat="server" ID="gcCaseTypeKey" Bind="CaseTypeGroupLink.CaseType.CaseTypeKey" HideAlways="true" ReadOnly="true" />
</wx:Grid>
