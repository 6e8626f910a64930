/*
 * Drives the workflow manager in the running program through a WebSession to add, edit, delete and
 * price inspection, review and condition types, checking what the grids show after each post. Each
 * test makes its own case type through the dialog, then selects tree nodes whose ids are built
 * from that case type's key. Grid cells are form fields named grid$c$rowId$column, new-row cells
 * grid$n$column and delete boxes grid$d$rowId; Rows, RowId and Cell read and address them from the
 * page's fields and its $sel inputs. Selecting another list and then coming back reloads a grid,
 * so later assertions see stored rows rather than the posted form.
 */
namespace Welririx.CDR.CodeEnforcement.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>The inspection, review and condition types of a case type and of its milestones, played in the running program as a user does it.</summary>
    public class ActivityTypeWebTests : IClassFixture<HostFixture>
    {
        /// <summary>
        /// Form name of the manager's tree, used for every node select, expand and menu post.
        /// </summary>
        private const string Tree = "trProcessManagerTree";
        /// <summary>
        /// Grid control names; every cell, new-row and delete field name is built by prefixing one
        /// of these.
        /// </summary>
        private const string Inspections = "uccTypesView$gridInspectionTypes";
        private const string Reviews = "uccTypesView$gridReviewTypes";
        private const string Conditions = "uccTypesView$gridConditionTypes";
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so each test works in its own
        /// session.
        /// </summary>
        private readonly WebSession m_web;

        public ActivityTypeWebTests(HostFixture host)
        {
            // The fixture is shared by all tests of the class; only its Root is used, to start the
            // session.
            m_web = new WebSession(host.Root);
        }

        [Fact]
        public void AddEditAndDeleteInspectionTypes()
        {
            // type is the case type's key with its "@AT" suffix; node ids such as "ICAT_" + type
            // are built from it.
            WebPage tree = CreateCaseType("ATINSP", out string type);
            WebPage list = Select(tree, "ICAT_" + type);
            // Each Apply adds one row through the new-row fields: column 1 takes the code and
            // column 2 the description.
            list = Apply(list, Inspections, (Inspections + "$n$1", "INIT"), (Inspections + "$n$2", "Initial"));
            list = Apply(list, Inspections, (Inspections + "$n$1", "FOLLOW"), (Inspections + "$n$2", "Follow-up"));
            Assert.Equal(new[] { "INIT", "FOLLOW" }, Rows(list, Inspections).Select(r => r[1]));

            // A code the case type has is refused.
            list = Apply(list, Inspections, (Inspections + "$n$1", "INIT"));
            Assert.Contains("Inspection type INIT with Case type ATINSP already exists.", list.Text);
            // The refused row is not stored, so still two rows.
            Assert.Equal(2, Rows(list, Inspections).Count);
            // A row renamed to a code the case type has is refused; the next edited row of the same save is kept.
            list = Apply(list, Inspections, (Cell(list, Inspections, "INIT", 1), "FOLLOW"), (Cell(list, Inspections, "FOLLOW", 2), "Second visit"));
            Assert.Contains("Inspection Type already exists", list.Text);
            // Reloading after the error shows that INIT kept its code and that FOLLOW's new
            // description was saved in the same post.
            list = Select(Select(list, "RCAT_" + type), "ICAT_" + type);
            Assert.Equal(new[] { "INIT", "FOLLOW" }, Rows(list, Inspections).Select(r => r[1]));
            Assert.Equal("Second visit", Row(list, Inspections, "FOLLOW")[2]);

            // The formulas come from the formula popup; the description is typed; all are kept.
            list = PickFormula(list, Inspections, "INIT", 5, "Repeat Violation");
            list = PickFormula(list, Inspections, "INIT", 7, "Violation Not Corrected");
            list = PickFormula(list, Inspections, "INIT", 9, "Inspectors Of The District");
            list = PickFormula(list, Inspections, "INIT", 11, "Third Inspection");
            list = PickFormula(list, Inspections, "INIT", 19, "Failed Inspection");
            list = Apply(list, Inspections, (Cell(list, Inspections, "INIT", 2), "Initial site inspection"));
            list = Select(Select(list, "RCAT_" + type), "ICAT_" + type);
            // The row is read after a reload, so all six values come from the store.
            string[] init = Row(list, Inspections, "INIT");
            Assert.Equal(new[] { "Initial site inspection", "Repeat Violation", "Violation Not Corrected", "Inspectors Of The District", "Third Inspection", "Failed Inspection" },
                new[] { init[2], init[5], init[7], init[9], init[11], init[19] });

            // A delete box posted as "on" removes the row on Apply; the row id is read from the
            // current page.
            list = Apply(list, Inspections, (Inspections + "$d$" + RowId(list, Inspections, "FOLLOW"), "on"));
            Assert.Equal(new[] { "INIT" }, Rows(Select(list, "ICAT_" + type), Inspections).Select(r => r[1]));
        }

        [Fact]
        public void PickTheFeesOfAnInspectionType()
        {
            WebPage tree = CreateCaseType("ATFEE", out string type);
            // The fee list sits under the node "AF_" + type, and its id replaces "@AT" in the key
            // with "@APPLICATIONTYPE".
            tree = m_web.ExpandNode(tree, Tree, "AF_" + type);
            WebPage fees = Select(tree, "REGULAR_" + type.Replace("@AT", "@APPLICATIONTYPE"));
            WebPage dialog = m_web.PostBack(fees, "uccTypesView$gridFeeTypes", "add");
            // Saving the fee dialog adds CE110, then the inspection list is selected so its grid
            // is on the page.
            WebPage list = Select(m_web.Post(dialog, ("ebFeeCode", "CE110"), ("ebFeeDescription", "Reinspection Fee"), ("btnSave", "Save")), "ICAT_" + type);

            list = Apply(list, Inspections, (Inspections + "$n$1", "ROUTINE"));
            // Picking into column 13 fills 13 with the fee description and 14 with its code, as
            // the assertion below shows; picking into 16 fills 16 and 17.
            list = PickFee(list, "ROUTINE", 13);
            list = PickFee(list, "ROUTINE", 16);
            // An Apply with no typed cells posts the picked values as they stand, which saves
            // them.
            list = Apply(list, Inspections);
            string[] routine = Row(Select(list, "ICAT_" + type), Inspections, "ROUTINE");
            Assert.Equal(new[] { "Reinspection Fee", "CE110", "Reinspection Fee", "CE110" }, new[] { routine[13], routine[14], routine[16], routine[17] });
        }

        [Fact]
        public void AddEditAndDeleteReviewAndConditionTypes()
        {
            WebPage tree = CreateCaseType("ATREV", out string type);
            WebPage list = Select(tree, "RCAT_" + type);
            // Columns 9 and 10 take typed dates; they are read back with DateTime.Parse, so the
            // shown text must parse under the test machine's culture.
            list = Apply(list, Reviews, (Reviews + "$n$1", "PLAN"), (Reviews + "$n$2", "Plan review"), (Reviews + "$n$9", "02/01/2026"), (Reviews + "$n$10", "12/31/2027"));
            list = Apply(list, Reviews, (Reviews + "$n$1", "SITE"));
            list = Apply(list, Reviews, (Reviews + "$n$1", "PLAN"));
            // The duplicate message names both the code and the case type.
            Assert.Contains("Review type PLAN with Case type ATREV already exists.", list.Text);
            list = PickFormula(list, Reviews, "PLAN", 5, "Commercial Property");
            list = PickFormula(list, Reviews, "PLAN", 7, "Plan Reviewers");
            // The description edit and SITE's delete go in one Apply.
            list = Apply(list, Reviews, (Cell(list, Reviews, "PLAN", 2), "Plan check"), (Reviews + "$d$" + RowId(list, Reviews, "SITE"), "on"));
            // Single fails the test unless exactly one review type remains.
            string[] plan = Rows(Select(list, "RCAT_" + type), Reviews).Single();
            Assert.Equal(new[] { "PLAN", "Plan check", "Commercial Property", "Plan Reviewers" }, new[] { plan[1], plan[2], plan[5], plan[7] });
            Assert.Equal(new[] { new DateTime(2026, 2, 1), new DateTime(2027, 12, 31) }, new[] { DateTime.Parse(plan[9]), DateTime.Parse(plan[10]) });

            list = Select(list, "CCAT_" + type);
            list = Apply(list, Conditions, (Conditions + "$n$1", "BOND"), (Conditions + "$n$2", "Bond posted"));
            list = Apply(list, Conditions, (Conditions + "$n$1", "PERMIT"));
            list = PickFormula(list, Conditions, "BOND", 5, "Repeat Violation");
            list = Apply(list, Conditions, (Cell(list, Conditions, "BOND", 2), "Cash bond"), (Conditions + "$d$" + RowId(list, Conditions, "PERMIT"), "on"));
            string[] bond = Rows(Select(list, "CCAT_" + type), Conditions).Single();
            Assert.Equal(new[] { "BOND", "Cash bond", "Repeat Violation" }, new[] { bond[1], bond[2], bond[5] });

            // A formula blanked in one row is kept in a later row edited in the same Apply.
            list = Apply(list, Conditions, (Conditions + "$n$1", "RAIL"));
            list = PickFormula(list, Conditions, "RAIL", 5, "Repeat Violation");
            // BOND's formula cell is blanked and RAIL's description is edited in one post; RAIL's
            // formula, picked earlier, must stay.
            list = Apply(list, Conditions, (Cell(list, Conditions, "BOND", 5), ""), (Cell(list, Conditions, "RAIL", 2), "Railing"));
            list = Select(list, "CCAT_" + type);
            Assert.Equal(new[] { "", "Repeat Violation" }, new[] { Row(list, Conditions, "BOND")[5], Row(list, Conditions, "RAIL")[5] });
        }

        [Fact]
        public void TypesAddedOnAMilestoneStayWithIt()
        {
            WebPage tree = CreateCaseType("ATSTAGE", out string type);
            // The milestone is created from the menu of the "IPS_" node, whose id replaces "@AT"
            // with "@PS"; the new node's select argument, without "select|", is its own node id.
            tree = m_web.Post(m_web.PostBack(tree, Tree, "menu|IPS_" + type.Replace("@AT", "@PS") + "|0"), ("ebProcessState", "ATHEARING"), ("btnSave", "Save"));
            string stage = Link(tree, "ATHEARING").Argument.Substring("select|".Length);
            tree = m_web.ExpandNode(tree, Tree, stage);
            // The milestone's key is the node id after "PS@".
            string key = stage.Substring("PS@".Length);
            // Each pass covers one kind: the milestone's node prefix, the case type's list prefix
            // and the grid.
            foreach ((string prefix, string listPrefix, string grid) in new[] { ("PSI_", "ICAT_", Inspections), ("PSR_", "RCAT_", Reviews), ("PSC_", "CCAT_", Conditions) })
            {
                // For example, type "12@AT" and key "7" give "PSI_12@PS7".
                string node = prefix + type.Replace("@AT", "") + "@PS" + key;
                // The code is "AT" plus the prefix, for example "ATPSI_", so each kind gets a
                // distinct code.
                WebPage list = Apply(Select(tree, node), grid, (grid + "$n$1", "AT" + prefix));
                Assert.Equal(new[] { "AT" + prefix }, Rows(Select(list, node), grid).Select(r => r[1]));
                // The case type's list shows it with its milestone.
                string[] row = Rows(Select(list, listPrefix + type), grid).Single();
                // Column 3 of the case type's list holds the milestone's code.
                Assert.Equal(new[] { "AT" + prefix, "ATHEARING" }, new[] { row[1], row[3] });
                // The page from this pass is the tree that the next pass selects from.
                tree = list;
            }

            // A condition type of the case type is put on the milestone by its code, and taken off.
            WebPage conditions = Apply(Select(tree, "CCAT_" + type), Conditions, (Conditions + "$n$1", "ATLATER"));
            // Typing the milestone's code into column 3 assigns the condition type to it; blanking
            // the cell below removes it.
            conditions = Apply(conditions, Conditions, (Cell(conditions, Conditions, "ATLATER", 3), "ATHEARING"));
            conditions = Select(conditions, "CCAT_" + type);
            Assert.Equal("ATHEARING", Row(conditions, Conditions, "ATLATER")[3]);
            conditions = Apply(conditions, Conditions, (Cell(conditions, Conditions, "ATLATER", 3), ""));
            Assert.Equal("", Row(Select(conditions, "CCAT_" + type), Conditions, "ATLATER")[3]);
        }

        /// <summary>The tree after creating the case type through its dialog, expanded; type = "&lt;key&gt;@AT".</summary>
        private WebPage CreateCaseType(string name, out string type)
        {
            WebPage tree = m_web.OpenApplet("CaseWorkflowManagerApplet");
            tree = m_web.Post(m_web.PostBack(tree, Tree, "menu|treeNodeCaseTypes|0"), ("ebCaseType", name), ("ebDescription", "Activities"), ("btnSave", "Save"));
            // The new node is found by its text "name - Activities", and the key is cut from its
            // select argument after "select|TYPE_".
            type = Link(tree, name + " - Activities").Argument.Substring("select|TYPE_".Length);
            // Expanding shows the child nodes that the tests select.
            return m_web.ExpandNode(tree, Tree, "TYPE_" + type);
        }

        private WebPage Select(WebPage page, string nodeId)
        {
            return m_web.SelectNode(page, Tree, nodeId);
        }

        private static PostBackLink Link(WebPage page, string textStart)
        {
            // First fails the test when no node text starts with the given text.
            return page.TreeNodeLinks(Tree).First(l => l.Text.StartsWith(textStart));
        }

        /// <summary>The grid's Apply link, with the cells typed into the form.</summary>
        private WebPage Apply(WebPage page, string grid, params (string, string)[] cells)
        {
            // The cells are posted with __EVENTTARGET set to the grid and __EVENTARGUMENT set to
            // "apply", which is how the grid's Apply link posts back.
            return m_web.Post(page, cells.Concat(new[] { ("__EVENTTARGET", grid), ("__EVENTARGUMENT", "apply") }).ToArray());
        }

        /// <summary>The grid's rows in order: cell values by column index (hidden columns empty).</summary>
        private static List<string[]> Rows(WebPage page, string grid)
        {
            Dictionary<string, string> fields = page.Fields();
            // Columns 0 to 20 are read for each row; a missing field gives "", so array indexes
            // match grid columns.
            return RowIds(page, grid).Select(id => Enumerable.Range(0, 21)
                .Select(i => fields.TryGetValue(grid + "$c$" + id + "$" + i, out string v) ? v : "").ToArray()).ToList();
        }

        private static IEnumerable<string> RowIds(WebPage page, string grid)
        {
            // Row ids are the values of the grid's $sel inputs, in page order.
            return Regex.Matches(page.Html, "name=\"" + Regex.Escape(grid) + "\\$sel\" value=\"(\\d+)\"").Cast<Match>().Select(m => m.Groups[1].Value);
        }

        private static string RowId(WebPage page, string grid, string code)
        {
            // Single fails when the code is missing or appears in two rows.
            return RowIds(page, grid).Single(id => page.Fields()[grid + "$c$" + id + "$1"] == code);
        }

        private static string[] Row(WebPage page, string grid, string code)
        {
            return Rows(page, grid).Single(r => r[1] == code);
        }

        private static string Cell(WebPage page, string grid, string code, int column)
        {
            // For example, row id 4 and column 2 give grid$c$4$2.
            return grid + "$c$" + RowId(page, grid, code) + "$" + column;
        }

        /// <summary>The "..." of the row's cell, then the formula with the name in the popup.</summary>
        private WebPage PickFormula(WebPage page, string grid, string code, int column, string formula)
        {
            // The postback argument "popup|rowId|column" opens the popup for that cell.
            WebPage popup = m_web.PostBack(page, grid, "popup|" + RowId(page, grid, code) + "|" + column);
            Assert.Contains("/CaseFeeSetupCalcIDPopup.aspx", popup.Url.AbsolutePath);
            // The formula's row value is taken from the input in the cell just before the
            // formula's name.
            string row = Regex.Match(popup.Html, "value=\"(\\d+)\"/></td><td>" + Regex.Escape(formula) + "</td>").Groups[1].Value;
            return m_web.Post(popup, ("CalcGrid$sel", row), ("button1", "Select"));
        }

        /// <summary>The "..." of the row's fee cell, then the case type's only fee in the popup.</summary>
        private WebPage PickFee(WebPage page, string code, int column)
        {
            // The fee popup must list CE110, and the Single in the next call requires exactly one
            // fee row.
            WebPage popup = m_web.PostBack(page, Inspections, "popup|" + RowId(page, Inspections, code) + "|" + column);
            Assert.Contains("CE110 Reinspection Fee", popup.Text);
            return m_web.Post(popup, ("gdFeeTypes$sel", RowIds(popup, "gdFeeTypes").Single()), ("btnSelect", "Select"));
        }
    }
}
