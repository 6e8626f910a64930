<%@ Page Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseHearingDetailAccessGroup" %>
<html>
<head runat="server"><title>Access Group Name</title></head>
<body>
<form runat="server">
<wx:Label runat="server" ID="lblExplain" Text="Name the access group that guards this detail type." /><br />
Access group name: <wx:EditBox runat="server" ID="ebAccessGroupName" Bind="HearingDetailType.AccessItem.AccessName" Required="true" MaxSize="50" />
<wx:NavigationBar runat="server" ID="nbDetail">
    <wx:Button runat="server" ID="btnSave" Text="Save" Event="OnSaveDetailAccessGroup" PredefinedType="Save" />
    <wx:Button runat="server" ID="btnCancel" Text="Cancel" Event="OnRecordResultCancel" />
</wx:NavigationBar>
</form>
</body>
</html>
