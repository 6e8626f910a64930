/*
 * Checks creating, renaming, refusing duplicates of and deleting fee groups under the workflow
 * manager's Fee Schedules node, posting the dialogs and reading the tree's node texts. After a
 * change a fresh manager is opened, so the tree lists what was stored. The whole tree is compared
 * exactly, so the test relies on no other fee group existing in its host.
 */
namespace Welririx.CDR.CodeEnforcement.Tests
{
    using Xunit;

    /// <summary>Fee groups under the workflow manager's fee schedules, in a host of their own: any fee type
    /// keeps a fee group from being opened or deleted.</summary>
    public class FeeGroupWebTests : IClassFixture<HostFixture>
    {
        /// <summary>
        /// The workflow manager's tree control, which every command and check of this test targets.
        /// </summary>
        private const string Tree = "trProcessManagerTree";
        private readonly WebSession m_web;

        public FeeGroupWebTests(HostFixture host)
        {
            // The session is built over the root of the fixture's running host.
            m_web = new WebSession(host.Root);
        }

        [Fact]
        public void AddListAndDeleteFeeGroups()
        {
            WebPage tree = m_web.OpenApplet("CaseWorkflowManagerApplet");
            WebPage dialog = m_web.PostBack(tree, tree.TreeCommand(Tree, "Fee Schedules", "Create a Fee Group"));
            Assert.Contains("/CaseFeeGroup.aspx", dialog.Url.AbsolutePath);
            // Saving returns to the tree, where a group's node text is "code - description".
            tree = m_web.Post(dialog, ("ebFeeGroup", "PERMITS"), ("ebDescription", "Permit fees"), ("btnSave", "Save"));
            Assert.Contains("PERMITS - Permit fees", tree.TreeNodes(Tree));
            // Rename posts only a new description; the code PERMITS stays in the node text.
            tree = m_web.Post(m_web.PostBack(tree, tree.TreeCommand(Tree, "PERMITS - Permit fees", "Rename Fee Group")), ("ebDescription", "Building permit fees"), ("btnSave", "Save"));
            Assert.Contains("PERMITS - Building permit fees", tree.TreeNodes(Tree));

            // A new manager lists the stored groups when the fee schedules are expanded.
            tree = m_web.OpenApplet("CaseWorkflowManagerApplet");
            // The stored groups are listed only once the fee schedules node is expanded.
            tree = m_web.ExpandNode(tree, Tree, "treeNodeFeeSchedules");
            // An exact list: the two top nodes, then the single group.
            Assert.Equal(new[] { "Case Types", "Fee Schedules", "PERMITS - Building permit fees" }, tree.TreeNodes(Tree));

            // Creating PERMITS again leaves the dialog open, showing the error.
            dialog = m_web.Post(m_web.PostBack(tree, tree.TreeCommand(Tree, "Fee Schedules", "Create a Fee Group")), ("ebFeeGroup", "PERMITS"), ("btnSave", "Save"));
            Assert.Contains("Fee Group PERMITS already exists.", dialog.Text);

            tree = m_web.ExpandNode(m_web.OpenApplet("CaseWorkflowManagerApplet"), Tree, "treeNodeFeeSchedules");
            // The delete runs straight from the tree menu and returns the tree without the group.
            tree = m_web.PostBack(tree, tree.TreeCommand(Tree, "PERMITS - Building permit fees", "Delete Fee Group"));
            Assert.Equal(new[] { "Case Types", "Fee Schedules" }, tree.TreeNodes(Tree));
            tree = m_web.ExpandNode(m_web.OpenApplet("CaseWorkflowManagerApplet"), Tree, "treeNodeFeeSchedules");
            // A fresh manager confirms that the deletion was stored.
            Assert.Equal(new[] { "Case Types", "Fee Schedules" }, tree.TreeNodes(Tree));
        }
    }
}
