<%@ Page Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CategoryLookup" %>
<html>
<head runat="server"><title>Category</title></head>
<body>
<form runat="server" id="RequestTypeSearch">
<wx:GroupBox runat="server" ID="gbCategory" GroupingText="Categories">
    <wx:Tree runat="server" ID="trCategoryTree" ExpandEvent="LoadChildNodes">
        <wx:TreeNodeWeb runat="server" NodeId="Root" Text="Case Types" />
    </wx:Tree>
</wx:GroupBox>
<wx:NavigationBar runat="server" ID="nbNavigationBar">
    <wx:Button runat="server" ID="btnSelect" Text="Select" Event="OnSelect" />
    <wx:Button runat="server" ID="btnCancel" Text="Cancel" Event="OnCloseChildWin" />
</wx:NavigationBar>
</form>
</body>
</html>
