/*
 * Drives the case workflow manager through form posts and postbacks to check case, hearing,
 * inspection and review detail types from end to end. Each test first builds its own case type
 * with CreateCaseType, which returns the numeric key taken from the new tree node's argument.
 * OpenDetails then opens a fresh manager, expands that case type and selects the details node of
 * one kind by its node id prefix. Dialogs are reached by grid postbacks such as "add" and
 * "open|row" and are left by posting their buttons. RowId finds a grid row's selection value by
 * the text shown in that row, so later steps can post back to it.
 */
namespace Welririx.CDR.CodeEnforcement.Tests
{
    using System.Linq;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>The detail types of the workflow manager (case, hearing, inspection, review), played in the running program as a user does it.</summary>
    public class DetailTypeWebTests : IClassFixture<HostFixture>
    {
        /// <summary>
        /// Control name of the process manager tree; every expansion, node selection and tree
        /// command in this class targets it.
        /// </summary>
        private const string Tree = "trProcessManagerTree";
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own session,
        /// while the HostFixture and its running program are shared by all tests of the class.
        /// </summary>
        private readonly WebSession m_web;

        public DetailTypeWebTests(HostFixture host)
        {
            m_web = new WebSession(host.Root);
        }

        [Fact]
        public void AddEditAndDeleteCaseDetailTypes()
        {
            // The key is the number inside the tree node id TYPE_<key>@AT; OpenDetails builds the
            // details node ids from it.
            string key = CreateCaseType("DTCASE");
            // Node ids of a case type's detail lists are the kind prefix, the key and
            // @APPLICATIONTYPE; here the kind is case details.
            WebPage grid = OpenDetails(key, "CASEDETAILS_");
            // Postback name of the grid; its rows carry Grid$sel radios for selecting and
            // Grid$d$<row> boxes for deleting.
            const string Grid = "uccTypesView$gridCaseDetails";

            // A new detail type gets a page from the page wizard, then its access group.
            WebPage dialog = m_web.PostBack(grid, Grid, "add");
            Assert.Contains("/CaseDetailsAddOn.aspx", dialog.Url.AbsolutePath);
            // Posting the description together with the page button opens the page wizard; the
            // description comes back with the dialog, as the assertion below checks.
            WebPage wizard = m_web.Post(dialog, ("ebDescription", "Parcel Info"), ("bSelectPage", "Page..."));
            Assert.Contains("/CaseDetail1.aspx", wizard.Url.AbsolutePath);
            // Choice 1 of the wizard's radio list returns to the dialog with a page class name
            // filled in.
            dialog = m_web.Post(wizard, ("rbaCaseDetail1", "1"), ("btnNext", "Next"));
            // Kept for later steps: the grid row, the detail page popup and the remove check all
            // match this class name.
            string page = dialog.Fields()["ClassName"];
            Assert.StartsWith("Welririx.CDR.CodeEnforcementCase.CaseDetailPage", page);
            Assert.Equal("Parcel Info", dialog.Fields()["ebDescription"]);
            // The formula popup opens by a postback from the box itself; its CalcGrid row is then
            // chosen by the formula's text.
            WebPage formulas = m_web.PostBack(dialog, "ebConditionFormula", "popup");
            dialog = m_web.Post(formulas, ("CalcGrid$sel", RowId(formulas, "CalcGrid", "Commercial Property")), ("button1", "Select"));
            Assert.Equal("Commercial Property", dialog.Fields()["ebConditionFormula"]);
            // Saving the detail type goes on to its access group page instead of back to the grid,
            // and the group name starts as the description.
            WebPage access = m_web.Post(dialog, ("btnSave", "Save"));
            Assert.Contains("/CaseDetailAccessGroup.aspx", access.Url.AbsolutePath);
            Assert.Equal("Parcel Info", access.Fields()["ebAccessGroupName"]);
            grid = m_web.Post(access, ("btnSave", "Save"));
            // The grid row reads description, condition formula, order number 0 and page class, in
            // that order.
            Assert.Contains("Parcel Info Commercial Property 0 " + page, grid.Text);

            // The access group name is unique among the detail types of the case type.
            access = m_web.Post(m_web.PostBack(grid, Grid, "add"), ("ebDescription", "Parcel Info"), ("btnSave", "Save"));
            access = m_web.Post(access, ("btnSave", "Save"));
            Assert.Contains("The access group name already exists for another case detail type for this case type.", access.Text);
            // Renaming the group lets the second detail type be saved, so two rows now show Parcel
            // Info.
            grid = m_web.Post(access, ("ebAccessGroupName", "Parcel Data"), ("btnSave", "Save"));
            Assert.Equal(2, Regex.Matches(grid.Text, "Parcel Info").Count);

            // Editing: the second type takes the first one's page from the detail type popup.
            string row = RowId(grid, Grid, "Parcel Info");
            dialog = m_web.PostBack(grid, Grid, "open|" + row);
            Assert.Equal("Parcel Info", dialog.Fields()["ebDescription"]);
            // Choice 3 of the wizard opens the popup of existing detail pages instead of making a
            // new page.
            WebPage popup = m_web.Post(m_web.Post(dialog, ("bSelectPage", "Page...")), ("rbaCaseDetail1", "3"), ("btnNext", "Next"));
            Assert.Contains("/CaseDetailsPopup.aspx", popup.Url.AbsolutePath);
            // A popup row is selected by the postback select|<row>; the row is found by the first
            // detail type's page class.
            popup = m_web.PostBack(popup, "DetailTypeGrid", "select|" + RowId(popup, "DetailTypeGrid", page));
            dialog = m_web.Post(popup, ("NavBarSelectButton", "Select"));
            Assert.Equal(page, dialog.Fields()["ClassName"]);
            // A page another detail type uses is not removed.
            dialog = m_web.Post(m_web.Post(dialog, ("bSelectPage", "Page...")), ("rbaCaseDetail1", "4"), ("btnNext", "Next"));
            Assert.Contains("Page is used by:", dialog.Text);
            Assert.Equal(page, dialog.Fields()["ClassName"]);
            // A new description and order number 2 are saved together; the row then shows the
            // order 2 before the page class.
            grid = m_web.Post(dialog, ("ebDescription", "Owner Info"), ("ebOrderNo", "2"), ("btnSave", "Save"));
            Assert.Contains("Owner Info 2 " + page, grid.Text);

            // Deleting removes the row.
            grid = m_web.Post(grid, (Grid + "$d$" + RowId(grid, Grid, "Owner Info"), "on"), ("__EVENTTARGET", Grid), ("__EVENTARGUMENT", "apply"));
            Assert.DoesNotContain("Owner Info", grid.Text);
            Assert.Contains("Parcel Info Commercial Property 0 " + page, grid.Text);

            // Rows deleted together take all their access groups: their names can be used again.
            grid = m_web.Post(m_web.Post(m_web.PostBack(grid, Grid, "add"), ("ebDescription", "Zoning Info"), ("btnSave", "Save")), ("btnSave", "Save"));
            // Both rows are ticked and deleted in a single apply.
            grid = m_web.Post(grid, (Grid + "$d$" + RowId(grid, Grid, "Parcel Info"), "on"), (Grid + "$d$" + RowId(grid, Grid, "Zoning Info"), "on"), ("__EVENTTARGET", Grid), ("__EVENTARGUMENT", "apply"));
            // Adding Zoning Info again only gets through the access group Save if the earlier
            // group of that name went with its row.
            grid = m_web.Post(m_web.Post(m_web.PostBack(grid, Grid, "add"), ("ebDescription", "Zoning Info"), ("btnSave", "Save")), ("btnSave", "Save"));
            Assert.Contains("Zoning Info 0", grid.Text);
            Assert.DoesNotContain("Parcel Info", grid.Text);
        }

        [Fact]
        public void AddCaseDetailTypeOnMilestone()
        {
            string key = CreateCaseType("DTMS");
            // Expand opens the nodes in the order given; the Milestones node and its command are
            // listed once the case type node is open.
            WebPage tree = Expand(m_web.OpenApplet("CaseWorkflowManagerApplet"), "treeNodeCaseTypes", "TYPE_" + key + "@AT");
            WebPage dialog = m_web.PostBack(tree, tree.TreeCommand(Tree, "Milestones", "Create a Milestone"));
            // The page returned here is not used; the next step opens a fresh manager to read what
            // was stored.
            m_web.Post(dialog, ("ebProcessState", "INTAKE"), ("btnSave", "Save"));

            // On a milestone's details the milestone is fixed.
            tree = Expand(m_web.OpenApplet("CaseWorkflowManagerApplet"), "treeNodeCaseTypes", "TYPE_" + key + "@AT", "IPS_" + key + "@PS");
            // The milestone node id starts with the three characters PS@; the rest is the
            // milestone id used to build its details node ids.
            string state = tree.TreeNodeId(Tree, "INTAKE").Substring(3);
            // Milestone detail node ids end in @PROCESSSTATE, where the case type's end in
            // @APPLICATIONTYPE.
            tree = Expand(tree, "PS@" + state, "DETAILSGROUP_" + state + "@PROCESSSTATE");
            WebPage grid = m_web.SelectNode(tree, Tree, "CASEDETAILS_" + state + "@PROCESSSTATE");
            dialog = m_web.PostBack(grid, "uccTypesView$gridCaseDetails", "add");
            Assert.Equal("INTAKE", dialog.Fields()["ebProcessState"]);
            // Either attribute order is accepted, since disabled may come before or after the
            // field's name in the input tag.
            Assert.Matches("<input[^>]*disabled[^>]*ebProcessState|<input[^>]*ebProcessState[^>]*disabled", dialog.Html);
            WebPage access = m_web.Post(dialog, ("ebDescription", "Site Visit"), ("btnSave", "Save"));
            grid = m_web.Post(access, ("btnSave", "Save"));
            // No formula was picked, so the row reads the description followed by order 0.
            Assert.Contains("Site Visit 0", grid.Text);

            // The case type's details list it with its milestone; there the milestone is picked.
            grid = OpenDetails(key, "CASEDETAILS_");
            // In the case type's list the same detail type shows its milestone code between
            // description and order.
            Assert.Contains("Site Visit INTAKE 0", grid.Text);
            // Here the milestone box is editable, and a postback from it opens the milestone
            // picker.
            WebPage states = m_web.PostBack(m_web.PostBack(grid, "uccTypesView$gridCaseDetails", "add"), "ebProcessState", "popup");
            dialog = m_web.Post(states, ("gdProcessStates$sel", RowId(states, "gdProcessStates", "INTAKE")), ("btnSelect", "Select"));
            Assert.Equal("INTAKE", dialog.Fields()["ebProcessState"]);
            m_web.Post(m_web.Post(dialog, ("ebDescription", "Site Plan"), ("btnSave", "Save")), ("btnSave", "Save"));
            // A fresh details page confirms the second detail type was stored with the picked
            // milestone.
            Assert.Contains("Site Plan INTAKE 0", OpenDetails(key, "CASEDETAILS_").Text);
        }

        [Fact]
        public void AddAndEditHearingDetailTypes()
        {
            string key = CreateCaseType("DTHEAR");
            WebPage tree = Expand(m_web.OpenApplet("CaseWorkflowManagerApplet"), "treeNodeCaseTypes", "TYPE_" + key + "@AT");
            // The hearing type DTBOARD is made first in the case type's hearings grid, so the
            // detail type's hearing type popup has it to offer.
            WebPage hearing = m_web.PostBack(m_web.SelectNode(tree, Tree, "HCAT_" + key + "@AT"), "uccTypesView$gdHearingTypeListAddOn", "add");
            // Save leaves the hearing template page open; Close returns to the tree.
            m_web.Post(m_web.Post(hearing, ("ebHearingType", "DTBOARD"), ("ebName", "Board hearing"), ("btnSave", "Save")), ("btnClose", "Close"));
            WebPage grid = OpenDetails(key, "HEARINGDETAILS_");
            const string Grid = "uccTypesView$gridHearingDetails";

            // The hearing type comes from its popup; the page from the page wizard.
            WebPage dialog = m_web.PostBack(grid, Grid, "add");
            Assert.Contains("/CaseHearingDetailsAddOn.aspx", dialog.Url.AbsolutePath);
            // The hearing type box opens its picker by a postback, and gdPicker rows are chosen by
            // the type code.
            WebPage types = m_web.PostBack(dialog, "HearingTypeEditBox", "popup");
            dialog = m_web.Post(types, ("gdPicker$sel", RowId(types, "gdPicker", "DTBOARD")), ("btnSelect", "Select"));
            Assert.Equal("DTBOARD", dialog.Fields()["HearingTypeEditBox"]);
            // Description and page button are posted together, then choice 1 of the wizard returns
            // with a hearing detail page class.
            dialog = m_web.Post(m_web.Post(dialog, ("ebDescription", "Board Notes"), ("bSelectPage", "Page...")), ("rbaCaseDetail1", "1"), ("btnNext", "Next"));
            string page = dialog.Fields()["ClassName"];
            Assert.StartsWith("Welririx.CDR.CodeEnforcementCase.HearingDetailPage", page);
            WebPage access = m_web.Post(dialog, ("btnSave", "Save"));
            // As with case details, Save leads to an access group page before the grid is shown.
            Assert.Contains("/CaseHearingDetailAccessGroup.aspx", access.Url.AbsolutePath);
            grid = m_web.Post(access, ("btnSave", "Save"));
            Assert.Contains("Board Notes DTBOARD 0 " + page, grid.Text);

            // A new manager shows it; Test lists the hearing detail pages; editing saves.
            grid = OpenDetails(key, "HEARINGDETAILS_");
            dialog = m_web.PostBack(grid, Grid, "open|" + RowId(grid, Grid, "Board Notes"));
            // The Test button opens the popup of hearing detail pages, whose row lists
            // description, hearing type and page class.
            WebPage popup = m_web.Post(dialog, ("btnTest", "Test"));
            Assert.Contains("/CaseHearingDetailsPopup.aspx", popup.Url.AbsolutePath);
            Assert.Contains("Board Notes DTBOARD " + page, popup.Text);
            // Cancel returns to the edit dialog, where the description change is then saved.
            dialog = m_web.Post(popup, ("btnCancel", "Cancel"));
            grid = m_web.Post(dialog, ("ebDescription", "Board Minutes"), ("btnSave", "Save"));
            Assert.Contains("Board Minutes DTBOARD 0 " + page, grid.Text);
        }

        [Fact]
        public void AddInspectionAndReviewDetailTypes()
        {
            string key = CreateCaseType("DTACT");
            WebPage tree = Expand(m_web.OpenApplet("CaseWorkflowManagerApplet"), "treeNodeCaseTypes", "TYPE_" + key + "@AT");
            // AddTypeRow returns the tree page with the inspection grid, and the review folder is
            // selected from that same page.
            tree = AddTypeRow(m_web.SelectNode(tree, Tree, "ICAT_" + key + "@AT"), "uccTypesView$gridInspectionTypes", "DTHOUSE");
            // Inspection type DTHOUSE and review type DTPLAN must exist before their detail types
            // can pick them below.
            AddTypeRow(m_web.SelectNode(tree, Tree, "RCAT_" + key + "@AT"), "uccTypesView$gridReviewTypes", "DTPLAN");

            // Arguments are the case type key, the details node prefix, the grid, the type box,
            // the type code, the description and the expected access group page.
            AddDetailType(key, "INSPECTIONDETAILS_", "uccTypesView$gridInspectionDetails", "InspectionTypeEditBox", "DTHOUSE", "House Notes", "/CaseInspectionDetailAccessGroup.aspx");
            AddDetailType(key, "REVIEWDETAILS_", "uccTypesView$gridReviewDetails", "ReviewTypeEditBox", "DTPLAN", "Plan Notes", "/CaseReviewDetailAccessGroup.aspx");
        }

        /// <summary>Adds a row with the code (its first column) to the editable grid of activity types.</summary>
        private WebPage AddTypeRow(WebPage page, string grid, string code)
        {
            // The cell named grid$n$1 takes the code; setting __EVENTTARGET to the grid and
            // __EVENTARGUMENT to apply posts it as the grid's Apply would.
            page = m_web.Post(page, (grid + "$n$1", code), ("__EVENTTARGET", grid), ("__EVENTARGUMENT", "apply"));
            // Once stored, the code shows as the value of an input of an existing row.
            Assert.Contains("value=\"" + code + "\"", page.Html);
            return page;
        }

        /// <summary>
        /// Adds a detail type of an activity type through the details node of the kind: the type from
        /// its popup, a page from the page wizard, then the access group; Test lists the page, the
        /// page is removed, and the detail type is edited and deleted.
        /// </summary>
        private void AddDetailType(string caseTypeKey, string prefix, string grid, string typeBox, string type, string description, string accessPage)
        {
            // The details grid of the kind is opened in a fresh manager and its add postback opens
            // the dialog.
            WebPage dialog = m_web.PostBack(OpenDetails(caseTypeKey, prefix), grid, "add");
            WebPage types = m_web.PostBack(dialog, typeBox, "popup");
            dialog = m_web.Post(types, ("gdPicker$sel", RowId(types, "gdPicker", type)), ("btnSelect", "Select"));
            Assert.Equal(type, dialog.Fields()[typeBox]);
            dialog = m_web.Post(m_web.Post(dialog, ("ebDescription", description), ("bSelectPage", "Page...")), ("rbaCaseDetail1", "1"), ("btnNext", "Next"));
            // These two kinds keep the page class in DetailPageEditBox, where case and hearing
            // details use ClassName.
            string page = dialog.Fields()["DetailPageEditBox"];
            Assert.StartsWith("Welririx.CDR.CodeEnforcementCase.", page);
            WebPage access = m_web.Post(dialog, ("btnSave", "Save"));
            Assert.Contains(accessPage, access.Url.AbsolutePath);
            WebPage list = m_web.Post(access, ("btnSave", "Save"));
            // The row reads description, type code, order 0 and page class.
            Assert.Contains(description + " " + type + " 0 " + page, list.Text);

            list = OpenDetails(caseTypeKey, prefix);
            dialog = m_web.PostBack(list, grid, "open|" + RowId(list, grid, description));
            // Test opens the popup of detail pages of this kind, whose row lists description, type
            // and page.
            WebPage popup = m_web.Post(dialog, ("btnTest", "Test"));
            Assert.Contains(description + " " + type + " " + page, popup.Text);
            dialog = m_web.Post(popup, ("btnCancel", "Cancel"));
            // Choice 4 removes the page; no other detail type uses it here, so the page box comes
            // back empty.
            dialog = m_web.Post(m_web.Post(dialog, ("bSelectPage", "Page...")), ("rbaCaseDetail1", "4"), ("btnNext", "Next"));
            Assert.Equal("", dialog.Fields()["DetailPageEditBox"]);
            list = m_web.Post(dialog, ("ebDescription", description + " 2"), ("btnSave", "Save"));
            // With no page left, the row text after order 0 goes straight on to Apply.
            Assert.Contains(description + " 2 " + type + " 0 Apply", list.Text);
            list = m_web.Post(list, (grid + "$d$" + RowId(list, grid, description), "on"), ("__EVENTTARGET", grid), ("__EVENTARGUMENT", "apply"));
            // The description is a prefix of the renamed one, so this checks that neither text is
            // left in the grid.
            Assert.DoesNotContain(description, list.Text);
        }

        /// <summary>Creates a case type in the workflow manager; returns its key.</summary>
        private string CreateCaseType(string code)
        {
            WebPage tree = m_web.OpenApplet("CaseWorkflowManagerApplet");
            // Single fails the test unless the tree shows exactly one Create Case Type link.
            WebPage dialog = m_web.PostBack(tree, tree.PostBackLinks.Single(l => l.Target == Tree && l.Text == "Create Case Type"));
            // The code is posted as both the case type and its description.
            tree = m_web.Post(dialog, ("ebCaseType", code), ("ebDescription", code), ("btnSave", "Save"));
            // The new node's text is "code - code", and its postback argument contains
            // TYPE_<key>@AT.
            string node = tree.PostBackLinks.Single(l => l.Target == Tree && l.Text == code + " - " + code).Argument;
            // For an argument containing TYPE_17@AT this returns 17.
            return Regex.Match(node, @"TYPE_(\d+)@AT").Groups[1].Value;
        }

        /// <summary>A new manager with the details node of the kind (node id prefix) of the case type selected.</summary>
        private WebPage OpenDetails(string caseTypeKey, string prefix)
        {
            // A fresh applet each time, so the selected details page is built from stored data
            // rather than from earlier posts.
            WebPage tree = Expand(m_web.OpenApplet("CaseWorkflowManagerApplet"), "treeNodeCaseTypes", "TYPE_" + caseTypeKey + "@AT", "DETAILSGROUP_" + caseTypeKey + "@APPLICATIONTYPE");
            return m_web.SelectNode(tree, Tree, prefix + caseTypeKey + "@APPLICATIONTYPE");
        }

        /// <summary>
        /// Each node is expanded on the page the previous expansion returned, so parents must come
        /// before their children in nodeIds.
        /// </summary>
        private WebPage Expand(WebPage tree, params string[] nodeIds)
        {
            foreach (string nodeId in nodeIds)
                tree = m_web.ExpandNode(tree, Tree, nodeId);
            return tree;
        }

        /// <summary>The row ID of the last row of the grid whose text contains the given text.</summary>
        private static string RowId(WebPage page, string grid, string text)
        {
            // Stays null until a row matches; every later match overwrites it, which is why the
            // last matching row wins.
            string found = null;
            // Singleline lets a row's cells span lines; the lazy match takes each row up to the
            // first closing tr tag.
            foreach (Match row in Regex.Matches(page.Html, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline))
            {
                // Only rows with a grid$sel radio count; the radio's value is the row id that gets
                // posted, so value="5" gives 5.
                Match radio = Regex.Match(row.Value, "name=\"" + Regex.Escape(grid) + "\\$sel\" value=\"([^\"]+)\"");
                // The row's markup is wrapped in a WebPage so the text is matched against the
                // row's visible text, not against its HTML.
                if (radio.Success && new WebPage(page.Url, row.Value).Text.Contains(text))
                    found = radio.Groups[1].Value;
            }
            // Fails the test with the grid and text named when no row matched.
            Assert.True(found != null, "No row with " + text + " in " + grid);
            return found;
        }
    }
}
