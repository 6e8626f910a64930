<%@ Control Language="C#" Inherits="Welririx.CDR.CodeEnforcement.CaseWorkflowTypesGrid" %>
