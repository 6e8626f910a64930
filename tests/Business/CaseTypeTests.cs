namespace Welririx.CDR.CodeEnforcement.Tests
{
    using System;
    using System.Linq;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Xunit;

    public class CaseTypeTests
    {
        [Fact]
        public void ValidateStatusCode_RefusesACodeNotLinkedToTheCaseType()
        {
            ApplicationUser user = TestStore.Reset();
            int key = TestStore.CaseType(user, "NUISANCE").CaseTypeKey;
            IStatusCode hold = TestStore.New<IStatusCode>(user);
            hold.Code = "HOLD";
            TestStore.Saved(hold);
            ICaseType caseType = TestStore.Load<ICaseType>(user, key);

            IStatusCode open = TestStore.New<IStatusCode>(user);
            open.Code = "open";
            open.Load();
            Assert.True(caseType.ValidateStatusCode(open).IsSuccess);
            Result refused = caseType.ValidateStatusCode(hold);
            Assert.Equal(CaseType.InvalidStatusCode, refused.Code);
            Assert.True(refused.HasFailed);
        }

        [Fact]
        public void CheckInitialState_GivesTheCodeOfTheInitialMilestone()
        {
            ApplicationUser user = TestStore.Reset();
            ICaseType caseType = TestStore.CaseType(user, "NUISANCE");
            TestStore.Milestone(user, caseType, "OPEN");
            string code = "";
            Assert.False(TestStore.Load<ICaseType>(user, caseType.CaseTypeKey).CheckInitialState(ref code));

            ICaseProcessState start = TestStore.Milestone(user, caseType, "START");
            start.IsInitialProcessState = true;
            start.Update();
            Assert.True(TestStore.Load<ICaseType>(user, caseType.CaseTypeKey).CheckInitialState(ref code));
            Assert.Equal("START", code);
        }

        [Fact]
        public void CloneCaseType_CopiesUnexpiredMilestonesAndPointsDefaultNextStateAtTheCopies()
        {
            ApplicationUser user = TestStore.Reset();
            ICaseType source = TestStore.CaseType(user, "NUISANCE");
            ICaseProcessState closed = TestStore.Milestone(user, source, "CLOSED");
            TestStore.Milestone(user, source, "OLD", closed, DateTime.Today.AddDays(-1));
            ICaseProcessState open = TestStore.Milestone(user, source, "OPEN", closed);
            IProcessStateStatusCheck check = TestStore.New<IProcessStateStatusCheck>(user);
            check.ProcessState = open;
            TestStore.Saved(check);

            ICaseType existing = TestStore.Load<ICaseType>(user, source.CaseTypeKey);
            existing.CaseType = "NUISANCE COPY";
            IComponent clone = TestStore.New<ICaseType>(user);
            Result result = existing.CloneCaseType(ManagerRule(), ref clone);

            Assert.True(result.IsSuccess, result.Description);
            ICaseType copy = TestStore.Load<ICaseType>(user, ((ICaseType)clone).CaseTypeKey);
            Assert.Equal("NUISANCE COPY", copy.CaseType);
            ICaseProcessState[] states = copy.CaseProcessStates.Cast<ICaseProcessState>().OrderBy(s => s.Code).ToArray();
            Assert.Equal(new[] { "CLOSED", "OPEN" }, states.Select(s => s.Code));
            Assert.Equal(states[0].ProcessStateKey, states[1].DefaultNextState.ProcessStateKey);
            Assert.Equal(3, states[1].Constraints.Count);
            Assert.Equal(1, states[1].ProcessStateStatusChecks.Count);
            Assert.Equal(3, TestStore.Load<ICaseType>(user, source.CaseTypeKey).CaseProcessStates.Count);
        }

        /// <summary>The milestone part of the rule tree the workflow manager builds for a clone.</summary>
        private static CloningRule ManagerRule()
        {
            CloningRule root = new CloningRule("this");
            CloningRule states = new CloningRule("CaseProcessStates") { Filter = c => c.IsEffective };
            states.m_oReferenceRepairItems.Add("CaseType");
            states.m_oReferenceRepairItems.Add("DefaultNextState");
            CloningRule constraints = new CloningRule("Constraints");
            constraints.m_oReferenceRepairItems.Add("Milestone");
            CloningRule checks = new CloningRule("ProcessStateStatusChecks") { Filter = c => c.IsEffective };
            checks.m_oReferenceRepairItems.Add("ProcessState");
            root.AddChildCloningRule(states);
            states.AddChildCloningRule(constraints);
            states.AddChildCloningRule(checks);
            return root;
        }
    }
}
