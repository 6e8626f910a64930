/*
 * End-to-end tests of milestones and their status checks in the case workflow manager, driven
 * through the running web host. Each test creates its own case type with CaseTypeWithMilestones
 * and then works the tree, the milestone dialog, lookup popups and the status check dialog with
 * its grids. Grid actions are raw form posts: GridName finds a grid's full form name, and AddRow,
 * EditRow and the delete posts build cell names from it with "$n$" for the new row, "$c$" for an
 * existing cell and "$d$" for a delete box, sent with the "apply" event. Rows reads a grid back
 * from the HTML so the tests can compare codes and descriptions.
 */
namespace Welririx.CDR.CodeEnforcement.Tests
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Web;
    using Xunit;

    /// <summary>The milestones of a case type and their status checks, played in the running program as a user does it.</summary>
    public class MilestoneWebTests : IClassFixture<HostFixture>
    {
        /// <summary>
        /// Form ID of the workflow manager tree.
        /// </summary>
        private const string Tree = "trProcessManagerTree";
        private readonly WebSession m_web;

        public MilestoneWebTests(HostFixture host)
        {
            m_web = new WebSession(host.Root);
        }

        [Fact]
        public void CreateOpenAndDeleteMilestones()
        {
            // CaseTypeWithMilestones returns the tree with the case type expanded, so its
            // milestone nodes can be read at once.
            WebPage tree = CaseTypeWithMilestones("MSNUISANCE", "INTAKE");
            Assert.Equal(new[] { "INTAKE" }, Milestones(tree));

            // A code the case type has is refused in the dialog.
            WebPage dialog = m_web.Post(Choose(tree, "Milestones", "Create a Milestone"), ("ebProcessState", "INTAKE"), ("btnSave", "Save"));
            Assert.Contains("Milestone INTAKE already exists.", dialog.Text);
            tree = m_web.Post(dialog, ("btnCancel", "Cancel"));

            // The default next milestone is picked from the case type's milestones.
            tree = m_web.Post(Choose(tree, "Milestones", "Create a Milestone"), ("ebProcessState", "CLOSED"), ("ebCaseStatus", "OPEN"), ("btnSave", "Save"));
            dialog = Choose(tree, "CLOSED", "Open Milestone");
            Assert.Equal("OPEN", dialog.Fields()["ebCaseStatus"]);
            // Posting the "popup" event for the ebDefaultNextState field opens the milestone
            // lookup, which lists the case type's milestones in creation order.
            WebPage popup = m_web.PostBack(dialog, "ebDefaultNextState", "popup");
            Assert.Equal(new[] { "INTAKE", "CLOSED" }, Rows(popup, "gdProcessStates").Select(r => r.Value[0]));
            // Selecting the lookup's first row sets INTAKE as the default next milestone in the
            // dialog.
            dialog = m_web.Post(popup, ("gdProcessStates$sel", Rows(popup, "gdProcessStates").First().Key), ("btnSelect", "Select"));
            Assert.Equal("INTAKE", dialog.Fields()["ebDefaultNextState"]);
            // The same save renames the milestone from CLOSED to DONE and sets its case status to
            // CLOSED, so the tree then lists INTAKE and DONE.
            tree = m_web.Post(dialog, ("ebProcessState", "DONE"), ("ebCaseStatus", "CLOSED"), ("btnSave", "Save"));
            Assert.Equal(new[] { "INTAKE", "DONE" }, Milestones(tree));
            dialog = Choose(tree, "DONE", "Open Milestone");
            Assert.Equal(new[] { "CLOSED", "INTAKE" }, new[] { dialog.Fields()["ebCaseStatus"], dialog.Fields()["ebDefaultNextState"] });
            tree = m_web.Post(dialog, ("btnCancel", "Cancel"));

            // A milestone that another one follows on to stays.
            tree = Choose(tree, "INTAKE", "Delete Milestone");
            // INTAKE is DONE's default next milestone, so its delete is refused and the message
            // shows on the tree page.
            Assert.Contains("Milestone is being used as a default milestone.", tree.Text);
            // DONE has no milestone pointing at it, so deleting it needs no confirmation and
            // INTAKE stays alone.
            tree = Choose(tree, "DONE", "Delete Milestone");
            Assert.Equal(new[] { "INTAKE" }, Milestones(tree));

            // A new manager lists the milestones when the folder is expanded, and a milestone's parts when it is.
            tree = OpenCaseType("MSNUISANCE");
            // Milestone nodes are listed only after the "Milestones" folder of a freshly opened
            // case type is expanded.
            tree = m_web.ExpandNode(tree, Tree, NodeId(tree, "Milestones"));
            Assert.Equal(new[] { "INTAKE" }, Milestones(tree));
            tree = m_web.ExpandNode(tree, Tree, NodeId(tree, "INTAKE"));
            // The seven children of an expanded milestone must come right after it, in this order.
            Assert.Equal(new[] { "Inspections", "Reviews", "Conditions", "Fees", "Constraints", "Status Checks", "Details" },
                tree.TreeNodes(Tree).SkipWhile(n => n != "INTAKE").Skip(1).Take(7));
        }

        [Fact]
        public void CancelledDialogLeavesTheMilestonesOpenable()
        {
            WebPage tree = CaseTypeWithMilestones("MSCANCEL", "INTAKE");
            // The create dialog is left with Cancel and nothing typed; the milestone dialog opened
            // next must still load INTAKE.
            tree = m_web.Post(Choose(tree, "Milestones", "Create a Milestone"), ("btnCancel", "Cancel"));
            WebPage dialog = Choose(tree, "INTAKE", "Open Milestone");
            Assert.Contains("/CaseWorkflowProcessManagerProcessState.aspx", dialog.Url.AbsolutePath);
            Assert.Equal("INTAKE", dialog.Fields()["ebProcessState"]);
        }

        [Fact]
        public void DefaultNextMilestoneLookupOpensAfterADetailsNode()
        {
            WebPage tree = CaseTypeWithMilestones("MSDETAILS", "INTAKE");
            // NodeId gives "PS@" plus the milestone key, so Substring(3) keeps the key for
            // building the details node IDs.
            string milestone = NodeId(tree, "INTAKE").Substring(3);
            tree = m_web.ExpandNode(tree, Tree, NodeId(tree, "INTAKE"));
            // The details group and details node IDs are built from the key rather than found by
            // text.
            tree = m_web.ExpandNode(tree, Tree, "DETAILSGROUP_" + milestone + "@PROCESSSTATE");
            tree = m_web.SelectNode(tree, Tree, "CASEDETAILS_" + milestone + "@PROCESSSTATE");
            // The lookup is opened only after a details node has been selected in the tree.
            WebPage popup = m_web.PostBack(Choose(tree, "INTAKE", "Open Milestone"), "ebDefaultNextState", "popup");
            Assert.Contains("/CaseProcessStatePopup.aspx", popup.Url.AbsolutePath);
        }

        [Fact]
        public void AddChangeAndDeleteStatusChecks()
        {
            WebPage tree = CaseTypeWithMilestones("MSCHECKS", "INTAKE");
            tree = m_web.ExpandNode(tree, Tree, NodeId(tree, "INTAKE"));
            tree = m_web.SelectNode(tree, Tree, NodeId(tree, "Status Checks"));
            // A new milestone starts with no status checks.
            Assert.Empty(Rows(tree, "gCaseStatusChecks"));

            // An open case check whose statuses are kept with the check until it is saved.
            WebPage dialog = NewCheck(tree, "OpenCase");
            // "OPEN" is added to the status grid of a check that is not saved yet, and the page
            // must not show an exception.
            dialog = AddRow(dialog, "gOpenCheckTypeStatus", "OPEN");
            Assert.DoesNotContain("Exception", dialog.Text);
            dialog = AddRow(dialog, "gOpenCheckTypeStatus", "NOTICE");
            // The duplicate is caught even in lower case, so the comparison with existing status
            // codes ignores case.
            dialog = AddRow(dialog, "gOpenCheckTypeStatus", "open");
            Assert.Contains("Found existing Open Case Status Code", dialog.Text);
            dialog = AddRow(dialog, "gOpenCheckTypeStatus", "NOPE");
            Assert.Contains("Invalid value for Status Code", dialog.Text);
            // After the four adds only OPEN and NOTICE remain; the duplicate and the unknown code
            // were both refused.
            Assert.Equal(new[] { "OPEN", "NOTICE" }, Rows(dialog, "gOpenCheckTypeStatus").Select(r => r.Value[0]));
            tree = m_web.Post(dialog, ("btnSave", "Save"));
            // A second OpenCase check with CLOSED and NOTICE, so the tree lists two checks of the
            // same type.
            dialog = AddRow(AddRow(NewCheck(tree, "OpenCase"), "gOpenCheckTypeStatus", "CLOSED"), "gOpenCheckTypeStatus", "NOTICE");
            tree = m_web.Post(dialog, ("btnSave", "Save"));
            Assert.Equal(new[] { "OpenCase", "OpenCase" }, Rows(tree, "gCaseStatusChecks").Select(r => r.Value[0]));

            // A saved check opens with its own statuses; a status removed or added is saved at once.
            dialog = m_web.PostBack(tree, GridName(tree, "gCaseStatusChecks"), "open|" + Rows(tree, "gCaseStatusChecks").First().Key);
            Assert.Equal("OpenCase", dialog.Fields()["ddbStatusChecks"]);
            Assert.Equal(new[] { "OPEN", "NOTICE" }, Rows(dialog, "gOpenCheckTypeStatus").Select(r => r.Value[0]));
            // Ticks the delete box of the first status row (OPEN) and posts the grid's apply in
            // one form post.
            dialog = m_web.Post(dialog, ("__EVENTTARGET", GridName(dialog, "gOpenCheckTypeStatus")), ("__EVENTARGUMENT", "apply"),
                (GridName(dialog, "gOpenCheckTypeStatus") + "$d$" + Rows(dialog, "gOpenCheckTypeStatus").First().Key, "on"));
            dialog = AddRow(dialog, "gOpenCheckTypeStatus", "CLOSED");
            // The dialog is closed, not saved; the statuses must still read NOTICE, CLOSED when
            // the check is opened again.
            tree = m_web.Post(dialog, ("btnClose", "Close"));
            dialog = m_web.PostBack(tree, GridName(tree, "gCaseStatusChecks"), "open|" + Rows(tree, "gCaseStatusChecks").First().Key);
            Assert.Equal(new[] { "NOTICE", "CLOSED" }, Rows(dialog, "gOpenCheckTypeStatus").Select(r => r.Value[0]));
            tree = m_web.Post(dialog, ("btnClose", "Close"));

            // Deletes the first check. Only the second remains, with its CLOSED, NOTICE statuses.
            tree = m_web.Post(tree, ("__EVENTTARGET", GridName(tree, "gCaseStatusChecks")), ("__EVENTARGUMENT", "apply"),
                (GridName(tree, "gCaseStatusChecks") + "$d$" + Rows(tree, "gCaseStatusChecks").First().Key, "on"));
            Assert.Single(Rows(tree, "gCaseStatusChecks"));
            dialog = m_web.PostBack(tree, GridName(tree, "gCaseStatusChecks"), "open|" + Rows(tree, "gCaseStatusChecks").Single().Key);
            Assert.Equal(new[] { "CLOSED", "NOTICE" }, Rows(dialog, "gOpenCheckTypeStatus").Select(r => r.Value[0]));
        }

        [Fact]
        public void ConditionChecksTakeTheCaseTypesConditionTypes()
        {
            WebPage tree = CaseTypeWithMilestones("MSCONDITIONS", "INTAKE");
            // At this point only the case type's "Conditions" node exists, since INTAKE has not
            // been expanded yet.
            tree = m_web.SelectNode(tree, Tree, NodeId(tree, "Conditions"));
            string types = GridName(tree, "gridConditionTypes");
            // Columns 1 and 2 of the condition type grid's new row take the code and the
            // description.
            tree = m_web.Post(tree, ("__EVENTTARGET", types), ("__EVENTARGUMENT", "apply"), (types + "$n$1", "SMOKE"), (types + "$n$2", "Smoke detector"));
            tree = m_web.Post(tree, ("__EVENTTARGET", types), ("__EVENTARGUMENT", "apply"), (types + "$n$1", "RAIL"), (types + "$n$2", "Railing"));
            tree = m_web.ExpandNode(tree, Tree, NodeId(tree, "INTAKE"));
            tree = m_web.SelectNode(tree, Tree, NodeId(tree, "Status Checks"));

            // A condition type of the new check is typed or picked from the case type's ones.
            WebPage dialog = NewCheck(tree, "AllConditions");
            // The condition type grid takes the code in column 1 of its new row.
            dialog = AddRow(dialog, "gCheckTypeCond", "SMOKE", 1);
            dialog = AddRow(dialog, "gCheckTypeCond", "SMOKE", 1);
            Assert.Contains("Found existing Condition Type and Approval Code check", dialog.Text);
            dialog = AddRow(dialog, "gCheckTypeCond", "NONE", 1);
            Assert.Contains("Invalid value for Condition Type", dialog.Text);
            // Only the first SMOKE row is kept, and its description is filled in from the case
            // type's condition types.
            Assert.Equal(new[] { "SMOKE|Smoke detector" }, Rows(dialog, "gCheckTypeCond").Select(r => r.Value[0] + "|" + r.Value[1]));
            string conditions = GridName(dialog, "gCheckTypeCond");
            // The "popup|rowKey|1" event opens the picker for column 1 of the existing row.
            WebPage popup = m_web.PostBack(dialog, conditions, "popup|" + Rows(dialog, "gCheckTypeCond").Single().Key + "|1");
            string picked = Rows(popup, "gdPicker").Single(r => r.Value[0] == "RAIL").Key;
            dialog = m_web.Post(popup, ("gdPicker$sel", picked), ("btnSelect", "Select"));
            // The picked RAIL is written to the row only after this separate apply postback.
            dialog = m_web.PostBack(dialog, conditions, "apply");
            Assert.Equal(new[] { "RAIL|Railing" }, Rows(dialog, "gCheckTypeCond").Select(r => r.Value[0] + "|" + r.Value[1]));
            tree = m_web.Post(dialog, ("btnSave", "Save"));

            // After the save the check is opened again to show that the picked condition type was
            // stored.
            dialog = m_web.PostBack(tree, GridName(tree, "gCaseStatusChecks"), "open|" + Rows(tree, "gCaseStatusChecks").Single().Key);
            Assert.Equal("AllConditions", dialog.Fields()["ddbStatusChecks"]);
            Assert.Equal(new[] { "RAIL|Railing" }, Rows(dialog, "gCheckTypeCond").Select(r => r.Value[0] + "|" + r.Value[1]));
        }

        [Fact]
        public void HearingRowsOfANewCheckCanBeRemovedBeforeItIsSaved()
        {
            WebPage tree = CaseTypeWithMilestones("MSHEARINGS", "INTAKE");
            tree = m_web.SelectNode(tree, Tree, NodeId(tree, "Hearings"));
            // The hearing grid's "add" event opens the hearing type form; saving it returns to the
            // tree.
            WebPage template = m_web.PostBack(tree, GridName(tree, "gdHearingTypeListAddOn"), "add");
            tree = m_web.Post(template, ("ebHearingType", "BOARD"), ("ebName", "Board hearing"), ("btnSave", "Save"));
            tree = m_web.ExpandNode(tree, Tree, NodeId(tree, "INTAKE"));
            tree = m_web.SelectNode(tree, Tree, NodeId(tree, "Status Checks"));

            WebPage dialog = NewCheck(tree, "Hearing");
            dialog = AddRow(dialog, "gdCheckHearing", "BOARD");
            Assert.Equal(new[] { "BOARD|Board hearing" }, Rows(dialog, "gdCheckHearing").Select(r => r.Value[0] + "|" + r.Value[1]));
            string hearings = GridName(dialog, "gdCheckHearing");
            // The only hearing row is deleted before the check is ever saved, which must leave the
            // grid empty.
            dialog = m_web.Post(dialog, ("__EVENTTARGET", hearings), ("__EVENTARGUMENT", "apply"), (hearings + "$d$" + Rows(dialog, "gdCheckHearing").Single().Key, "on"));
            Assert.Empty(Rows(dialog, "gdCheckHearing"));
            // BOARD is added again and the check saved, so it holds exactly one hearing row.
            tree = m_web.Post(AddRow(dialog, "gdCheckHearing", "BOARD"), ("btnSave", "Save"));

            dialog = m_web.PostBack(tree, GridName(tree, "gCaseStatusChecks"), "open|" + Rows(tree, "gCaseStatusChecks").Single().Key);
            Assert.Equal(new[] { "BOARD" }, Rows(dialog, "gdCheckHearing").Select(r => r.Value[0]));
        }

        [Fact]
        public void RowsOfASavedCheckTakeAChangedCodeHearingTypeAndResult()
        {
            WebPage tree = CaseTypeWithMilestones("MSEDITS", "INTAKE");
            tree = m_web.SelectNode(tree, Tree, NodeId(tree, "Hearings"));
            WebPage template = m_web.PostBack(tree, GridName(tree, "gdHearingTypeListAddOn"), "add");
            tree = m_web.Post(template, ("ebHearingType", "PANEL"), ("ebName", "Panel hearing"), ("btnSave", "Save"));
            tree = m_web.Post(m_web.PostBack(tree, GridName(tree, "gdHearingTypeListAddOn"), "add"), ("ebHearingType", "COURT"), ("ebName", "Court hearing"), ("btnSave", "Save"));
            tree = m_web.ExpandNode(tree, Tree, NodeId(tree, "INTAKE"));
            tree = m_web.SelectNode(tree, Tree, NodeId(tree, "Status Checks"));
            // First check: OpenCase with NOTICE, so OpenCheck index 0 opens it later.
            tree = m_web.Post(AddRow(NewCheck(tree, "OpenCase"), "gOpenCheckTypeStatus", "NOTICE"), ("btnSave", "Save"));
            WebPage dialog = NewCheck(tree, "Hearing");
            string hearings = GridName(dialog, "gdCheckHearing");
            // Fills column 0 with the hearing type and column 2 with the result in one new-row
            // apply; this check becomes row 1 of the check list.
            dialog = m_web.Post(dialog, ("__EVENTTARGET", hearings), ("__EVENTARGUMENT", "apply"), (hearings + "$n$0", "PANEL"), (hearings + "$n$2", "DISMISSED"));
            tree = m_web.Post(dialog, ("btnSave", "Save"));

            dialog = EditRow(OpenCheck(tree, 0), "gOpenCheckTypeStatus", 0, "CLOSED");
            Assert.Equal("CLOSED", Rows(dialog, "gOpenCheckTypeStatus").Single().Value[0]);
            dialog = OpenCheck(m_web.Post(dialog, ("btnClose", "Close")), 1);
            hearings = GridName(dialog, "gdCheckHearing");
            // The field name of an existing cell is the grid name, "$c$", the row key and "$",
            // followed by the column number.
            string row = hearings + "$c$" + Rows(dialog, "gdCheckHearing").Single().Key + "$";
            // Column 0 changes to COURT and column 2 is cleared, both in one apply on the saved
            // check.
            dialog = m_web.Post(dialog, ("__EVENTTARGET", hearings), ("__EVENTARGUMENT", "apply"), (row + "0", "COURT"), (row + "2", ""));
            Assert.Equal(new[] { "COURT", "" }, Rows(dialog, "gdCheckHearing").Select(r => new[] { r.Value[0], r.Value[2] }).Single());
            tree = m_web.Post(dialog, ("btnClose", "Close"));

            // Both checks are reopened after Close to show the row edits were stored without a
            // Save.
            dialog = OpenCheck(tree, 0);
            Assert.Equal("CLOSED", Rows(dialog, "gOpenCheckTypeStatus").Single().Value[0]);
            dialog = OpenCheck(m_web.Post(dialog, ("btnClose", "Close")), 1);
            Assert.Equal(new[] { "COURT", "" }, Rows(dialog, "gdCheckHearing").Select(r => new[] { r.Value[0], r.Value[2] }).Single());
        }

        [Fact]
        public void FormulasArePickedForTheNextMilestoneAndForACheck()
        {
            // No milestones are passed, so the params array is empty and no milestone is created
            // here.
            WebPage tree = CaseTypeWithMilestones("MSFORMULAS");
            WebPage dialog = Choose(tree, "Milestones", "Create a Milestone");
            WebPage popup = m_web.PostBack(dialog, "ebNextStateFormula", "popup");
            // The formula lookup lists formulas in CalcGrid; the row is picked by its first cell
            // and confirmed with button1.
            dialog = m_web.Post(popup, ("CalcGrid$sel", Rows(popup, "CalcGrid").Single(r => r.Value[0] == "Compliance Reached").Key), ("button1", "Select"));
            tree = m_web.Post(dialog, ("ebProcessState", "INTAKE"), ("btnSave", "Save"));
            dialog = Choose(tree, "INTAKE", "Open Milestone");
            Assert.Equal("Compliance Reached", dialog.Fields()["ebNextStateFormula"]);
            tree = m_web.Post(dialog, ("btnCancel", "Cancel"));

            tree = m_web.ExpandNode(tree, Tree, NodeId(tree, "INTAKE"));
            tree = m_web.SelectNode(tree, Tree, NodeId(tree, "Status Checks"));
            dialog = NewCheck(tree, "Formula");
            // The formula field's full name, inside its user control, is the one form key ending
            // in ebCaseCheckFormula.
            string formula = dialog.Fields().Keys.Single(k => k.EndsWith("ebCaseCheckFormula"));
            popup = m_web.PostBack(dialog, formula, "popup");
            dialog = m_web.Post(popup, ("CalcGrid$sel", Rows(popup, "CalcGrid").Single(r => r.Value[0] == "All Fees Paid").Key), ("button1", "Select"));
            tree = m_web.Post(dialog, ("btnSave", "Save"));
            dialog = m_web.PostBack(tree, GridName(tree, "gCaseStatusChecks"), "open|" + Rows(tree, "gCaseStatusChecks").Single().Key);
            Assert.Equal("All Fees Paid", dialog.Fields()[formula]);

            // A formula's name may be typed as well.
            tree = m_web.Post(dialog, ("btnClose", "Close"));
            // The name is typed in lower case. The reopened check below shows it as "No Open
            // Violations", so the typed text is matched to the stored formula name.
            tree = m_web.Post(NewCheck(tree, "Formula"), (formula, "no open violations"), ("btnSave", "Save"));
            // Last is the check just saved, since new checks are listed after the earlier ones.
            dialog = m_web.PostBack(tree, GridName(tree, "gCaseStatusChecks"), "open|" + Rows(tree, "gCaseStatusChecks").Last().Key);
            Assert.Equal("No Open Violations", dialog.Fields()[formula]);
        }

        /// <summary>A new manager with the case type's node expanded.</summary>
        private WebPage OpenCaseType(string caseType)
        {
            WebPage tree = m_web.OpenApplet("CaseWorkflowManagerApplet");
            // The case types folder is expanded by its raw node ID "treeNodeCaseTypes".
            tree = m_web.ExpandNode(tree, Tree, "treeNodeCaseTypes");
            // The case type node is found by text equal to the code followed by " -", the text
            // these tests' case types get since none is given a description.
            return m_web.ExpandNode(tree, Tree, NodeId(tree, caseType + " -"));
        }

        /// <summary>Creates the case type and its milestones through the manager.</summary>
        private WebPage CaseTypeWithMilestones(string caseType, params string[] milestones)
        {
            WebPage tree = m_web.OpenApplet("CaseWorkflowManagerApplet");
            // Only the code is typed, and each milestone after it is created through the
            // "Milestones" node's menu.
            tree = m_web.Post(Choose(tree, "Case Types", "Create Case Type"), ("ebCaseType", caseType), ("btnSave", "Save"));
            tree = m_web.ExpandNode(tree, Tree, NodeId(tree, caseType + " -"));
            foreach (string milestone in milestones)
                tree = m_web.Post(Choose(tree, "Milestones", "Create a Milestone"), ("ebProcessState", milestone), ("btnSave", "Save"));
            return tree;
        }

        /// <summary>Opens a new status check of the milestone whose checks are shown and chooses its check type.</summary>
        private WebPage NewCheck(WebPage tree, string checkType)
        {
            // The add button shares the grid's form prefix, so its name is the grid name with the
            // grid ID swapped for btnAddStatusCheck.
            WebPage dialog = m_web.Post(tree, (GridName(tree, "gCaseStatusChecks").Replace("gCaseStatusChecks", "btnAddStatusCheck"), "Add Status Check"));
            // Posts the drop-down change as its own postback event, which switches the dialog to
            // that check type's grids.
            return m_web.Post(dialog, ("__EVENTTARGET", "ddbStatusChecks"), ("__EVENTARGUMENT", ""), ("ddbStatusChecks", checkType));
        }

        /// <summary>Opens the status check shown in the row with the index.</summary>
        private WebPage OpenCheck(WebPage tree, int index)
        {
            // The index counts rows in the order Rows reads them from the check list.
            return m_web.PostBack(tree, GridName(tree, "gCaseStatusChecks"), "open|" + Rows(tree, "gCaseStatusChecks")[index].Key);
        }

        /// <summary>Types the value into the column of the grid's first row and applies it.</summary>
        private WebPage EditRow(WebPage page, string grid, int column, string value)
        {
            string name = GridName(page, grid);
            // Edits one column of the first existing row through its "$c$" cell name with the
            // "apply" event.
            return m_web.Post(page, ("__EVENTTARGET", name), ("__EVENTARGUMENT", "apply"), (name + "$c$" + Rows(page, grid).First().Key + "$" + column, value));
        }

        /// <summary>Types the value into the column of the grid's empty row and applies it.</summary>
        private WebPage AddRow(WebPage page, string grid, string value, int column = 0)
        {
            string name = GridName(page, grid);
            // Only the given column of the new row is filled; column defaults to 0, and the
            // condition grid uses 1.
            return m_web.Post(page, ("__EVENTTARGET", name), ("__EVENTARGUMENT", "apply"), (name + "$n$" + column, value));
        }

        /// <summary>The milestone nodes shown (those of the one expanded case type).</summary>
        private static IEnumerable<string> Milestones(WebPage page)
        {
            // Milestone node arguments start with "select|PS@". ToList takes the texts at once, in
            // tree order.
            return page.TreeNodeLinks(Tree).Where(l => l.Argument.StartsWith("select|PS@")).Select(l => l.Text).ToList();
        }

        /// <summary>The ID of the last tree node with the text.</summary>
        private static string NodeId(WebPage page, string node)
        {
            // Substring(7) drops "select|", leaving node IDs such as "PS@" plus the milestone key.
            return page.TreeNodeLinks(Tree).Last(l => l.Text == node).Argument.Substring(7);
        }

        private WebPage Choose(WebPage page, string node, string command)
        {
            // Single throws unless the node's menu has exactly one item with this text.
            return m_web.PostBack(page, page.TreeMenu(Tree, NodeId(page, node)).Single(l => l.Text == command));
        }

        /// <summary>The form name of a grid (its ID inside the user controls it sits in).</summary>
        private static string GridName(WebPage page, string grid)
        {
            // Finds the grid's "$rows" field and keeps the name before "$rows", so the user
            // control prefixes come with it; HtmlDecode undoes entity escaping in the attribute.
            // If nothing matches, the result is empty.
            return HttpUtility.HtmlDecode(Regex.Match(page.Html, "name=\"([^\"]*" + grid + ")\\$rows\"").Groups[1].Value);
        }

        /// <summary>The rows of a grid: row ID and the shown cells' texts (an editable cell's value).</summary>
        private static List<KeyValuePair<string, string[]>> Rows(WebPage page, string grid)
        {
            // Takes the inner HTML of the table whose id ends with the grid ID.
            string table = Regex.Match(page.Html, "<table[^>]*id=\"[^\"]*" + grid + "\"[^>]*>(.*?)</table>", RegexOptions.Singleline).Groups[1].Value;
            // Only rows whose first cell is a radio button count, so the header and the empty new
            // row are left out. The radio's value becomes the row key.
            return Regex.Matches(table, "<tr[^>]*><td><input type=\"radio\"[^>]* value=\"([^\"]*)\"[^>]*/></td>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>()
                .Select(row => new KeyValuePair<string, string[]>(row.Groups[1].Value, Regex.Matches(row.Groups[2].Value, "<td>(.*?)</td>", RegexOptions.Singleline).Cast<Match>()
                    .Select(cell => cell.Groups[1].Value).Where(cell => !cell.Contains("type=\"checkbox\""))
                    .Select(cell => HttpUtility.HtmlDecode(cell.Contains("<input") ? Regex.Match(cell, "value=\"([^\"]*)\"").Groups[1].Value : Regex.Replace(cell, "<[^>]+>", "")).Trim())
                    .ToArray()))
                .ToList();
        }
    }
}
