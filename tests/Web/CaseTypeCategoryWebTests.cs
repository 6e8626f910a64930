/*
 * Plays one flow in the workflow manager: categories are created, renamed, refused as duplicates
 * and deleted through the tree menus and the category dialog, with the tree's node texts checked
 * after each post. The steps build on each other, so their order matters. Rental is created from
 * Housing Codes' menu, which is why deleting Housing Codes is refused until Rental is gone.
 */
namespace Welririx.CDR.CodeEnforcement.Tests
{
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
            // A fresh manager shows only the two roots, and the Case Types menu has exactly these
            // two commands.
            Assert.Equal(new[] { "Case Types", "Fee Schedules" }, tree.TreeNodes(Tree));
            Assert.Equal(new[] { "Create Case Type", "Create Category" }, tree.TreeMenu(Tree, tree.TreeNodeId(Tree, "Case Types")).Select(l => l.Text));

            WebPage dialog = Choose(tree, "Case Types", "Create Category");
            Assert.Contains("/CaseTypeCat.aspx", dialog.Url.AbsolutePath);
            tree = m_web.Post(dialog, ("ebCatName", "Housing"), ("btnSave", "Save"));
            Assert.Contains("Housing", tree.TreeNodes(Tree));

            // A new manager shows the category when its root is expanded.
            tree = OpenManager();
            // "treeNodeCaseTypes" is the id of the Case Types root.
            tree = m_web.ExpandNode(tree, Tree, "treeNodeCaseTypes");
            Assert.Equal(new[] { "Case Types", "Housing", "Fee Schedules" }, tree.TreeNodes(Tree));

            dialog = Choose(tree, "Housing", "Rename Category");
            // The rename dialog opens with the current name filled in.
            Assert.Equal("Housing", dialog.Fields()["ebCatName"]);
            tree = m_web.Post(dialog, ("ebCatName", "Housing Codes"), ("btnSave", "Save"));
            Assert.Equal(new[] { "Case Types", "Housing Codes", "Fee Schedules" }, tree.TreeNodes(Tree));
            // Saving the rename dialog with the category's own name is no duplicate.
            tree = m_web.Post(Choose(tree, "Housing Codes", "Rename Category"), ("btnSave", "Save"));
            // No error, and the post left the dialog for the tree.
            Assert.DoesNotContain("already exists", tree.Text);
            Assert.DoesNotContain("/CaseTypeCat.aspx", tree.Url.AbsolutePath);

            // Chosen on Housing Codes, so Rental is created under it.
            tree = m_web.Post(Choose(tree, "Housing Codes", "Create Category"), ("ebCatName", "Rental"), ("btnSave", "Save"));
            Assert.Equal(new[] { "Case Types", "Housing Codes", "Rental", "Fee Schedules" }, tree.TreeNodes(Tree));

            // A name that exists is refused in the dialog; nothing is saved.
            dialog = m_web.Post(Choose(tree, "Case Types", "Create Category"), ("ebCatName", "Rental"), ("btnSave", "Save"));
            Assert.Contains("/CaseTypeCat.aspx", dialog.Url.AbsolutePath);
            Assert.Contains("Category Rental already exists.", dialog.Text);
            // Cancel returns to the tree with nothing added.
            tree = m_web.Post(dialog, ("btnCancel", "Cancel"));
            Assert.Equal(new[] { "Case Types", "Housing Codes", "Rental", "Fee Schedules" }, tree.TreeNodes(Tree));

            tree = Choose(tree, "Housing Codes", "Delete Category");
            // With a child present, a message is shown instead of a confirmation, and the tree is
            // unchanged.
            Assert.Contains("Remove child nodes before deleting this category.", tree.Text);
            Assert.Equal(new[] { "Case Types", "Housing Codes", "Rental", "Fee Schedules" }, tree.TreeNodes(Tree));

            tree = Choose(tree, "Rental", "Delete Category");
            Assert.Contains("Do you want to delete this category?", tree.Text);
            // The delete is confirmed by posting the page's "Yes" link.
            tree = m_web.PostBack(tree, tree.PostBackLinks.Single(l => l.Text == "Yes"));
            Assert.Equal(new[] { "Case Types", "Housing Codes", "Fee Schedules" }, tree.TreeNodes(Tree));

            tree = Choose(tree, "Housing Codes", "Delete Category");
            tree = m_web.PostBack(tree, tree.PostBackLinks.Single(l => l.Text == "Yes"));
            Assert.Equal(new[] { "Case Types", "Fee Schedules" }, tree.TreeNodes(Tree));
        }

        /// <summary>The start page, then the link to the workflow manager.</summary>
        private WebPage OpenManager()
        {
            WebPage tree = m_web.OpenApplet("CaseWorkflowManagerApplet");
            Assert.Contains("/CaseWorkflowProcessManagerTree.aspx", tree.Url.AbsolutePath);
            return tree;
        }

        private WebPage Choose(WebPage page, string node, string command)
        {
            // TreeCommand finds the command's link in the node's menu by its text.
            return m_web.PostBack(page, page.TreeCommand(Tree, node, command));
        }
    }
}
