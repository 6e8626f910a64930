namespace Welririx.CDR.CodeEnforcement.Tests
{
    using System.Collections.Generic;
    using System.Linq;
    using Xunit;

    /// <summary>The case type categories of the workflow manager, played in the running program as a user does it.</summary>
    public class CaseTypeCategoryWebTests : IClassFixture<HostFixture>
    {
        private const string Tree = "trProcessManagerTree";
        private readonly WebSession m_web;

        public CaseTypeCategoryWebTests(HostFixture host)
        {
            m_web = new WebSession(host.Root);
        }

        [Fact]
        public void AddRenameAndDeleteCategories()
        {
            WebPage tree = OpenManager();
            Assert.Equal(new[] { "Case Types", "Fee Schedules" }, Nodes(tree));
            Assert.Equal(new[] { "Create Case Type", "Create Category" }, Menu(tree, "Case Types").Select(l => l.Text));

            WebPage dialog = Choose(tree, "Case Types", "Create Category");
            Assert.Contains("/CaseTypeCat.aspx", dialog.Url.AbsolutePath);
            tree = m_web.Post(dialog, ("ebCatName", "Housing"), ("btnSave", "Save"));
            Assert.Contains("Housing", Nodes(tree));

            // A new manager shows the category when its root is expanded.
            tree = OpenManager();
            tree = m_web.PostBack(tree, Tree, "expand|treeNodeCaseTypes");
            Assert.Equal(new[] { "Case Types", "Housing", "Fee Schedules" }, Nodes(tree));

            dialog = Choose(tree, "Housing", "Rename Category");
            Assert.Equal("Housing", dialog.Fields()["ebCatName"]);
            tree = m_web.Post(dialog, ("ebCatName", "Housing Codes"), ("btnSave", "Save"));
            Assert.Equal(new[] { "Case Types", "Housing Codes", "Fee Schedules" }, Nodes(tree));

            tree = m_web.Post(Choose(tree, "Housing Codes", "Create Category"), ("ebCatName", "Rental"), ("btnSave", "Save"));
            Assert.Equal(new[] { "Case Types", "Housing Codes", "Rental", "Fee Schedules" }, Nodes(tree));

            // A name that exists is refused in the dialog; nothing is saved.
            dialog = m_web.Post(Choose(tree, "Case Types", "Create Category"), ("ebCatName", "Rental"), ("btnSave", "Save"));
            Assert.Contains("/CaseTypeCat.aspx", dialog.Url.AbsolutePath);
            Assert.Contains("Category Rental already exists.", dialog.Text);
            tree = m_web.Post(dialog, ("btnCancel", "Cancel"));
            Assert.Equal(new[] { "Case Types", "Housing Codes", "Rental", "Fee Schedules" }, Nodes(tree));

            tree = Choose(tree, "Housing Codes", "Delete Category");
            Assert.Contains("Remove child nodes before deleting this category.", tree.Text);
            Assert.Equal(new[] { "Case Types", "Housing Codes", "Rental", "Fee Schedules" }, Nodes(tree));

            tree = Choose(tree, "Rental", "Delete Category");
            Assert.Contains("Do you want to delete this category?", tree.Text);
            tree = m_web.PostBack(tree, tree.PostBackLinks.Single(l => l.Text == "Yes"));
            Assert.Equal(new[] { "Case Types", "Housing Codes", "Fee Schedules" }, Nodes(tree));

            tree = Choose(tree, "Housing Codes", "Delete Category");
            tree = m_web.PostBack(tree, tree.PostBackLinks.Single(l => l.Text == "Yes"));
            Assert.Equal(new[] { "Case Types", "Fee Schedules" }, Nodes(tree));
        }

        /// <summary>The start page, then the link to the workflow manager.</summary>
        private WebPage OpenManager()
        {
            WebPage start = m_web.Get("/");
            WebPage tree = m_web.Get(start.Href("CaseWorkflowManagerApplet"));
            Assert.Contains("/CaseWorkflowProcessManagerTree.aspx", tree.Url.AbsolutePath);
            return tree;
        }

        /// <summary>The texts of the tree's nodes, in order.</summary>
        private static IEnumerable<string> Nodes(WebPage page)
        {
            return page.PostBackLinks.Where(l => l.Target == Tree && l.Argument.StartsWith("select|")).Select(l => l.Text).ToList();
        }

        /// <summary>The menu commands of the node with the text.</summary>
        private static IEnumerable<PostBackLink> Menu(WebPage page, string node)
        {
            string nodeId = page.PostBackLinks.Single(l => l.Target == Tree && l.Argument.StartsWith("select|") && l.Text == node).Argument.Substring(7);
            return page.PostBackLinks.Where(l => l.Target == Tree && l.Argument.StartsWith("menu|" + nodeId + "|")).ToList();
        }

        private WebPage Choose(WebPage page, string node, string command)
        {
            return m_web.PostBack(page, Menu(page, node).Single(l => l.Text == command));
        }
    }
}
