/*
 * Drives the module's web pages through a WebSession to check three pickers. Each test creates a
 * case type from the workflow manager's tree, opens a dialog under it, posts back to one box's
 * popup, and selects a row by the radio value that Rows reads from the popup's HTML. It then
 * checks the chosen value in the dialog and again after reopening, which shows the value was
 * stored. Choose, Column and SingleRow find tree commands, grid cells and row IDs in the returned
 * HTML.
 */
namespace Welririx.CDR.CodeEnforcement.Tests
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>The module's own pickers, each played through a dialog that opens it, as a user does it.</summary>
    public class PickerWebTests : IClassFixture<HostFixture>
    {
        private const string Tree = "trProcessManagerTree";
        /// <summary>
        /// Server name of the inspection grid; in the table's HTML id each '$' becomes '_', as
        /// Column relies on.
        /// </summary>
        private const string Inspections = "uccTypesView$gridInspectionTypes";
        private readonly WebSession m_web;

        public PickerWebTests(HostFixture host)
        {
            m_web = new WebSession(host.Root);
        }

        [Fact]
        public void CaseStatusIsPickedFromTheCaseTypesStatusCodes()
        {
            WebPage tree = CreateCaseType("PKSTATUS");
            WebPage dialog = Choose(tree, "Milestones", "PKSTATUS", "Create a Milestone");
            WebPage popup = m_web.PostBack(dialog, "ebCaseStatus", "popup");
            Assert.Contains("/CaseStatusCode.aspx", popup.Url.AbsolutePath);
            // Sorted so only the set of status codes is checked; the formula list below is checked
            // in the order shown.
            Assert.Equal(new[] { "CLOSED", "NOTICE", "OPEN" }, Rows(popup, "gStatusCode").Keys.OrderBy(k => k));
            dialog = m_web.Post(popup, ("gStatusCode$sel", Rows(popup, "gStatusCode")["NOTICE"]), ("button1", "Select"));
            Assert.Equal("NOTICE", dialog.Fields()["ebCaseStatus"]);
            tree = m_web.Post(dialog, ("ebProcessState", "WARNED"), ("btnSave", "Save"));

            // Reopening the saved milestone shows that the picked status was stored, not just
            // shown in the dialog.
            dialog = Choose(tree, "WARNED", "PKSTATUS", "Open Milestone");
            Assert.Equal("NOTICE", dialog.Fields()["ebCaseStatus"]);
        }

        [Fact]
        public void NextStateFormulaIsPickedFromTheEventsFormulas()
        {
            WebPage dialog = Choose(CreateCaseType("PKFORMULA"), "Milestones", "PKFORMULA", "Create a Milestone");
            WebPage popup = m_web.PostBack(dialog, "ebNextStateFormula", "popup");
            Assert.Contains("/CaseFeeSetupCalcIDPopup.aspx", popup.Url.AbsolutePath);
            Assert.Equal(new[] { "Compliance Reached", "Hearing Required" }, Rows(popup, "CalcGrid").Keys);
            dialog = m_web.Post(popup, ("CalcGrid$sel", Rows(popup, "CalcGrid")["Hearing Required"]), ("button1", "Select"));
            Assert.Equal("Hearing Required", dialog.Fields()["ebNextStateFormula"]);
            WebPage tree = m_web.Post(dialog, ("ebProcessState", "REVIEW"), ("btnSave", "Save"));

            dialog = Choose(tree, "REVIEW", "PKFORMULA", "Open Milestone");
            Assert.Equal("Hearing Required", dialog.Fields()["ebNextStateFormula"]);
        }

        [Fact]
        public void InspectionFeeIsPickedFromTheCaseTypesFees()
        {
            WebPage tree = CreateCaseType("PKFEE");
            // The Fees node is expanded and Standard selected so that the grid's add opens the fee
            // dialog.
            tree = m_web.ExpandNode(tree, Tree, tree.TreeNodeId(Tree, "Fees"));
            tree = m_web.SelectNode(tree, Tree, tree.TreeNodeId(Tree, "Standard"));
            WebPage dialog = m_web.PostBack(tree, "uccTypesView$gridFeeTypes", "add");
            tree = m_web.Post(dialog, ("ebFeeCode", "CE110"), ("btnSave", "Save"));

            tree = m_web.SelectNode(tree, Tree, tree.TreeNodeId(Tree, "Inspections"));
            // Typing into the new-row cell "$n$" plus the column index and posting apply to the
            // grid adds the inspection row.
            tree = m_web.Post(tree, (Inspections + "$n$" + Column(tree, "Inspection Type"), "PKINSP"), ("__EVENTTARGET", Inspections), ("__EVENTARGUMENT", "apply"));
            string fee = Column(tree, "Maximum Inspections Fee");
            // The argument "popup|row|column" opens the fee popup for that one cell of the
            // existing row.
            WebPage popup = m_web.PostBack(tree, Inspections, "popup|" + SingleRow(tree) + "|" + fee);
            Assert.Contains("/CaseFeeDescPopup.aspx", popup.Url.AbsolutePath);
            Assert.Equal(new[] { "CE110" }, Rows(popup, "gdFeeTypes").Keys);
            tree = m_web.Post(popup, ("gdFeeTypes$sel", Rows(popup, "gdFeeTypes")["CE110"]), ("btnSelect", "Select"));
            // The cell takes the fee's description rather than the code CE110 picked in the popup.
            Assert.Equal("Reinspection Fee", tree.Fields()[Inspections + "$c$" + SingleRow(tree) + "$" + fee]);
            // Apply stores the grid; its page is not used, since a fresh tree is opened to check
            // the stored value.
            m_web.PostBack(tree, Inspections, "apply");

            tree = OpenCaseType("PKFEE");
            tree = m_web.SelectNode(tree, Tree, tree.TreeNodeId(Tree, "Inspections"));
            Assert.Equal("Reinspection Fee", tree.Fields()[Inspections + "$c$" + SingleRow(tree) + "$" + fee]);
        }

        /// <summary>Creates the case type from the manager's tree; returns the tree with it expanded.</summary>
        private WebPage CreateCaseType(string name)
        {
            WebPage tree = m_web.OpenApplet("CaseWorkflowManagerApplet");
            WebPage dialog = m_web.PostBack(tree, tree.TreeMenu(Tree, "treeNodeCaseTypes").Single(l => l.Text == "Create Case Type"));
            tree = m_web.Post(dialog, ("ebCaseType", name), ("ebDescription", name), ("btnSave", "Save"));
            // The node text repeats the name because the name was saved as both code and
            // description.
            return m_web.ExpandNode(tree, Tree, tree.TreeNodeId(Tree, name + " - " + name));
        }

        /// <summary>A new manager's tree with the case type expanded.</summary>
        private WebPage OpenCaseType(string name)
        {
            WebPage tree = m_web.OpenApplet("CaseWorkflowManagerApplet");
            tree = m_web.ExpandNode(tree, Tree, "treeNodeCaseTypes");
            return m_web.ExpandNode(tree, Tree, tree.TreeNodeId(Tree, name + " - " + name));
        }

        /// <summary>Runs the menu command of the node with the text, the one below the case type's node.</summary>
        private WebPage Choose(WebPage tree, string node, string caseType, string command)
        {
            List<PostBackLink> links = tree.PostBackLinks.Where(l => l.Target == Tree).ToList();
            // Links keep page order, so searching from the case type's node finds the first
            // matching node below it and skips same-named nodes under case types made by other
            // tests.
            int start = links.FindIndex(l => l.Text == caseType + " - " + caseType);
            PostBackLink select = links.Skip(start).First(l => l.Argument.StartsWith("select|") && l.Text == node);
            // Seven characters is the length of "select|"; the rest is the node ID the tree menu
            // takes.
            return m_web.PostBack(tree, tree.TreeMenu(Tree, select.Argument.Substring(7)).Single(l => l.Text == command));
        }

        /// <summary>The index of the inspection grid's column with the caption: its header's place gives its cell in the row to add.</summary>
        private static string Column(WebPage tree, string caption)
        {
            string table = Regex.Match(tree.Html, "<table id=\"" + Inspections.Replace('$', '_') + "\".*?</table>", RegexOptions.Singleline).Value;
            List<string> headers = Regex.Matches(table, "<th>(.*?)</th>").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            // Fourteen is the length of "<tr><td>+</td>", so the add row's cells are read without
            // its "+" cell.
            string added = table.Substring(table.IndexOf("<tr><td>+</td>") + 14);
            // The header list still holds that first column's header, hence the minus one: with
            // headers "", "Inspection Type", "Maximum Inspections Fee", the fee is the second cell
            // after the "+" cell.
            string cell = Regex.Matches(added, "<td>(.*?)</td>").Cast<Match>().ElementAt(headers.IndexOf(caption) - 1).Value;
            // Only the digits after "$n$" in the cell's input name are returned.
            return Regex.Match(cell, "\\$n\\$(\\d+)").Groups[1].Value;
        }

        /// <summary>The row ID of the inspection grid's only row.</summary>
        private static string SingleRow(WebPage tree)
        {
            // Single throws unless the grid has exactly one row.
            return Regex.Matches(tree.Html, "name=\"" + Regex.Escape(Inspections) + "\\$sel\" value=\"([^\"]*)\"").Cast<Match>().Single().Groups[1].Value;
        }

        /// <summary>The rows of the grid: the text of the first shown cell -> the row's ID.</summary>
        private static Dictionary<string, string> Rows(WebPage page, string grid)
        {
            // Only cells whose text has no tag match; ToDictionary throws if two rows show the
            // same text.
            return Regex.Matches(page.Html, "<input type=\"radio\" name=\"" + Regex.Escape(grid) + "\\$sel\" value=\"([^\"]*)\"[^>]*/></td><td>([^<]*)</td>").Cast<Match>()
                .ToDictionary(m => System.Web.HttpUtility.HtmlDecode(m.Groups[2].Value), m => m.Groups[1].Value);
        }
    }
}
