namespace Welririx.CDR.CodeEnforcement.Tests
{
    using System.Linq;
    using Xunit;

    /// <summary>Fee groups under the workflow manager's fee schedules, in a host of their own: any fee type
    /// keeps a fee group from being opened or deleted.</summary>
    public class FeeGroupWebTests : IClassFixture<HostFixture>
    {
        private const string Tree = "trProcessManagerTree";
        private readonly WebSession m_web;

        public FeeGroupWebTests(HostFixture host)
        {
            m_web = new WebSession(host.Root);
        }

        [Fact]
        public void AddListAndDeleteFeeGroups()
        {
            WebPage tree = OpenManager();
            WebPage dialog = m_web.PostBack(tree, Menu(tree, "Fee Schedules", "Create a Fee Group"));
            Assert.Contains("/CaseFeeGroup.aspx", dialog.Url.AbsolutePath);
            tree = m_web.Post(dialog, ("ebFeeGroup", "PERMITS"), ("btnSave", "Save"));
            Assert.Contains("PERMITS", Nodes(tree));

            // A new manager lists the stored groups when the fee schedules are expanded.
            tree = OpenManager();
            tree = m_web.PostBack(tree, Tree, "expand|treeNodeFeeSchedules");
            Assert.Equal(new[] { "Case Types", "Fee Schedules", "PERMITS" }, Nodes(tree));

            dialog = m_web.Post(m_web.PostBack(tree, Menu(tree, "Fee Schedules", "Create a Fee Group")), ("ebFeeGroup", "PERMITS"), ("btnSave", "Save"));
            Assert.Contains("Fee Group PERMITS already exists.", dialog.Text);

            tree = m_web.PostBack(OpenManager(), Tree, "expand|treeNodeFeeSchedules");
            tree = m_web.PostBack(tree, Menu(tree, "PERMITS", "Delete Fee Group"));
            Assert.DoesNotContain("PERMITS", Nodes(tree));
            tree = m_web.PostBack(OpenManager(), Tree, "expand|treeNodeFeeSchedules");
            Assert.DoesNotContain("PERMITS", Nodes(tree));
        }

        private WebPage OpenManager()
        {
            WebPage start = m_web.Get("/");
            return m_web.Get(start.Href("CaseWorkflowManagerApplet"));
        }

        private static string[] Nodes(WebPage page)
        {
            return page.PostBackLinks.Where(l => l.Target == Tree && l.Argument.StartsWith("select|")).Select(l => l.Text).ToArray();
        }

        /// <summary>The menu command with the text on the node with the text.</summary>
        private static PostBackLink Menu(WebPage page, string node, string command)
        {
            string nodeId = page.PostBackLinks.Single(l => l.Target == Tree && l.Argument.StartsWith("select|") && l.Text == node).Argument.Substring(7);
            return page.PostBackLinks.Single(l => l.Target == Tree && l.Text == command && l.Argument.StartsWith("menu|" + nodeId + "|"));
        }
    }
}
