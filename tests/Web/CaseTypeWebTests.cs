/*
 * Plays the workflow manager's case type commands in the running program: create, open and update,
 * clone into a category, move to a category, delete, and link or unlink status codes. Each test
 * opens the manager with the Case Types root expanded and makes its own case types through the
 * Create dialog. It finds nodes and menu commands by their shown text, "CODE - Description". The
 * status code grid is read from fields named StatusGrid$c$rowId$0, whose value is the code, so
 * Codes maps each code to its row id.
 */
namespace Welririx.CDR.CodeEnforcement.Tests
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>The case types of the workflow manager, played in the running program as a user does it.</summary>
    public class CaseTypeWebTests : IClassFixture<HostFixture>
    {
        private const string Tree = "trProcessManagerTree";
        private const string StatusGrid = "uccTypesView$gStatusCodes";
        private readonly WebSession m_web;

        public CaseTypeWebTests(HostFixture host)
        {
            m_web = new WebSession(host.Root);
        }

        [Fact]
        public void CreateCaseType()
        {
            WebPage dialog = Choose(OpenManager(), "Case Types", "Create Case Type");
            Assert.Contains("/CaseTypeData.aspx", dialog.Url.AbsolutePath);
            WebPage tree = m_web.Post(dialog, ("ebCaseType", "NUIS"), ("ebDescription", "Nuisance"), ("btnSave", "Save"));
            Assert.Contains("NUIS - Nuisance", tree.TreeNodes(Tree));
            // A case type's menu has exactly these four commands, and the clone command names the
            // code.
            Assert.Equal(new[] { "Open Case Type", "Create Case Type based on NUIS", "Change Case Type Category", "Delete Case Type" },
                tree.TreeMenu(Tree, tree.TreeNodeId(Tree, "NUIS - Nuisance")).Select(l => l.Text));

            tree = Expand(tree, "NUIS - Nuisance");
            // SkipWhile and Take cut out the twelve nodes that start at the case type, which must
            // appear in this order after expanding.
            Assert.Equal(new[] { "NUIS - Nuisance", "Activities and Fees", "Inspections", "Reviews", "Conditions", "Fees", "Constraints",
                "Code Violation Groups", "Status Codes", "Details", "Hearings", "Milestones" }, tree.TreeNodes(Tree).SkipWhile(n => n != "NUIS - Nuisance").Take(12));

            // A name that exists is refused in the dialog.
            dialog = m_web.Post(Choose(tree, "Case Types", "Create Case Type"), ("ebCaseType", "NUIS"), ("btnSave", "Save"));
            // The refused post stays on the dialog page.
            Assert.Contains("/CaseTypeData.aspx", dialog.Url.AbsolutePath);
            Assert.Contains("Case type NUIS already exists.", dialog.Text);

            // Under a category.
            tree = m_web.Post(Choose(m_web.Post(dialog, ("btnCancel", "Cancel")), "Case Types", "Create Category"), ("ebCatName", "Rental"), ("btnSave", "Save"));
            // Create chosen on the Rental node puts RENT under it, directly after Rental.
            tree = Create(tree, "Rental", "RENT", "Rental Housing");
            Assert.Equal(new[] { "Rental", "RENT - Rental Housing" }, tree.TreeNodes(Tree).SkipWhile(n => n != "Rental").Take(2));
        }

        [Fact]
        public void OpenAndUpdateCaseType()
        {
            WebPage tree = Create(OpenManager(), "Case Types", "WEED", "Weeds");
            // A second case type gives the rename below a code to clash with.
            tree = Create(tree, "Case Types", "JUNK", "Junk");
            WebPage dialog = Choose(tree, "WEED - Weeds", "Open Case Type");
            Assert.Equal("WEED", dialog.Fields()["ebCaseType"]);
            // Only the description is posted, so the code is kept.
            tree = m_web.Post(dialog, ("ebDescription", "Overgrown Weeds"), ("btnSave", "Save"));
            Assert.Contains("WEED - Overgrown Weeds", tree.TreeNodes(Tree));

            dialog = m_web.Post(Choose(tree, "WEED - Overgrown Weeds", "Open Case Type"), ("ebCaseType", "JUNK"), ("btnSave", "Save"));
            // Changing WEED's code to JUNK's is refused.
            Assert.Contains("Case Type JUNK already exists.", dialog.Text);
        }

        [Fact]
        public void CloneCaseTypeIntoCategory()
        {
            WebPage tree = m_web.Post(Choose(OpenManager(), "Case Types", "Create Category"), ("ebCatName", "Clones"), ("btnSave", "Save"));
            tree = Create(tree, "Case Types", "SIGN", "Signs");
            WebPage dialog = Choose(tree, "SIGN - Signs", "Create Case Type based on SIGN");
            // The clone dialog starts with an empty code box.
            Assert.Equal("", dialog.Fields()["ebCaseType"]);
            // The code and description are posted first, then the picker is opened from the
            // resulting page.
            dialog = PickCategory(m_web.Post(dialog, ("ebCaseType", "SIGN2"), ("ebDescription", "Banners")), "ebCategory", "Clones");
            Assert.Equal("Clones", dialog.Fields()["ebCategory"]);
            tree = m_web.Post(dialog, ("btnSave", "Save"));
            tree = Expand(tree, "Clones");
            Assert.Equal(new[] { "Clones", "SIGN2 - Banners" }, tree.TreeNodes(Tree).SkipWhile(n => n != "Clones").Take(2));
            // The original case type is kept beside its clone.
            Assert.Contains("SIGN - Signs", tree.TreeNodes(Tree));
            // The clone lists the same three status codes.
            Assert.Equal(new[] { "OPEN", "NOTICE", "CLOSED" }, Codes(ShowStatusCodes(tree, "SIGN2 - Banners")).Keys);
        }

        [Fact]
        public void ChangeCaseTypeCategory()
        {
            WebPage tree = m_web.Post(Choose(OpenManager(), "Case Types", "Create Category"), ("ebCatName", "Moved"), ("btnSave", "Save"));
            tree = Create(tree, "Case Types", "PARK", "Parking");
            WebPage dialog = Choose(tree, "PARK - Parking", "Change Case Type Category");
            Assert.Contains("/CodeEnforcementChangeCaseTypeCategory.aspx", dialog.Url.AbsolutePath);
            dialog = PickCategory(dialog, "ebCatName", "Moved");
            Assert.Equal("Moved", dialog.Fields()["ebCatName"]);
            // After the save, Moved is expanded so that its child nodes appear.
            tree = Expand(m_web.Post(dialog, ("btnSave", "Save")), "Moved");
            Assert.Equal(new[] { "Moved", "PARK - Parking" }, tree.TreeNodes(Tree).SkipWhile(n => n != "Moved").Take(2));
        }

        [Fact]
        public void DeleteCaseType()
        {
            WebPage tree = Create(OpenManager(), "Case Types", "TRSH", "Trash");
            tree = Choose(tree, "TRSH - Trash", "Delete Case Type");
            Assert.Contains("Do you want to delete this case type?", tree.Text);
            // The delete is confirmed by posting the page's "Yes" link.
            tree = m_web.PostBack(tree, tree.PostBackLinks.Single(l => l.Text == "Yes"));
            Assert.DoesNotContain("TRSH - Trash", tree.TreeNodes(Tree));
        }

        [Fact]
        public void LinkAndUnlinkStatusCodes()
        {
            WebPage tree = Create(OpenManager(), "Case Types", "NOIS", "Noise");
            tree = Create(tree, "Case Types", "SMOK", "Smoke");
            tree = ShowStatusCodes(tree, "NOIS - Noise");
            // A new case type starts with these three status codes.
            Assert.Equal(new[] { "OPEN", "NOTICE", "CLOSED" }, Codes(tree).Keys);

            // The delete box of CLOSED's row is posted "on" with the grid's Apply.
            tree = Apply(tree, StatusGrid + "$d$" + Codes(tree)["CLOSED"], "on");
            Assert.Equal(new[] { "OPEN", "NOTICE" }, Codes(tree).Keys);

            // Another case type's status codes are its own.
            Assert.Equal(new[] { "OPEN", "NOTICE", "CLOSED" }, Codes(ShowStatusCodes(tree, "SMOK - Smoke")).Keys);

            // The new row's "..." picks the code from the status code list.
            tree = ShowStatusCodes(tree, "NOIS - Noise");
            // "popup|new|0" opens the search for the new row's column 0.
            WebPage search = m_web.PostBack(tree, StatusGrid, "popup|new|0");
            Assert.Contains("/SystemSearch.aspx", search.Url.AbsolutePath);
            // CLOSED's select value is the number in the cell before its numeric cell and its code
            // cell.
            string closed = Regex.Match(search.Html, "value=\"(\\d+)\"/></td><td>\\d+</td><td>CLOSED</td>").Groups[1].Value;
            tree = m_web.Post(search, ("gResults$sel", closed), ("bSelect", "Select"));
            // Selecting fills the new row; this apply stores it.
            tree = m_web.PostBack(tree, StatusGrid, "apply");
            Assert.Equal(new[] { "OPEN", "NOTICE", "CLOSED" }, Codes(tree).Keys);
            tree = Apply(tree, StatusGrid + "$n$0", "CLOSED");
            // Typing CLOSED again into the new row is refused.
            Assert.Contains("The Status Code has already been defined for this Case Type", tree.Text);
        }

        /// <summary>The start page, then the link to the workflow manager, with the case types shown.</summary>
        private WebPage OpenManager()
        {
            WebPage tree = m_web.OpenApplet("CaseWorkflowManagerApplet");
            // Expanding the root shows the case types and categories that the tests choose from.
            return m_web.ExpandNode(tree, Tree, "treeNodeCaseTypes");
        }

        private WebPage Create(WebPage tree, string node, string code, string description)
        {
            return m_web.Post(Choose(tree, node, "Create Case Type"), ("ebCaseType", code), ("ebDescription", description), ("btnSave", "Save"));
        }

        /// <summary>The category picker of the edit box: the category chosen in its tree is put in the box.</summary>
        private WebPage PickCategory(WebPage dialog, string box, string category)
        {
            // The "..." link whose target is the given box opens the picker for it.
            WebPage picker = m_web.PostBack(dialog, dialog.PostBackLinks.Single(l => l.Target == box && l.Text == "..."));
            Assert.Contains("/CategoryLookup.aspx", picker.Url.AbsolutePath);
            // Root is expanded so that the category nodes can be found by text.
            picker = m_web.ExpandNode(picker, "trCategoryTree", "Root");
            picker = m_web.SelectNode(picker, "trCategoryTree", picker.TreeNodeId("trCategoryTree", category));
            return m_web.Post(picker, ("btnSelect", "Select"));
        }

        /// <summary>Expands the case type and selects its Status Codes folder.</summary>
        private WebPage ShowStatusCodes(WebPage tree, string caseType)
        {
            // The node is expanded only when the node after the case type is not "Activities and
            // Fees", that is, when its children are not shown yet.
            if (tree.TreeNodes(Tree).SkipWhile(n => n != caseType).Skip(1).FirstOrDefault() != "Activities and Fees")
                tree = Expand(tree, caseType);
            // Starting at the case type means the first "Status Codes" found belongs to it and not
            // to an earlier case type.
            PostBackLink folder = tree.TreeNodeLinks(Tree).SkipWhile(l => l.Text != caseType).First(l => l.Text == "Status Codes");
            return m_web.PostBack(tree, folder);
        }

        /// <summary>The status codes in the grid, in order, with their row IDs.</summary>
        private static Dictionary<string, string> Codes(WebPage page)
        {
            string cell = StatusGrid + "$c$";
            // For example, StatusGrid$c$5$0 with value CLOSED gives the pair CLOSED to 5;
            // ToDictionary throws if a code appears twice.
            return page.Fields().Where(f => f.Key.StartsWith(cell) && f.Key.EndsWith("$0"))
                .ToDictionary(f => f.Value, f => f.Key.Substring(cell.Length, f.Key.Length - cell.Length - 2));
        }

        /// <summary>Posts the grid with the field set (a new row's cell, a delete box) and applies its edits.</summary>
        private WebPage Apply(WebPage page, string field, string value)
        {
            // Single requires exactly one Apply link on the page; its target and argument are
            // posted as the event.
            PostBackLink apply = page.PostBackLinks.Single(l => l.Text == "Apply");
            return m_web.Post(page, (field, value), ("__EVENTTARGET", apply.Target), ("__EVENTARGUMENT", apply.Argument));
        }

        private WebPage Expand(WebPage page, string node)
        {
            // The node id is looked up by its text on the current page.
            return m_web.ExpandNode(page, Tree, page.TreeNodeId(Tree, node));
        }

        private WebPage Choose(WebPage page, string node, string command)
        {
            return m_web.PostBack(page, page.TreeCommand(Tree, node, command));
        }
    }
}
