<%@ Page Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseFilterCodeTypeManagerTree" %>
<html>
<head runat="server"><title>Filter Groups</title></head>
<body>
<form runat="server">
<wx:Tree runat="server" ID="trFilterGroupTree" ExpandEvent="MakeTree" SelectEvent="LoadGrid" />
<wx:UserControlContainer runat="server" ID="uccFilterCodeType" />
<wx:Button runat="server" ID="btnClose" Text="Close" Event="OnFilterSetupClosed" />
</form>
</body>
</html>
