<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<html>
<head runat="server"><title>Case Workflow Manager</title></head>
<body>
<form runat="server">
<wx:Tree runat="server" ID="trProcessManagerTree" ExpandEvent="LoadChildNodes" SelectEvent="DisplayNodeGrid">
    <wx:TreeNodeWeb runat="server" NodeId="treeNodeCaseTypes" Text="Case Types">
        <wx:MenuCommand runat="server" Text="Create Case Type" Rule="OnCreateCaseType" ViewAccessId="1455" />
        <wx:MenuCommand runat="server" Text="Create Category" Rule="OnAddCategory" ViewAccessId="1459" />
    </wx:TreeNodeWeb>
    <wx:TreeNodeWeb runat="server" NodeId="treeNodeFeeSchedules" Text="Fee Schedules">
        <wx:MenuCommand runat="server" Text="Create a Fee Group" Rule="OnAddFeeGroup" ViewAccessId="1471" />
    </wx:TreeNodeWeb>
</wx:Tree>
<wx:UserControlContainer runat="server" ID="uccTypes" />
</form>
</body>
</html>
