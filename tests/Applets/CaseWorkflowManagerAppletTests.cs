namespace Welririx.CDR.CodeEnforcement.Tests
{
    using System.Linq;
    using Welririx.Core;
    using Welririx.UI.Web;
    using Xunit;

    public class CaseWorkflowManagerAppletTests
    {
        private const string MilestoneView = "/CaseWorkflowProcessManagerProcessState.aspx";

        /// <summary>Opens the manager and runs "Create a Milestone" on the case type's milestones folder.</summary>
        private static VisualContext CreateMilestone(ICaseType caseType)
        {
            VisualContext manager = AppletDriver.Open("Welririx.CDR.CodeEnforcement.CaseWorkflowManagerApplet");
            AppletDriver.Select(manager, "trProcessManagerTree", "IPS_" + caseType.CaseTypeKey + "@PS");
            AppletDriver.Raise(manager, "OnCreateProcessState");
            return manager;
        }

        [Fact]
        public void CreateMilestone_OpensTheMilestoneViewInAddModeForTheCaseType()
        {
            ApplicationUser user = TestStore.Reset();
            ICaseType caseType = TestStore.CaseType(user, "NUISANCE");

            VisualContext manager = CreateMilestone(caseType);

            Assert.Equal("Add", manager.StateValues["CurrentMode"]);
            Assert.Equal(caseType.CaseTypeKey, ((ICaseProcessState)manager.CompList.GetByID("CaseProcessState")).CaseType.CaseTypeKey);
            Assert.Equal(MilestoneView, manager.ViewUrl);
            Assert.True(manager.CurrentView.Modal);
        }

        [Fact]
        public void SaveMilestone_IsRefusedWhenTheCaseTypeHasAnInitialMilestone()
        {
            ApplicationUser user = TestStore.Reset();
            ICaseType caseType = TestStore.CaseType(user, "NUISANCE");
            ICaseProcessState open = TestStore.Milestone(user, caseType, "OPEN");
            open.IsInitialProcessState = true;
            Assert.True(open.Update().IsSuccess);
            VisualContext manager = CreateMilestone(caseType);

            manager.ControlValues["ebProcessState"] = "INTAKE";
            manager.ControlValues["ebCaseStatus"] = "";
            manager.ControlValues["ebNextStateFormula"] = "";
            manager.ControlValues["ebDefaultNextState"] = "";
            manager.ControlValues["cbInitialProcessState"] = true;
            manager.ControlValues["cbCompletedProcessState"] = false;
            AppletDriver.Raise(manager, "OnProcessStateSave");

            Assert.Equal("Case Type already has an Initial Milestone", VisualContext.PendingMessages.Single().Text);
            Assert.Equal(MilestoneView, manager.ViewUrl);
            ICaseProcessStateCollection states = TestStore.New<ICaseProcessStateCollection>("CaseProcessStateCollection", user);
            states.CaseType = caseType.CaseTypeKey;
            states.Load();
            Assert.Equal(new[] { "OPEN" }, states.Cast<ICaseProcessState>().Select(s => s.Code));
        }
    }
}
