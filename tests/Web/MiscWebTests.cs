namespace Welririx.CDR.CodeEnforcement.Tests
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>Inspection result codes and hearing templates, played in the running program as a user does it.</summary>
    public class MiscWebTests : IClassFixture<HostFixture>
    {
        private const string Results = "gInspResult";
        private const string Tree = "trProcessManagerTree";
        private readonly WebSession m_web;

        public MiscWebTests(HostFixture host)
        {
            m_web = new WebSession(host.Root);
        }

        [Fact]
        public void AddEditAndDeleteInspectionResultCodes()
        {
            WebPage list = OpenResultCodes();
            WebPage edit = m_web.Post(list, ("btnAdd", "Add"));
            Assert.Contains("/CaseInspectionResultCodeSetupEdit.aspx", edit.Url.AbsolutePath);

            // The follow-up condition and the schedule date come from the formula popup.
            edit = PickFormula(edit, "ebFollowupInspCondition", "Failed Inspection");
            edit = PickFormula(edit, "ebScheduledFormula", "Fourteen Days Later");
            list = m_web.Post(edit, ("ebResultCode", "MWFAIL"), ("ebDescription", "Failed"), ("btnSave", "Save"));
            Assert.Contains("/CaseInspectionResultCodeSetup.aspx", list.Url.AbsolutePath);
            Assert.Contains("MWFAIL Failed", list.Text);

            // A code that exists is refused.
            edit = m_web.Post(m_web.Post(list, ("btnAdd", "Add")), ("ebResultCode", "MWFAIL"), ("btnSave", "Save"));
            Assert.Contains("The Result code MWFAIL already exists in the table.", edit.Text);
            list = m_web.Post(edit, ("btnCancel", "Cancel"));

            // Editing keeps the code and the formulas; an unknown compliance status is refused.
            edit = m_web.PostBack(list, Results, "open|" + RowId(list, "MWFAIL"));
            Assert.Contains("disabled", Input(edit, "ebResultCode"));
            Assert.Equal("Failed Inspection", edit.Fields()["ebFollowupInspCondition"]);
            Assert.Equal("Fourteen Days Later", edit.Fields()["ebScheduledFormula"]);
            edit = m_web.Post(edit, ("ebAutoComplianceStatus", "NOSUCH"), ("btnSave", "Save"));
            Assert.Contains("StatusCode NOSUCH does not exist.", edit.Text);
            list = m_web.Post(edit, ("ebAutoComplianceStatus", ""), ("ebDescription", "Failed again"), ("ebScheduledFormula", ""), ("btnSave", "Save"));
            Assert.Contains("MWFAIL Failed again", list.Text);
            edit = m_web.PostBack(list, Results, "open|" + RowId(list, "MWFAIL"));
            Assert.Equal("", edit.Fields()["ebScheduledFormula"]);
            list = m_web.Post(edit, ("btnCancel", "Cancel"));

            // The search boxes are cleared; the code is deleted; Close goes back to the start page.
            list = m_web.Post(list, ("ebResultCode", "MW"), ("btnClear", "Clear"));
            Assert.Equal("", list.Fields()["ebResultCode"]);
            list = m_web.Post(list, (Results + "$d$" + RowId(list, "MWFAIL"), "on"), ("__EVENTTARGET", Results), ("__EVENTARGUMENT", "apply"));
            Assert.DoesNotContain("MWFAIL", list.Text);
            Assert.DoesNotContain("MWFAIL", OpenResultCodes().Text);
            Assert.Contains("Code Enforcement", m_web.Post(list, ("btnClose", "Close")).Text);
        }

        [Fact]
        public void AddAndEditHearingTemplates()
        {
            WebPage tree = m_web.OpenApplet("CaseWorkflowManagerApplet");
            tree = m_web.Post(m_web.PostBack(tree, Tree, "menu|treeNodeCaseTypes|0"), ("ebCaseType", "MWHEAR"), ("btnSave", "Save"));
            string type = Link(tree, "MWHEAR").Argument.Substring("select|".Length);
            tree = m_web.ExpandNode(tree, Tree, type);
            tree = m_web.Post(m_web.PostBack(tree, Link(tree, "Create a Milestone")), ("ebProcessState", "MWSTAGE"), ("btnSave", "Save"));
            tree = m_web.PostBack(tree, Link(tree, "Hearings"));

            WebPage edit = m_web.PostBack(tree, Link(tree, "Add"));
            Assert.Contains("/HearingTemplate.aspx", edit.Url.AbsolutePath);
            WebPage popup = m_web.PostBack(edit, "ebAddOnState", "popup");
            edit = m_web.Post(popup, ("gdProcessStates$sel", RowId(popup, "MWSTAGE")), ("btnSelect", "Select"));
            Assert.Equal("MWSTAGE", edit.Fields()["ebAddOnState"]);
            edit = PickFormula(edit, "ebCondFormula", "Repeat Violation");
            tree = m_web.Post(edit, ("ebHearingType", "MWBOARD"), ("ebName", "Appeals"), ("btnSave", "Save"));
            Assert.Contains("MWBOARD Appeals", tree.Text);

            // The same type and name again is refused.
            edit = m_web.Post(m_web.PostBack(tree, Link(tree, "Add")), ("ebHearingType", "MWBOARD"), ("ebName", "Appeals"), ("btnSave", "Save"));
            Assert.Contains("The record with the same hearing type and name already exists.", edit.Text);
            tree = m_web.Post(edit, ("btnClose", "Close"));

            // Editing keeps the type code, the milestone and the formula.
            edit = m_web.PostBack(tree, Link(tree, "Add").Target, "open|" + RowId(tree, "MWBOARD"));
            Assert.Contains("disabled", Input(edit, "ebHearingType"));
            Assert.Equal("MWSTAGE", edit.Fields()["ebAddOnState"]);
            Assert.Equal("Repeat Violation", edit.Fields()["ebCondFormula"]);
            tree = m_web.Post(edit, ("ebName", "Appeals Board"), ("btnSave", "Save"));
            Assert.Contains("MWBOARD Appeals Board", tree.Text);

            // Attendees are kept with the type.
            edit = m_web.PostBack(tree, Link(tree, "Add").Target, "open|" + RowId(tree, "MWBOARD"));
            edit = ApplyAttendees(edit, ("gdAttendee$n$1", "Chair"), ("gdAttendee$n$2", "Ann Lee"));
            edit = ApplyAttendees(edit, ("gdAttendee$n$1", "Clerk"), ("gdAttendee$n$2", "Raj Patel"));
            tree = m_web.Post(edit, ("btnSave", "Save"));
            edit = m_web.PostBack(tree, Link(tree, "Add").Target, "open|" + RowId(tree, "MWBOARD"));
            Assert.Equal(new[] { "Chair / Ann Lee", "Clerk / Raj Patel" }, Attendees(edit).Values);
            // One Apply deletes one, renames another and adds a third.
            edit = ApplyAttendees(edit, ("gdAttendee$d$" + Attendees(edit).Keys.First(), "on"), ("gdAttendee$c$" + Attendees(edit).Keys.Last() + "$2", "Rita Patel"),
                ("gdAttendee$n$1", "Usher"), ("gdAttendee$n$2", "Bo Chen"));
            tree = m_web.Post(edit, ("btnSave", "Save"));
            edit = m_web.PostBack(tree, Link(tree, "Add").Target, "open|" + RowId(tree, "MWBOARD"));
            Assert.Equal(new[] { "Clerk / Rita Patel", "Usher / Bo Chen" }, Attendees(edit).Values);
            tree = m_web.Post(edit, ("btnClose", "Close"));

            // Added from the milestone's own list (which lists the types of that milestone), the type gets the milestone.
            tree = m_web.ExpandNode(tree, Tree, Link(tree, "MWSTAGE").Argument.Substring("select|".Length));
            tree = m_web.PostBack(tree, Link(tree, "Hearings", "select|PSH_"));
            edit = m_web.PostBack(tree, Link(tree, "Add"));
            Assert.Contains("disabled", Input(edit, "ebAddOnState"));
            tree = m_web.Post(edit, ("ebHearingType", "MWPANEL"), ("btnSave", "Save"));
            Assert.Contains("MWPANEL", tree.Text);

            // Deleted there, the type leaves the access group another type of its code uses.
            tree = m_web.PostBack(tree, Link(tree, "Hearings"));
            tree = m_web.Post(m_web.PostBack(tree, Link(tree, "Add")), ("ebHearingType", "MWBOARD"), ("ebName", "Second Board"), ("btnSave", "Save"));
            tree = Delete(m_web.PostBack(tree, Link(tree, "Hearings", "select|PSH_")), "MWBOARD");
            tree = Delete(m_web.PostBack(tree, Link(tree, "Hearings")), "MWBOARD");
            Assert.DoesNotContain("MWBOARD", tree.Text);
        }

        private WebPage OpenResultCodes()
        {
            WebPage list = m_web.OpenApplet("CaseInspectionResultCodeSetupApplet");
            Assert.Contains("/CaseInspectionResultCodeSetup.aspx", list.Url.AbsolutePath);
            return list;
        }

        /// <summary>Opens the formula popup of the box, chooses the formula and returns to the editor.</summary>
        private WebPage PickFormula(WebPage page, string box, string formula)
        {
            WebPage popup = m_web.PostBack(page, box, "popup");
            WebPage back = m_web.Post(popup, ("CalcGrid$sel", RowId(popup, formula)), ("button1", "Select"));
            Assert.Equal(formula, back.Fields()[box]);
            return back;
        }

        /// <summary>The first post-back link whose text starts with the text (and whose argument with the given start).</summary>
        private static PostBackLink Link(WebPage page, string text, string argument = "")
        {
            return page.PostBackLinks.First(l => l.Text.StartsWith(text) && l.Argument.StartsWith(argument));
        }

        /// <summary>The row ID of the grid row whose first shown cell starts with the text.</summary>
        private static string RowId(WebPage page, string text)
        {
            Match row = Regex.Match(page.Html,
                "<tr[^>]*><td><input type=\"radio\" name=\"[^\"]*\" value=\"([^\"]*)\"[^>]*/></td><td>(?:<[^>]*>)?" + Regex.Escape(text) + "\\b");
            Assert.True(row.Success, text + " not listed");
            return row.Groups[1].Value;
        }

        /// <summary>Ticks the delete box of the row whose first shown cell starts with the text and applies the grid.</summary>
        private WebPage Delete(WebPage page, string text)
        {
            string grid = Link(page, "Add").Target;
            return m_web.Post(page, (grid + "$d$" + RowId(page, text), "on"), ("__EVENTTARGET", grid), ("__EVENTARGUMENT", "apply"));
        }

        /// <summary>The attendee grid's Apply with the given cells and boxes.</summary>
        private WebPage ApplyAttendees(WebPage page, params (string Name, string Value)[] values)
        {
            return m_web.Post(page, values.Concat(new[] { ("__EVENTTARGET", "gdAttendee"), ("__EVENTARGUMENT", "apply") }).ToArray());
        }

        /// <summary>The attendees in the hearing type's grid, "title / name" by row ID.</summary>
        private static Dictionary<string, string> Attendees(WebPage page)
        {
            Dictionary<string, string> fields = page.Fields();
            return Regex.Matches(page.Html, "name=\"gdAttendee\\$sel\" value=\"(\\d+)\"").Cast<Match>().Select(m => m.Groups[1].Value)
                .ToDictionary(id => id, id => fields["gdAttendee$c$" + id + "$1"] + " / " + fields["gdAttendee$c$" + id + "$2"]);
        }

        private static string Input(WebPage page, string name)
        {
            return Regex.Match(page.Html, "<input [^>]*name=\"" + name + "\"[^>]*>").Value;
        }
    }
}
