<%@ Control Language="C#" %>
Choose a check type.
