<%@ Control Language="C#" %>
<wx:Grid runat="server" ID="gConstraintsGrid" Editable="true" UpdateOnly="true" UpdateEvent="OnUpdateConstraint">
    <wx:GridColumn runat="server" ID="gcConstraint" Caption="Constraint" ReadOnly="true" />
    <wx:GridColumn runat="server" ID="gcSetting" Caption="Setting" />
    <wx:GridColumn runat="server" ID="gcConstraintKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcApplTypeKey" HideAlways="true" />
    <wx:GridColumn runat="server" ID="gcMilestoneKey" HideAlways="true" />
</wx:Grid>
