<%@ Control Language="C#" %>
<wx:Grid runat="server" ID="grCaseTypeCVGrps" Bind="CaseTypeCodeViolationGroupCollection" Editable="true" AddEvent="CaseCVGrpAdd" UpdateEvent="CaseCVGrpUpdate">
    <wx:GridColumn runat="server" ID="gcCVGrp" Caption="Code Violation Group" Bind="CaseTypeCodeViolationGroup.CodeViolationGroup.Code" />
    <wx:GridColumn runat="server" ID="gcEffDate" Caption="Effective Date" Bind="CaseTypeCodeViolationGroup.EffectiveDate" Format="Date" />
    <wx:GridColumn runat="server" ID="gcExpDate" Caption="Expire Date" Bind="CaseTypeCodeViolationGroup.ExpireDate" Format="Date" />
    <wx:GridColumn runat="server" ID="gcKey" Bind="CaseTypeCodeViolationGroup.CaseTypeCodeViolationGroupKey" HideAlways="true" />
</wx:Grid>
