/*
 * Plays the case type views of the workflow manager: constraints, code violation groups, fee types
 * of each class, milestone fees and constraints, and hearing types. CreateCaseType opens a fresh
 * manager, creates a type and expands its node, and Select picks a child node by its text.
 * GridAction posts back to a grid in the view swapped into the tree page, whose control names
 * start with uccTypesView$. Apply posts the given cell values together with the grid's apply
 * event. Row ids, select names and option values are pulled from the HTML by regexes, so the tests
 * depend on the grids' exact markup, including the &#39; escaping in their postback scripts.
 */
namespace Welririx.CDR.CodeEnforcement.Tests
{
    using System.Linq;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>The constraints, code violation groups, fee types and hearing types of a case type, played in the running program.</summary>
    public class FeeWebTests : IClassFixture<HostFixture>
    {
        /// <summary>
        /// The workflow manager's tree control, used by the node helpers below.
        /// </summary>
        private const string Tree = "trProcessManagerTree";
        private readonly WebSession m_web;

        public FeeWebTests(HostFixture host)
        {
            m_web = new WebSession(host.Root);
        }

        [Fact]
        public void SetACaseTypeConstraint()
        {
            // A constraint row is a label cell followed directly by a select; the test expects
            // exactly these three labels, in this order.
            WebPage tree = Select(CreateCaseType("FEECON"), "Constraints");
            Assert.Equal(new[] { "Case Description", "Description or Default Text", "Billing Accounts" },
                Regex.Matches(tree.Html, "<td>([^<]*)</td><td><select").Cast<Match>().Select(m => m.Groups[1].Value));
            // The constraints are only changed: no row to add, no box to delete.
            Assert.DoesNotContain("gConstraintsGrid$n$", tree.Html);
            Assert.DoesNotContain("gConstraintsGrid$d$", tree.Html);

            // The name of the select in the Case Description row, which Apply posts the chosen
            // value under.
            string setting = Regex.Match(tree.Html, "<td>Case Description</td><td><select name=\"([^\"]+)\"").Groups[1].Value;
            // Option turns the visible text Not Present into the option value to post.
            tree = Apply(tree, "gConstraintsGrid", (setting, Option(tree, "Case Description", "Not Present")));

            // Shown again from the stored constraints, once per constraint.
            tree = Select(Select(tree, "Code Violation Groups"), "Constraints");
            // The row is shown once even after a save.
            Assert.Single(Regex.Matches(tree.Html, "<td>Case Description</td>"));
            // Reads the text of the option marked selected in the Case Description list.
            Assert.Equal("Not Present", Regex.Match(tree.Html, "<td>Case Description</td><td><select[^>]*>.*?<option [^>]*selected=\"selected\">([^<]*)<", RegexOptions.Singleline).Groups[1].Value);
        }

        [Fact]
        public void LinkCodeViolationGroups()
        {
            WebPage tree = Select(CreateCaseType("FEECVG"), "Code Violation Groups");
            // A new link row with a group code in column 0 and a date in column 1.
            tree = Apply(tree, "grCaseTypeCVGrps", ("uccTypesView$grCaseTypeCVGrps$n$0", "PROPERTY"), ("uccTypesView$grCaseTypeCVGrps$n$1", "1/1/2026"));
            // Column 0 inputs of existing rows hold the linked group codes.
            Assert.Equal(new[] { "PROPERTY" }, CellValues(tree, "grCaseTypeCVGrps", 0));

            // Linking the same group again is refused with a message.
            tree = Apply(tree, "grCaseTypeCVGrps", ("uccTypesView$grCaseTypeCVGrps$n$0", "PROPERTY"));
            Assert.Contains("Unable to add Code Violation Group. The Case Type already exists in Code Violation Group PROPERTY.", tree.Text);
            tree = Apply(tree, "grCaseTypeCVGrps", ("uccTypesView$grCaseTypeCVGrps$n$0", "NOPE"));
            Assert.Contains("Could not find Code Violation Group NOPE.", tree.Text);

            // The name of the first existing row's code cell; posting ZONING into it replaces the
            // linked group.
            string cell = Regex.Match(tree.Html, "name=\"(uccTypesView\\$grCaseTypeCVGrps\\$c\\$\\d+\\$0)\"").Groups[1].Value;
            tree = Apply(tree, "grCaseTypeCVGrps", (cell, "ZONING"));
            // Leaving the view and coming back shows only ZONING, so the change was stored.
            tree = Select(Select(tree, "Constraints"), "Code Violation Groups");
            Assert.Equal(new[] { "ZONING" }, CellValues(tree, "grCaseTypeCVGrps", 0));
        }

        [Fact]
        public void AddUpdateAndDeleteAStandardFeeType()
        {
            WebPage tree = CreateCaseType("FEESTD");
            // Fees must be expanded before its Standard node can be selected.
            tree = m_web.ExpandNode(tree, Tree, tree.TreeNodeId(Tree, "Fees"));
            tree = Select(tree, "Standard");

            // A library fee of another class is refused in the dialog.
            WebPage dialog = GridAction(tree, "gridFeeTypes", "add");
            Assert.Contains("/CaseFeeStandard.aspx", dialog.Url.AbsolutePath);
            // CE200 is refused under Standard, and the dialog stays open with the message.
            dialog = m_web.Post(dialog, ("ebFeeCode", "CE200"), ("btnSave", "Save"));
            Assert.Contains("/CaseFeeStandard.aspx", dialog.Url.AbsolutePath);
            Assert.Contains("The fee code is not a fee library type of this fee class.", dialog.Text);

            // The condition formula is picked from the formula popup.
            WebPage formulas = m_web.PostBack(dialog, "ebConditionFormula", "popup");
            // The first formula row of the popup: group 1 is its row id, group 2 its name.
            Match formula = Regex.Match(formulas.Html, "name=\"CalcGrid\\$sel\" value=\"(\\d+)\"/></td><td>([^<]+)</td>");
            dialog = m_web.Post(formulas, ("CalcGrid$sel", formula.Groups[1].Value), ("button1", "Select"));
            Assert.Equal(formula.Groups[2].Value, dialog.Fields()["ebConditionFormula"]);

            // A valid code saves and returns to the tree, whose row shows the code with its fee
            // description.
            tree = m_web.Post(dialog, ("ebFeeCode", "CE100"), ("btnSave", "Save"));
            Assert.Contains("CE100 Administrative Fee", tree.Text);

            // Adding CE100 a second time stops in the dialog with a message ending in already
            // exists.
            dialog = m_web.Post(GridAction(tree, "gridFeeTypes", "add"), ("ebFeeCode", "CE100"), ("btnSave", "Save"));
            Assert.Contains("already exists.", dialog.Text);
            tree = m_web.Post(dialog, ("btnCancel", "Cancel"));

            // The open postback sits in an onclick script, so its quotes appear as &#39; in the
            // HTML.
            string row = Regex.Match(tree.Html, "gridFeeTypes&#39;,&#39;open\\|(\\d+)").Groups[1].Value;
            dialog = GridAction(tree, "gridFeeTypes", "open|" + row);
            Assert.Equal("CE100", dialog.Fields()["ebFeeCode"]);
            // Reopening the fee shows both the stored code and the picked formula.
            Assert.Equal(formula.Groups[2].Value, dialog.Fields()["ebConditionFormula"]);
            tree = m_web.Post(dialog, ("ebExpireDate", "12/31/2030"), ("btnSave", "Save"));
            Assert.Contains("2030", tree.Text);

            // The delete box's name gives the id of the fee's row.
            row = Regex.Match(tree.Html, "gridFeeTypes\\$d\\$(\\d+)").Groups[1].Value;
            tree = Apply(tree, "gridFeeTypes", ("uccTypesView$gridFeeTypes$d$" + row, "on"));
            Assert.DoesNotContain("CE100", tree.Text);
        }

        [Fact]
        public void AddFeesOfEachClass()
        {
            WebPage tree = CreateCaseType("FEEKIND");
            tree = m_web.ExpandNode(tree, Tree, tree.TreeNodeId(Tree, "Fees"));
            // An at-cost fee CE200 used for Inspection, checked again further down.
            tree = m_web.Post(GridAction(Select(tree, "At Cost"), "gridFeeTypes", "add"), ("ebFeeCode", "CE200"), ("ebUsedFor", "Inspection"), ("btnSave", "Save"));
            // The library popup offers the library fees of the page's class only.
            WebPage library = m_web.PostBack(GridAction(Select(tree, "Initial Deposit"), "gridFeeTypes", "add"), "ebFeeCode", "popup");
            // Row ids of every selectable row in the library popup; for Initial Deposit there is
            // exactly one.
            string[] rows = Regex.Matches(library.Html, "name=\"gResults\\$sel\" value=\"(\\d+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            Assert.Single(rows);
            // This popup's select button is named bSelect, not btnSelect.
            WebPage dialog = m_web.Post(library, ("gResults$sel", rows[0]), ("bSelect", "Select"));
            Assert.Equal("CE300", dialog.Fields()["ebFeeCode"]);
            tree = m_web.Post(dialog, ("btnSave", "Save"));
            Assert.Contains("CE300 Initial Deposit", tree.Text);
            tree = m_web.Post(GridAction(Select(tree, "Additional Deposit"), "gridFeeTypes", "add"), ("ebFeeCode", "CE400"), ("btnSave", "Save"));
            Assert.Contains("CE400 Additional Deposit", tree.Text);
            // The Additional Deposit grid shows its own fee and not the Initial Deposit one.
            Assert.DoesNotContain("CE300", tree.Text);

            // Each class has its own grid; an at-cost fee for inspections shows its inspection types.
            tree = Select(tree, "At Cost");
            // Back under At Cost, only the at-cost fee is listed.
            Assert.Contains("CE200 Abatement Cost", tree.Text);
            Assert.DoesNotContain("CE400", tree.Text);
            string row = Regex.Match(tree.Html, "gridFeeTypes&#39;,&#39;open\\|(\\d+)").Groups[1].Value;
            dialog = GridAction(tree, "gridFeeTypes", "open|" + row);
            Assert.Contains("/CaseFeeAtCost.aspx", dialog.Url.AbsolutePath);
            Assert.Equal("Inspection", dialog.Fields()["ebUsedFor"]);
            // Because the fee is used for Inspection, its dialog shows the inspection type column.
            Assert.Contains("Inspection Type Description", dialog.Text);
        }

        [Fact]
        public void LinkAnInspectionTypeToAnAtCostFee()
        {
            WebPage tree = Select(CreateCaseType("FEELINK"), "Inspections");
            // Fills the grid's new-row cell, whatever its row index, with the inspection type
            // code.
            tree = Apply(tree, "gridInspectionTypes", (Regex.Match(tree.Html, "name=\"(uccTypesView\\$gridInspectionTypes\\$n\\$\\d+)\"").Groups[1].Value, "FEELINKINSP"));
            tree = m_web.ExpandNode(tree, Tree, tree.TreeNodeId(Tree, "Fees"));
            // An at-cost fee used for Inspection, so it can link inspection types.
            tree = m_web.Post(GridAction(Select(tree, "At Cost"), "gridFeeTypes", "add"), ("ebFeeCode", "CE200"), ("ebUsedFor", "Inspection"), ("btnSave", "Save"));

            WebPage dialog = GridAction(tree, "gridFeeTypes", "open|" + Regex.Match(tree.Html, "gridFeeTypes&#39;,&#39;open\\|(\\d+)").Groups[1].Value);
            // Adding to the fee's inspection grid opens the inspection type picker.
            WebPage picker = m_web.PostBack(dialog, "uccSwapInspectionReviewView$gridFeeTypeInspection", "add");
            string row = Regex.Match(picker.Html, "name=\"gdPicker\\$sel\" value=\"(\\d+)\"/></td><td>FEELINKINSP<").Groups[1].Value;
            // Select returns to the fee dialog; its Save stores the link and returns to the tree.
            tree = m_web.Post(m_web.Post(picker, ("gdPicker$sel", row), ("btnSelect", "Select")), ("btnSave", "Save"));

            dialog = GridAction(tree, "gridFeeTypes", "open|" + Regex.Match(tree.Html, "gridFeeTypes&#39;,&#39;open\\|(\\d+)").Groups[1].Value);
            // Reopening the fee shows the linked inspection type under its column heading.
            Assert.Contains("Inspection Type Description FEELINKINSP", dialog.Text);
        }

        [Fact]
        public void AddAMilestoneFee()
        {
            WebPage tree = CreateCaseType("FEEMSFEE");
            // Link finds Create a Milestone by its exact menu postback on the Milestones node.
            WebPage dialog = m_web.PostBack(tree, Link(tree, "Create a Milestone", "menu|" + tree.TreeNodeId(Tree, "Milestones") + "|0"));
            tree = m_web.Post(dialog, ("ebProcessState", "FEEMSFEE1"), ("ebCaseStatus", "OPEN"), ("ebDisplayOrder", "1"), ("btnSave", "Save"));
            tree = m_web.ExpandNode(tree, Tree, tree.TreeNodeId(Tree, "FEEMSFEE1"));
            // The milestone's Fees node is the link whose argument starts with select|PF_;
            // Substring(7) drops select| and leaves its node id.
            string fees = tree.PostBackLinks.Single(l => l.Text == "Fees" && l.Argument.StartsWith("select|PF_")).Argument.Substring(7);
            tree = m_web.ExpandNode(tree, Tree, fees);
            // The Standard node under the milestone, told apart from the case type's Standard node
            // by the @PROCESSSTATE ending.
            tree = m_web.PostBack(tree, Tree, tree.PostBackLinks.Single(l => l.Text == "Standard" && l.Argument.EndsWith("@PROCESSSTATE")).Argument);

            dialog = GridAction(tree, "gridFeeTypes", "add");
            // Adding from a milestone's grid fills in the milestone.
            Assert.Equal("FEEMSFEE1", dialog.Fields()["ebProcessState"]);
            tree = m_web.Post(dialog, ("ebFeeCode", "CE110"), ("btnSave", "Save"));
            Assert.Contains("CE110 Reinspection Fee", tree.Text);
            tree = m_web.SelectNode(tree, Tree, fees);
            // The milestone's Fees node lists the fee with the milestone code after its
            // description.
            Assert.Contains("CE110 Reinspection Fee FEEMSFEE1", tree.Text);
        }

        [Fact]
        public void AMilestoneConstraintCarriesToLaterMilestones()
        {
            WebPage tree = CreateCaseType("FEEMS");
            // Two milestones with display orders 1 and 2.
            foreach (string order in new[] { "1", "2" })
            {
                WebPage dialog = m_web.PostBack(tree, Link(tree, "Create a Milestone", "menu|" + tree.TreeNodeId(Tree, "Milestones") + "|0"));
                tree = m_web.Post(dialog, ("ebProcessState", "FEEMS" + order), ("ebCaseStatus", "OPEN"), ("ebDisplayOrder", order), ("btnSave", "Save"));
            }
            tree = m_web.ExpandNode(tree, Tree, tree.TreeNodeId(Tree, "FEEMS1"));
            tree = m_web.ExpandNode(tree, Tree, tree.TreeNodeId(Tree, "FEEMS2"));
            // Each expanded milestone has a Constraints node whose argument starts with
            // select|PSCS_; they are kept in page order.
            string[] constraints = tree.PostBackLinks.Where(l => l.Text == "Constraints" && l.Argument.StartsWith("select|PSCS_")).Select(l => l.Argument).ToArray();
            Assert.Equal(2, constraints.Length);

            tree = m_web.PostBack(tree, Tree, constraints[0]);
            string setting = Regex.Match(tree.Html, "<td>Case Description</td><td><select name=\"([^\"]+)\"").Groups[1].Value;
            // The constraint is set on the node listed first.
            tree = Apply(tree, "gConstraintsGrid", (setting, Option(tree, "Case Description", "Not Present")));
            tree = m_web.PostBack(tree, Tree, constraints[1]);
            // The second milestone's constraints show the same Not Present choice.
            Assert.Equal("Not Present", Regex.Match(tree.Html, "<td>Case Description</td><td><select[^>]*>.*?<option [^>]*selected=\"selected\">([^<]*)<", RegexOptions.Singleline).Groups[1].Value);
        }

        [Fact]
        public void AddOpenAndDeleteAHearingType()
        {
            WebPage tree = Select(CreateCaseType("FEEHEAR"), "Hearings");
            WebPage dialog = GridAction(tree, "gdHearingTypeListAddOn", "add");
            // The add postback opens the hearing template page.
            Assert.Contains("/HearingTemplate.aspx", dialog.Url.AbsolutePath);
            tree = m_web.Post(dialog, ("ebHearingType", "FEEHEARING"), ("ebName", "Appeal hearing"), ("btnSave", "Save"));
            // Save may leave the template page open; Close then returns to the tree.
            if (tree.Url.AbsolutePath.Contains("/HearingTemplate.aspx"))
                tree = m_web.Post(tree, ("btnClose", "Close"));
            Assert.Contains("FEEHEARING Appeal hearing", tree.Text);

            // The row id comes from the open postback in the grid's script.
            string row = Regex.Match(tree.Html, "gdHearingTypeListAddOn&#39;,&#39;open\\|(\\d+)").Groups[1].Value;
            dialog = GridAction(tree, "gdHearingTypeListAddOn", "open|" + row);
            Assert.Equal("FEEHEARING", dialog.Fields()["ebHearingType"]);
            // Close leaves the opened hearing type unchanged and returns to the tree.
            tree = m_web.Post(dialog, ("btnClose", "Close"));

            row = Regex.Match(tree.Html, "gdHearingTypeListAddOn\\$d\\$(\\d+)").Groups[1].Value;
            // Ticking the row's delete box and applying removes the hearing type.
            tree = Apply(tree, "gdHearingTypeListAddOn", ("uccTypesView$gdHearingTypeListAddOn$d$" + row, "on"));
            Assert.DoesNotContain("FEEHEARING", tree.Text);
        }

        /// <summary>A new manager with a new case type of the name, its node expanded.</summary>
        private WebPage CreateCaseType(string name)
        {
            WebPage tree = m_web.OpenApplet("CaseWorkflowManagerApplet");
            // The menu postback menu|treeNodeCaseTypes|0 identifies Create Case Type.
            WebPage dialog = m_web.PostBack(tree, Link(tree, "Create Case Type", "menu|treeNodeCaseTypes|0"));
            // Only a code is posted; no description is given.
            tree = m_web.Post(dialog, ("ebCaseType", name), ("btnSave", "Save"));
            // The new node is the select| link whose text starts with the name and a space;
            // dropping select| gives the node id to expand.
            return m_web.ExpandNode(tree, Tree, tree.PostBackLinks.Single(l => l.Argument.StartsWith("select|") && l.Text.StartsWith(name + " ")).Argument.Substring(7));
        }

        private static PostBackLink Link(WebPage page, string text, string argument)
        {
            // Single fails the test unless the tree has exactly one link with this text and
            // argument.
            return page.PostBackLinks.Single(l => l.Target == Tree && l.Text == text && l.Argument == argument);
        }

        private WebPage Select(WebPage page, string node)
        {
            // TreeNodeId looks the node up by its text in the tree.
            return m_web.SelectNode(page, Tree, page.TreeNodeId(Tree, node));
        }

        /// <summary>A grid action (add, open|row, ...) of a grid in the view swapped into the tree page.</summary>
        private WebPage GridAction(WebPage page, string grid, string argument)
        {
            // Grid names are given without the view prefix, which is added here.
            return m_web.PostBack(page, "uccTypesView$" + grid, argument);
        }

        /// <summary>Posts the grid's Apply with the given cells and boxes.</summary>
        private WebPage Apply(WebPage page, string grid, params (string Name, string Value)[] values)
        {
            // The given values are posted first, followed by the event target and the apply
            // argument.
            return m_web.Post(page, values.Concat(new[] { ("__EVENTTARGET", "uccTypesView$" + grid), ("__EVENTARGUMENT", "apply") }).ToArray());
        }

        /// <summary>The value of the choice with the text in the setting list of the constraint's row.</summary>
        private static string Option(WebPage page, string constraint, string text)
        {
            // The options inside the select of the constraint's row.
            string list = Regex.Match(page.Html, "<td>" + constraint + "</td><td><select[^>]*>(.*?)</select>", RegexOptions.Singleline).Groups[1].Value;
            // The value of the option whose text is text, so an option reading <option
            // value="2">Not Present< gives 2.
            return Regex.Match(list, "<option value=\"([^\"]*)\"[^>]*>" + text + "<").Groups[1].Value;
        }

        private static string[] CellValues(WebPage page, string grid, int column)
        {
            // Values of the column's inputs in existing rows, in page order; new-row cells, named
            // with $n$, do not match the $c$ pattern.
            return Regex.Matches(page.Html, "name=\"uccTypesView\\$" + grid + "\\$c\\$\\d+\\$" + column + "\" value=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }
    }
}
