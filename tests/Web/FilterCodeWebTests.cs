/*
 * End-to-end tests of the filter group manager. They drive the running web host through a
 * WebSession much as a user would, by opening applets, using tree node menus, filling dialogs and
 * posting grid Apply links, and then check the text of the page that comes back. Each test builds
 * its own group under one of the four categories and links codes to it through a grid on one of
 * the group's child nodes. The private steps at the end turn node texts into tree node IDs and
 * grid names into form field names. Every test in the class runs against the one host process
 * started by HostFixture.
 */
namespace Welririx.CDR.CodeEnforcement.Tests
{
    using System.Linq;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>The filter groups (CaseFilterCodeTypeManagerApplet), played in the running program as a user does it.</summary>
    public class FilterCodeWebTests : IClassFixture<HostFixture>
    {
        /// <summary>
        /// Form ID of the filter group tree; every tree lookup and postback in this class goes
        /// through it.
        /// </summary>
        private const string Tree = "trFilterGroupTree";
        /// <summary>
        /// Each test class instance gets a fresh session, but all of them talk to the same host at
        /// host.Root.
        /// </summary>
        private readonly WebSession m_web;

        public FilterCodeWebTests(HostFixture host)
        {
            m_web = new WebSession(host.Root);
        }

        [Fact]
        public void CreateRenameAndDeleteGroups()
        {
            WebPage tree = OpenManager();
            // The four category nodes in this order are assumed later: the check under the renamed
            // group slices the node list between "Review - Result" and "Inspection - Result".
            Assert.Equal(new[] { "Case Type - Case Group", "Hearing - Result", "Review - Result", "Inspection - Result" }, tree.TreeNodes(Tree));

            // Choose finds the category's node ID, opens its tree menu and posts back the one item
            // with this text, which returns the group dialog.
            WebPage dialog = Choose(tree, "Review - Result", "Create a group");
            Assert.Contains("/CaseFilterCodeManagerFilterGroup.aspx", dialog.Url.AbsolutePath);
            // Saving the dialog answers with the tree page, so the new group shows up at once
            // without reopening the manager.
            tree = m_web.Post(dialog, ("ebGroupName", "FltNorth"), ("btnSave", "Save"));
            Assert.Contains("FltNorth", tree.TreeNodes(Tree));

            // A name any group has is refused in the dialog.
            dialog = m_web.Post(Choose(tree, "Hearing - Result", "Create a group"), ("ebGroupName", "FltNorth"), ("btnSave", "Save"));
            Assert.Contains("Duplicate group name found.", dialog.Text);
            // Cancel leaves the refused dialog and returns to the tree, which the next steps keep
            // using.
            tree = m_web.Post(dialog, ("btnCancel", "Cancel"));

            dialog = Choose(tree, "FltNorth", "Modify FltNorth");
            // The Modify dialog comes up filled with the current name before it is changed.
            Assert.Equal("FltNorth", dialog.Fields()["ebGroupName"]);
            tree = m_web.Post(dialog, ("ebGroupName", "FltSouth"), ("btnSave", "Save"));
            Assert.Contains("FltSouth", tree.TreeNodes(Tree));
            Assert.DoesNotContain("FltNorth", tree.TreeNodes(Tree));

            // A new screen lists the group under its category.
            tree = OpenManager();
            // "CAT_RRRoot" is used as a raw node ID rather than looked up by text.
            tree = m_web.ExpandNode(tree, Tree, "CAT_RRRoot");
            // SkipWhile starts at the category node and TakeWhile stops at the next category, so
            // only the nodes listed under "Review - Result" are searched.
            Assert.Contains("FltSouth", tree.TreeNodes(Tree).SkipWhile(n => n != "Review - Result").TakeWhile(n => n != "Inspection - Result"));
            tree = Expand(tree, "FltSouth");
            // Skip(1) drops the group node itself, and the next two nodes must be its children in
            // this order.
            Assert.Equal(new[] { "Review Type", "Result" }, tree.TreeNodes(Tree).SkipWhile(n => n != "FltSouth").Skip(1).Take(2));

            // The Delete command does not remove the group straight away. It returns the tree with
            // a confirmation, and only the "Yes" postback link deletes.
            tree = Choose(tree, "FltSouth", "Delete FltSouth");
            Assert.Contains("Do you want to remove this group?", tree.Text);
            tree = m_web.PostBack(tree, tree.PostBackLinks.Single(l => l.Text == "Yes"));
            Assert.DoesNotContain("FltSouth", tree.TreeNodes(Tree));

            // Close leaves the manager; the page that follows is expected to contain "Code
            // Enforcement".
            Assert.Contains("Code Enforcement", m_web.Post(tree, ("btnClose", "Close")).Text);
        }

        [Fact]
        public void LinkHearingResultsToAGroup()
        {
            WebPage tree = CreateGroup("Hearing - Result", "FltHearing");
            // Expand then Select opens the group's "Result" child, whose page carries the hearing
            // result grid.
            tree = Select(Expand(tree, "FltHearing"), "Result");
            const string Grid = "grCaseHearingResultGroupLink";

            // AddRow types the code into the grid's empty row and posts the grid's Apply. The
            // linked row then shows the code's description.
            tree = AddRow(tree, Grid, "SUSTAINED");
            Assert.Contains("Violation Sustained", tree.Text);
            // A second add of the same code is rejected with a message instead of adding a second
            // row.
            tree = AddRow(tree, Grid, "SUSTAINED");
            Assert.Contains("Duplicate found.", tree.Text);
            tree = AddRow(tree, Grid, "NOSUCH");
            Assert.Contains("Invalid hearing result.", tree.Text);

            // Removing the row takes its description off the page, which shows the link itself is
            // gone.
            tree = DeleteRow(tree, Grid, "SUSTAINED");
            Assert.DoesNotContain("Violation Sustained", tree.Text);
        }

        [Fact]
        public void LinkCaseGroupsToAGroupUnlessItShowsAll()
        {
            // CreateGroup opens a fresh manager, so each test starts from the tree's default
            // state.
            WebPage tree = Select(Expand(CreateGroup("Case Type - Case Group", "FltCases"), "FltCases"), "Case Group");
            const string Grid = "grCaseGroupGroupLink";
            tree = AddRow(tree, Grid, "RESID");
            Assert.Contains("Residential", tree.Text);
            tree = AddRow(tree, Grid, "NOSUCH");
            // The message for an unknown case group reads "Invalid work type.".
            Assert.Contains("Invalid work type.", tree.Text);
            tree = DeleteRow(tree, Grid, "RESID");
            Assert.DoesNotContain("Residential", tree.Text);

            // A group that shows all codes has no list of case groups.
            WebPage dialog = Choose(OpenManager(), "Case Type - Case Group", "Create a group");
            // Posting "on" for the cbShowAllCode checkbox creates the group in show-all mode.
            tree = m_web.Post(dialog, ("ebGroupName", "FltAll"), ("cbShowAllCode", "on"), ("btnSave", "Save"));
            // A show-all group's node text gets " (ALL)" appended, and later lookups must use that
            // full text.
            Assert.Contains("FltAll (ALL)", tree.TreeNodes(Tree));
            tree = Select(Expand(tree, "FltAll (ALL)"), "Case Group");
            Assert.Contains("This group offers all codes.", tree.Text);
            // The grid's ID is searched in the raw HTML, so the test shows the grid is not
            // rendered at all, not just left empty.
            Assert.DoesNotContain(Grid, tree.Html);
        }

        [Fact]
        public void LinkReviewResultsToAGroup()
        {
            WebPage tree = Select(Expand(CreateGroup("Review - Result", "FltReview"), "FltReview"), "Result");
            const string Grid = "grReviewResultGroupLink";
            tree = AddRow(tree, Grid, "APPROVED");
            Assert.Contains("Approved", tree.Text);

            // The code's picker lists the codes that start with the code in the cell.
            PostBackLink more = tree.PostBackLinks.First(l => l.Target.EndsWith(Grid) && l.Text == "...");
            WebPage picker = m_web.PostBack(tree, more);
            Assert.Contains("/CasePickerPopup.aspx", picker.Url.AbsolutePath);
            Assert.Contains("Approved", picker.Text);
            Assert.DoesNotContain("Rejected", picker.Text);
            string row = PickerRow(picker, "APPROVED");
            // The row ID of the picker row is posted as the gdPicker$sel radio value, and Select
            // returns to the tree page.
            tree = m_web.Post(picker, ("gdPicker$sel", row), ("btnSelect", "Select"));
            Assert.Contains("/CaseFilterCodeTypeManagerTree.aspx", tree.Url.AbsolutePath);
            Assert.Contains("Approved", tree.Text);
        }

        [Fact]
        public void LinkCaseTypesToAGroup()
        {
            WebPage types = m_web.OpenApplet("CaseWorkflowManagerApplet");
            // Creates the FLTLOT case type first by posting the workflow tree's
            // "menu|treeNodeCaseTypes|0" event and saving the dialog that comes back, because only
            // an existing case type can be linked.
            m_web.Post(m_web.PostBack(types, "trProcessManagerTree", "menu|treeNodeCaseTypes|0"), ("ebCaseType", "FLTLOT"), ("ebDescription", "Vacant Lot"), ("btnSave", "Save"));

            WebPage tree = Select(Expand(CreateGroup("Case Type - Case Group", "FltTypes"), "FltTypes"), "Case Type");
            const string Grid = "grCaseTypeGroupLink";
            tree = AddRow(tree, Grid, "FLTLOT");
            Assert.Contains("Vacant Lot", tree.Text);
            tree = AddRow(tree, Grid, "FLTLOT");
            Assert.Contains("Duplicate found.", tree.Text);
            // FLTNONE is never created, so it takes the invalid-code path.
            tree = AddRow(tree, Grid, "FLTNONE");
            Assert.Contains("Invalid application type.", tree.Text);
            tree = DeleteRow(tree, Grid, "FLTLOT");
            Assert.DoesNotContain("Vacant Lot", tree.Text);
        }

        [Fact]
        public void LinkInspectionResultsToAGroup()
        {
            WebPage list = m_web.OpenApplet("CaseInspectionResultCodeSetupApplet");
            // A result code is added in the setup applet: Add opens the edit form, and Save stores
            // the code and its description.
            m_web.Post(m_web.Post(list, ("btnAdd", "Add")), ("ebResultCode", "FLTPASS"), ("ebDescription", "Passed"), ("btnSave", "Save"));

            WebPage tree = Select(Expand(CreateGroup("Inspection - Result", "FltInsp"), "FltInsp"), "Result");
            const string Grid = "grInspectionResultGroupLink";
            tree = AddRow(tree, Grid, "FLTPASS");
            Assert.Contains("Passed", tree.Text);
            tree = AddRow(tree, Grid, "FLTNONE");
            Assert.Contains("Invalid inspection result.", tree.Text);
            tree = DeleteRow(tree, Grid, "FLTPASS");
            Assert.DoesNotContain("Passed", tree.Text);
        }

        [Fact]
        public void PickInspectionResultsIntoTheNewRow()
        {
            // Both result codes are created through a fresh applet page each, one after the other.
            foreach ((string code, string description) in new[] { ("FLTREDO", "Reinspection due"), ("FLTCLEAR", "All cleared") })
                m_web.Post(m_web.Post(m_web.OpenApplet("CaseInspectionResultCodeSetupApplet"), ("btnAdd", "Add")), ("ebResultCode", code), ("ebDescription", description), ("btnSave", "Save"));
            WebPage tree = Select(Expand(CreateGroup("Inspection - Result", "FltPicks"), "FltPicks"), "Result");
            const string Grid = "grInspectionResultGroupLink";
            // With newRow true, PickResult uses the last "..." link, the empty row's picker. Its
            // pick is stored only once Apply is posted.
            tree = Apply(PickResult(tree, Grid, "FLTREDO", true), Grid);
            Assert.Contains("Reinspection due", tree.Text);

            // A pick in the new row waits for Apply while another row's picker is used.
            tree = Apply(PickResult(PickResult(tree, Grid, "FLTCLEAR", true), Grid, "FLTREDO", false), Grid);
            // Selecting the node again reloads the grid from the server, so both descriptions must
            // come from saved links.
            tree = Select(tree, "Result");
            Assert.Contains("Reinspection due", tree.Text);
            Assert.Contains("All cleared", tree.Text);
        }

        [Fact]
        public void LinkInspectionReviewAndHearingTypesToGroups()
        {
            // Each case type gets its own folder. Inspection and review types are typed into their
            // folder's grid, while the hearing type goes through an Add dialog.
            AddTypeRow(CaseTypeFolder("FLTINS", "Inspections"), "gridInspectionTypes", "FLTFOOT", "Footing");
            AddTypeRow(CaseTypeFolder("FLTREV", "Reviews"), "gridReviewTypes", "FLTPLAN", "Plan Check");
            WebPage types = CaseTypeFolder("FLTHEAR", "Hearings");
            m_web.Post(m_web.PostBack(types, types.PostBackLinks.Single(l => l.Text == "Add")), ("ebHearingType", "FLTBOARD"), ("ebName", "Appeals Board"), ("btnSave", "Save"));

            // Each tuple names the category, the child node under the group, that node's grid and
            // the code created above for it.
            foreach ((string Category, string Node, string Grid, string Code) link in new[]
            {
                ("Inspection - Result", "Inspection Type", "grInspectionTypeGroupLink", "FLTFOOT"),
                ("Review - Result", "Review Type", "grReviewTypeGroupLink", "FLTPLAN"),
                ("Hearing - Result", "Hearing Type", "grHearingTypeGroupLink", "FLTBOARD")
            })
            {
                // The group name is "Flt " plus the node text, so the three loop passes make three
                // distinct groups.
                WebPage tree = Select(Expand(CreateGroup(link.Category, "Flt " + link.Node), "Flt " + link.Node), link.Node);
                tree = PickType(tree, link.Grid, link.Code);
                Assert.Contains(link.Code, tree.Text);
                // Picking the same type a second time must give the duplicate message.
                tree = PickType(tree, link.Grid, link.Code);
                Assert.Contains("Duplicate found.", tree.Text);
                tree = DeleteRow(tree, link.Grid, link.Code);
                Assert.DoesNotContain(link.Code, tree.Text);
            }
        }

        #region Steps

        /// <summary>The start page, then the link to the filter group manager.</summary>
        private WebPage OpenManager()
        {
            WebPage tree = m_web.OpenApplet("CaseFilterCodeTypeManagerApplet");
            Assert.Contains("/CaseFilterCodeTypeManagerTree.aspx", tree.Url.AbsolutePath);
            return tree;
        }

        private WebPage CreateGroup(string category, string name)
        {
            // Always starts from a newly opened manager, so the caller's current page is not
            // needed.
            return m_web.Post(Choose(OpenManager(), category, "Create a group"), ("ebGroupName", name), ("btnSave", "Save"));
        }

        /// <summary>The ID of the last tree node with the text.</summary>
        private static string NodeId(WebPage page, string node)
        {
            // Substring(7) cuts the 7-character "select|" prefix off the link's postback argument,
            // leaving the node ID. Last is used because the same text, such as "Result", can
            // appear under several groups.
            return page.TreeNodeLinks(Tree).Last(l => l.Text == node).Argument.Substring(7);
        }

        private WebPage Choose(WebPage page, string node, string command)
        {
            // Single requires exactly one menu item with that text and throws if it is missing or
            // repeated.
            return m_web.PostBack(page, page.TreeMenu(Tree, NodeId(page, node)).Single(l => l.Text == command));
        }

        private WebPage Expand(WebPage page, string node)
        {
            // Expand and Select take node text and use the same NodeId lookup, so they act on the
            // last node with that text.
            return m_web.ExpandNode(page, Tree, NodeId(page, node));
        }

        private WebPage Select(WebPage page, string node)
        {
            return m_web.SelectNode(page, Tree, NodeId(page, node));
        }

        /// <summary>Creates a case type in the workflow manager and shows its folder (Inspections, Reviews, Hearings).</summary>
        private WebPage CaseTypeFolder(string caseType, string folder)
        {
            WebPage tree = m_web.OpenApplet("CaseWorkflowManagerApplet");
            // The case type is saved with only a code; the following lookup finds its node by the
            // text starting with the code and " -".
            tree = m_web.Post(m_web.PostBack(tree, "trProcessManagerTree", "menu|treeNodeCaseTypes|0"), ("ebCaseType", caseType), ("btnSave", "Save"));
            PostBackLink node = tree.PostBackLinks.First(l => l.Text.StartsWith(caseType + " -"));
            // The node's "select|" argument is turned into "expand|" with the same ID to unfold
            // the case type, which makes its folders appear as links.
            tree = m_web.PostBack(tree, node.Target, "expand|" + node.Argument.Substring("select|".Length));
            return m_web.PostBack(tree, tree.PostBackLinks.First(l => l.Text == folder));
        }

        /// <summary>Types a code and a description into the first two cells of the grid's empty row and applies.</summary>
        private WebPage AddTypeRow(WebPage page, string grid, string code, string description)
        {
            // The first two field names holding the grid's "$n$" prefix are taken as the new row's
            // code and description cells, in the order Fields() returns them.
            string[] cells = page.Fields().Keys.Where(k => k.Contains(grid + "$n$")).Take(2).ToArray();
            PostBackLink apply = page.PostBackLinks.Single(l => l.Target.EndsWith(grid) && l.Text == "Apply");
            // Setting __EVENTTARGET and __EVENTARGUMENT to the Apply link's values makes the form
            // post act as that link's postback while still carrying the typed cells.
            return m_web.Post(page, (cells[0], code), (cells[1], description), ("__EVENTTARGET", apply.Target), ("__EVENTARGUMENT", apply.Argument));
        }

        /// <summary>Opens the grid's type picker with its Add link and selects the row of the code.</summary>
        private WebPage PickType(WebPage page, string grid, string code)
        {
            // Single requires one "Add" link on this grid; the assertion below checks that the
            // page reached is the picker popup.
            WebPage picker = m_web.PostBack(page, page.PostBackLinks.Single(l => l.Target.EndsWith(grid) && l.Text == "Add"));
            Assert.Contains("/CasePickerPopup.aspx", picker.Url.AbsolutePath);
            return m_web.Post(picker, ("gdPicker$sel", PickerRow(picker, code)), ("btnSelect", "Select"));
        }

        /// <summary>Opens the picker of the grid's new row (or of its first row) and selects the row of the code.</summary>
        private WebPage PickResult(WebPage page, string grid, string code, bool newRow)
        {
            // All "..." picker links of the grid, in page order: the last one belongs to the empty
            // new row and the first to the first row.
            PostBackLink[] more = page.PostBackLinks.Where(l => l.Target.EndsWith(grid) && l.Text == "...").ToArray();
            WebPage picker = m_web.PostBack(page, newRow ? more.Last() : more.First());
            return m_web.Post(picker, ("gdPicker$sel", PickerRow(picker, code)), ("btnSelect", "Select"));
        }

        private WebPage Apply(WebPage page, string grid)
        {
            // Posts the Apply link alone, with no typed cells, to commit what the pickers put into
            // the grid.
            return m_web.PostBack(page, page.PostBackLinks.Single(l => l.Target.EndsWith(grid) && l.Text == "Apply"));
        }

        /// <summary>The row ID of the picker's row that shows the text.</summary>
        private static string PickerRow(WebPage picker, string text)
        {
            // Splits the picker HTML into table rows and keeps the first row that has the
            // gdPicker$sel radio and contains the text. Contains is a substring test, not an exact
            // cell match.
            string row = Regex.Matches(picker.Html, "<tr[^>]*>.*?</tr>", RegexOptions.Singleline).Cast<Match>().Select(m => m.Value)
                .First(r => r.Contains("gdPicker$sel") && r.Contains(text));
            // The first value attribute in that row is taken as the row ID to post as
            // gdPicker$sel.
            return Regex.Match(row, "value=\"([^\"]*)\"").Groups[1].Value;
        }

        /// <summary>Types the value into the grid's empty row and applies.</summary>
        private WebPage AddRow(WebPage page, string grid, string value)
        {
            // The empty row's first cell is the field whose name ends in the grid ID plus "$n$0";
            // Single throws if the page has none or several.
            string cell = page.Fields().Keys.Single(k => k.EndsWith(grid + "$n$0"));
            PostBackLink apply = page.PostBackLinks.Single(l => l.Target.EndsWith(grid) && l.Text == "Apply");
            return m_web.Post(page, (cell, value), ("__EVENTTARGET", apply.Target), ("__EVENTARGUMENT", apply.Argument));
        }

        /// <summary>Ticks the delete box of the grid's row that shows the text and applies.</summary>
        private WebPage DeleteRow(WebPage page, string grid, string text)
        {
            // Only rows written as a bare "<tr>" are matched, and exactly one of them must have a
            // delete box for this grid and show the text.
            string row = Regex.Matches(page.Html, "<tr>.*?</tr>", RegexOptions.Singleline).Cast<Match>().Select(m => m.Value)
                .Single(r => r.Contains(grid + "$d$") && r.Contains(text));
            // The name of the delete checkbox, the one containing "$d$", is read from that row and
            // posted as "on" together with the Apply event.
            string box = Regex.Match(row, "name=\"([^\"]*\\$d\\$[^\"]*)\"").Groups[1].Value;
            PostBackLink apply = page.PostBackLinks.Single(l => l.Target.EndsWith(grid) && l.Text == "Apply");
            return m_web.Post(page, (box, "on"), ("__EVENTTARGET", apply.Target), ("__EVENTARGUMENT", apply.Argument));
        }

        #endregion
    }
}
