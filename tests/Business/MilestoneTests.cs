/*
 * Checks, against the static test store, that a new milestone gets its default constraints and
 * that a milestone is found by its code only within its own case type. Each test resets the store
 * through TestStore.Reset. It builds a case type and a milestone the way the manager saves them,
 * then reads rows back through a fresh constraint collection or lookup component.
 */
namespace Welririx.CDR.CodeEnforcement.Tests
{
    using System.Linq;
    using Welririx.Core;
    using Xunit;

    public class MilestoneTests
    {
        [Fact]
        public void AddConstraints_AddsEachFieldAsDefaultToTheMilestoneOnly()
        {
            ApplicationUser user = TestStore.Reset();
            ICaseType caseType = TestStore.CaseType(user, "NUISANCE");
            ICaseProcessState state = TestStore.Milestone(user, caseType, "OPEN");

            // The milestone's own rows are loaded with case type key 1; the three names must come
            // in this order, and each must have the Default setting.
            IConstraint[] rows = Constraints(user, 1, state.ProcessStateKey);
            Assert.Equal(new[] { "Case Description", "Description or Default Text", "Billing Accounts" }, rows.Select(c => c.ConstraintName));
            Assert.All(rows, c => Assert.Equal(CDRConstraintsEnum.Default, c.Setting));
            // The case type's own list, loaded with milestone 1, still has exactly three rows, so
            // adding the milestone's constraints did not add to it.
            Assert.Equal(3, Constraints(user, caseType.CaseTypeKey, 1).Length);
        }

        [Fact]
        public void Load_FindsAMilestoneCodeWithinItsOwnCaseTypeOnly()
        {
            ApplicationUser user = TestStore.Reset();
            ICaseType nuisance = TestStore.CaseType(user, "NUISANCE");
            ICaseType zoning = TestStore.CaseType(user, "ZONING");
            int open = TestStore.Milestone(user, nuisance, "OPEN").ProcessStateKey;

            ICaseProcessState lookup = TestStore.New<ICaseProcessState>(user);
            // Lower-case "open" is expected to find the milestone saved as "OPEN", so the test
            // requires the code match to ignore case.
            lookup.Code = "open";
            lookup.CaseType.CaseTypeKey = nuisance.CaseTypeKey;
            Assert.False(lookup.Load().IsNoDataFound);
            Assert.Equal(open, lookup.ProcessStateKey);

            lookup = TestStore.New<ICaseProcessState>(user);
            // The same code under the other case type must report no data.
            lookup.Code = "OPEN";
            lookup.CaseType.CaseTypeKey = zoning.CaseTypeKey;
            Assert.True(lookup.Load().IsNoDataFound);
        }

        /// <summary>The constraints as the manager loads them: a milestone's with case type 1, a case type's with milestone 1.</summary>
        private static IConstraint[] Constraints(ApplicationUser user, int caseTypeKey, int milestoneKey)
        {
            // Both keys are set before Load, which reads the rows they select; Cast gives the
            // items as IConstraint for the array.
            IConstraintCollection constraints = TestStore.New<IConstraintCollection>(user);
            constraints.CaseTypeKey = caseTypeKey;
            constraints.Milestone = milestoneKey;
            constraints.Load();
            return constraints.Cast<IConstraint>().ToArray();
        }
    }
}
