<%@ Control Language="C#" %>
Formula: <wx:EditBox runat="server" ID="ebCaseCheckFormula" Bind="ProcessStateStatusCheck.CheckFormula.HandlerDisplayName" Event="OnFormulaTextChange" PopupEvent="OnNextStateFormulaPopup" />
