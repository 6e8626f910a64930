<%@ Control Language="C#" %>
<wx:Grid runat="server" ID="gStatusCodes" Bind="CaseType.StatusCodes" KeyColumn="gcCode" Editable="true" AddEvent="OnAddStatusCode" DeleteEvent="OnDeleteStatusCode">
    <wx:GridColumn runat="server" ID="gcCode" Caption="Status Code" Bind="StatusCode.Code" PopupEvent="OnStatusCodePopup" />
    <wx:GridColumn runat="server" ID="gcDescription" Caption="Description" Bind="StatusCode.Description" ReadOnly="true" />
</wx:Grid>
