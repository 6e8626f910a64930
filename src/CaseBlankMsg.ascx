<%@ Control Language="C#" %>
<p>This group offers all codes.</p>
