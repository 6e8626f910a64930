<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html>
<head runat="server"><title>Milestones</title></head>
<body>
<form runat="server">
<wx:Grid runat="server" ID="gdProcessStates" Bind="CaseProcessStates" KeyColumn="gcCode" OnDoubleClickRuleId="OnSelect">
    <wx:GridColumn runat="server" ID="gcCode" Bind="CaseProcessState.Code" Caption="Milestone" />
    <wx:GridColumn runat="server" ID="gcStatus" Bind="CaseProcessState.CaseInfoStatus.Code" Caption="Status" />
</wx:Grid>
<wx:Button runat="server" ID="btnSelect" Text="Select" Event="OnSelect" />
<wx:Button runat="server" ID="btnCancel" Text="Cancel" Event="CloseView" />
</form>
</body>
</html>
