<%@ Control Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseFeeAtCostInspectionGrid" %>
<wx:Grid runat="server" ID="gridFeeTypeInspection" Bind="FeeType.InspectionTypes" AddEvent="OnFeeInspectionTypePopup">
    <wx:GridColumn runat="server" ID="gcInspectionType" Caption="Inspection Type" Bind="FeeInspectionTypeLink.InspectionType.Code" />
    <wx:GridColumn runat="server" ID="gcInspectionDescription" Caption="Description" Bind="FeeInspectionTypeLink.InspectionType.Description" />
</wx:Grid>
