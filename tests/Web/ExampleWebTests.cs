/*
 * Exercises two pickers through PickerExampleApplet: the filter code picker for inspection results
 * and the check type picker for a milestone's condition types. Each test first sets up data
 * through other applets: case types, type rows and a milestone in the workflow manager, result
 * codes, and filter groups in the filter code type manager. It then posts the example form to open
 * a picker and reads the picker's rows from its HTML. Finally it posts Select to return to the
 * example page, which shows the picked value. Rows are found by regexes on the exact markup of the
 * grids.
 */
namespace Welririx.CDR.CodeEnforcement.Tests
{
    using System.Linq;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>The pickers other modules open, played through the start page's example (PickerExampleApplet) as a user does it.</summary>
    public class ExampleWebTests : IClassFixture<HostFixture>
    {
        /// <summary>
        /// The workflow manager's tree control.
        /// </summary>
        private const string Tree = "trProcessManagerTree";
        /// <summary>
        /// The filter code type manager's group tree, which the filter code test builds its group
        /// in.
        /// </summary>
        private const string Groups = "trFilterGroupTree";
        private readonly WebSession m_web;

        public ExampleWebTests(HostFixture host)
        {
            m_web = new WebSession(host.Root);
        }

        [Fact]
        public void FilterCodePickerListsTheCodesOfTheInspectionTypesGroups()
        {
            // Case type EXGRADE with inspection type GRINIT; OpenFilterCodePicker asks for exactly
            // these two.
            AddTypeRow(CreateCaseType("EXGRADE", "ICAT_"), "uccTypesView$gridInspectionTypes", "GRINIT");
            WebPage results = m_web.OpenApplet("CaseInspectionResultCodeSetupApplet");
            foreach (string code in new[] { "PASS", "FAIL", "REINSP" })
                results = m_web.Post(m_web.Post(results, ("btnAdd", "Add")), ("ebResultCode", code), ("btnSave", "Save"));

            WebPage groups = m_web.OpenApplet("CaseFilterCodeTypeManagerApplet");
            // Creates the group Field Checks under the Inspection - Result node of the group tree.
            groups = m_web.Post(m_web.PostBack(groups, groups.TreeCommand(Groups, "Inspection - Result", "Create a group")), ("ebGroupName", "Field Checks"), ("btnSave", "Save"));
            groups = m_web.ExpandNode(groups, Groups, groups.TreeNodeId(Groups, "Field Checks"));
            // The group's Inspection Type child holds the grid that links the group to inspection
            // types.
            groups = m_web.SelectNode(groups, Groups, groups.TreeNodeId(Groups, "Inspection Type"));
            // The Add link is found by the ending of its target name and its text.
            WebPage types = m_web.PostBack(groups, groups.PostBackLinks.Single(l => l.Target.EndsWith("grInspectionTypeGroupLink") && l.Text == "Add"));
            // The picker row whose first text cell is GRINIT; the row id is the digits in the
            // radio's value.
            groups = m_web.Post(types, ("gdPicker$sel", Regex.Match(types.Html, "value=\"(\\d+)\"/></td><td>GRINIT<").Groups[1].Value), ("btnSelect", "Select"));
            groups = m_web.SelectNode(groups, Groups, groups.TreeNodeId(Groups, "Result"));
            // The Apply link's target and argument are reused below to post each code into the
            // grid's new-row cell $n$0.
            PostBackLink apply = groups.PostBackLinks.Single(l => l.Target.EndsWith("grInspectionResultGroupLink") && l.Text == "Apply");
            foreach (string code in new[] { "PASS", "FAIL" })
                groups = m_web.Post(groups, (apply.Target + "$n$0", code), ("__EVENTTARGET", apply.Target), ("__EVENTARGUMENT", apply.Argument));

            WebPage picker = OpenFilterCodePicker();
            Assert.Contains("/CaseFilterInspectionResultPopup.aspx", picker.Url.AbsolutePath);
            // Sorting makes the comparison independent of the order the picker lists its rows in.
            Assert.Equal(new[] { "FAIL", "PASS" }, Codes(picker).OrderBy(c => c));
            // Apply with nothing changed changes no row.
            picker = m_web.PostBack(picker, "gFilterCodePopup", "apply");
            // No wx-message block in the page means the apply raised no message.
            Assert.DoesNotContain("wx-message", picker.Html);
            // Select with no row chosen leaves the picker open.
            picker = m_web.Post(picker, ("btnSelect", "Select"));
            Assert.Contains("/CaseFilterInspectionResultPopup.aspx", picker.Url.AbsolutePath);
            // The picker's code cells are inputs, so the FAIL row is found through the value of
            // the input that follows its radio.
            WebPage example = m_web.Post(picker, ("gFilterCodePopup$sel", Regex.Match(picker.Html, "sel\" value=\"(\\d+)\"/></td><td><input [^>]*value=\"FAIL\"").Groups[1].Value), ("btnSelect", "Select"));
            Assert.Contains("/PickerExample.aspx", example.Url.AbsolutePath);
            Assert.Contains("Picked: FAIL", example.Text);

            // A group that shows all codes opens the picker on every inspection result.
            groups = m_web.ExpandNode(m_web.OpenApplet("CaseFilterCodeTypeManagerApplet"), Groups, "CAT_IRRoot");
            // The group's show-all-codes box is ticked and saved.
            m_web.Post(m_web.PostBack(groups, groups.TreeCommand(Groups, "Field Checks", "Modify Field Checks")), ("cbShowAllCode", "on"), ("btnSave", "Save"));
            picker = OpenFilterCodePicker();
            // With show all codes on, REINSP is listed too, though it was never linked to the
            // group.
            Assert.Equal(new[] { "FAIL", "PASS", "REINSP" }, Codes(picker).OrderBy(c => c));

            // A code added in the picker with its date cells left empty is saved without dates.
            picker = m_web.Post(picker, ("gFilterCodePopup$n$0", "HOLD"), ("__EVENTTARGET", "gFilterCodePopup"), ("__EVENTARGUMENT", "apply"));
            Assert.DoesNotContain("wx-message", picker.Html);
            // A fresh picker lists HOLD, so the new row was stored.
            Assert.Equal(new[] { "FAIL", "HOLD", "PASS", "REINSP" }, Codes(OpenFilterCodePicker()).OrderBy(c => c));
        }

        [Fact]
        public void CheckTypePickerListsTheMilestonesConditionTypes()
        {
            // The returned page has the case type's CCAT_ folder selected, and its grid takes
            // condition types.
            WebPage tree = CreateCaseType("EXFENCE", "CCAT_");
            // FENCE and DRAIN are both added to the same condition type grid.
            tree = AddTypeRow(AddTypeRow(tree, "uccTypesView$gridConditionTypes", "FENCE"), "uccTypesView$gridConditionTypes", "DRAIN");
            // TreeMenu gives the links of the Milestones node's menu, and Single takes its Create
            // a Milestone entry.
            WebPage dialog = m_web.PostBack(tree, tree.TreeMenu(Tree, tree.TreeNodeId(Tree, "Milestones")).Single(l => l.Text == "Create a Milestone"));
            m_web.Post(dialog, ("ebProcessState", "OPEN"), ("btnSave", "Save"));

            WebPage example = m_web.OpenApplet("PickerExampleApplet");
            // The example form carries case type, check type Condition, milestone OPEN and check
            // code F; the Pick button in the same post opens the picker.
            WebPage picker = m_web.Post(example, ("ebCaseType", "EXFENCE"), ("ddCheckType", "Condition"), ("ebMilestone", "OPEN"), ("ebCheckCode", "F"), ("btnCheckType", "Pick a check type"));
            Assert.Contains("/CaseWorkflowProcessManagerAllCheckTypesPopup.aspx", picker.Url.AbsolutePath);
            Assert.Contains("FENCE", picker.Text);
            Assert.DoesNotContain("DRAIN", picker.Text);
            // The FENCE row's id is the digits of the radio just before its cell.
            example = m_web.Post(picker, ("gAllCheckTypes$sel", Regex.Match(picker.Html, "sel\" value=\"(\\d+)\"/></td><td>FENCE<").Groups[1].Value), ("btnSelect", "Select"));
            Assert.Contains("/PickerExample.aspx", example.Url.AbsolutePath);
            Assert.Contains("Picked: FENCE", example.Text);
        }

        #region Steps

        /// <summary>Creates a case type in the workflow manager and shows its folder of the node ID prefix (ICAT_, CCAT_).</summary>
        private WebPage CreateCaseType(string name, string folder)
        {
            WebPage tree = m_web.OpenApplet("CaseWorkflowManagerApplet");
            // The postback menu|treeNodeCaseTypes|0 opens the Create Case Type dialog without
            // first looking up its link.
            tree = m_web.Post(m_web.PostBack(tree, Tree, "menu|treeNodeCaseTypes|0"), ("ebCaseType", name), ("ebDescription", name), ("btnSave", "Save"));
            // Dropping TYPE_ from the node id keeps the rest, so TYPE_9@AT gives 9@AT, and the
            // folder id becomes, for example, ICAT_9@AT.
            string type = tree.TreeNodeId(Tree, name + " - " + name).Substring("TYPE_".Length);
            return m_web.SelectNode(m_web.ExpandNode(tree, Tree, "TYPE_" + type), Tree, folder + type);
        }

        /// <summary>Types the code into the grid's empty row and applies.</summary>
        private WebPage AddTypeRow(WebPage page, string grid, string code)
        {
            // No check that the row was stored; callers read later pages to see the result.
            return m_web.Post(page, (grid + "$n$1", code), ("__EVENTTARGET", grid), ("__EVENTARGUMENT", "apply"));
        }

        /// <summary>The example's filter code picker for the inspection results of GRINIT.</summary>
        private WebPage OpenFilterCodePicker()
        {
            WebPage example = m_web.OpenApplet("PickerExampleApplet");
            // Case type EXGRADE, group type InspectionResult and type code GRINIT match what the
            // filter code test set up.
            return m_web.Post(example, ("ebCaseType", "EXGRADE"), ("ddGroupType", "InspectionResult"), ("ebTypeCode", "GRINIT"), ("btnFilterCode", "Pick a filter code"));
        }

        /// <summary>The codes the filter code picker lists.</summary>
        private static string[] Codes(WebPage picker)
        {
            // Reads the value of the first column's input in each existing row, named
            // gFilterCodePopup$c$<row>$0; new-row cells, named with $n$, do not match.
            return Regex.Matches(picker.Html, "gFilterCodePopup\\$c\\$\\d+\\$0\" value=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        #endregion
    }
}
