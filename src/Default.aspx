<%@ Page Language="C#" %>
<script runat="server">
    // The top-level applets of the module; a link opens one and shows its first view.
    static readonly string[] Applets =
    {
        "Welririx.CDR.CodeEnforcement.CaseWorkflowManagerApplet",
        "Welririx.CDR.CodeEnforcement.CaseFilterCodeTypeManagerApplet",
        "Welririx.CDR.CodeEnforcement.CaseInspectionResultCodeSetupApplet"
    };

    // Examples of what other modules do with this module's applets.
    static readonly string[] Examples = { "Welririx.CDR.CodeEnforcement.PickerExampleApplet" };

    protected void Page_Load(object sender, EventArgs e)
    {
        string moniker = Request.QueryString["applet"];
        if (Array.IndexOf(Applets, moniker) < 0 && Array.IndexOf(Examples, moniker) < 0)
            return;
        string url = Welririx.UI.Web.VisualApplet.Open(moniker);
        if (url != null)
            Response.Redirect(url);
        lblError.Text = moniker + " has no view to show.";
    }
</script>
<html>
<head runat="server"><title>Code Enforcement</title></head>
<body>
<h1>Code Enforcement</h1>
<ul>
<% foreach (string moniker in Applets) { %>
    <li><a href="?applet=<%= moniker %>"><%= moniker.Substring(moniker.LastIndexOf('.') + 1) %></a></li>
<% } %>
</ul>
<h2>Examples</h2>
<ul>
<% foreach (string moniker in Examples) { %>
    <li><a href="?applet=<%= moniker %>"><%= moniker.Substring(moniker.LastIndexOf('.') + 1) %></a></li>
<% } %>
</ul>
<asp:Label runat="server" ID="lblError" EnableViewState="false" />
</body>
</html>
