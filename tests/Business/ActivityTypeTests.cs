/*
 * Tests of the condition and inspection types of a case type, each starting from TestStore.Reset
 * and building its records through TestStore. The first test expects an inspection type's delete
 * check to name a status check that still uses the type, and to come back empty once that status
 * check is deleted. The second expects a condition type code to match regardless of case. It must
 * also be within the same case type and must not be expired.
 */
namespace Welririx.CDR.CodeEnforcement.Tests
{
    using System;
    using Welririx.Core;
    using Xunit;

    /// <summary>Condition, inspection and review types of a case type.</summary>
    public class ActivityTypeTests
    {
        [Fact]
        public void CheckCollectionConstraints_NamesTheStatusCheckThatStillUsesTheType()
        {
            ApplicationUser user = TestStore.Reset();
            ICaseType caseType = TestStore.CaseType(user, "NUISANCE");
            IInspectionType inspection = TestStore.New<IInspectionType>(user);
            inspection.Code = "SITE";
            inspection.CaseType = caseType;
            TestStore.Saved(inspection);
            IProcessStateInspectionStatusCheck check = TestStore.New<IProcessStateInspectionStatusCheck>(user);
            check.InspectionType = inspection;
            TestStore.Saved(check);

            // The constraint check runs on an instance loaded by its key, not on the object the
            // status check was given.
            IInspectionType toDelete = TestStore.Load<IInspectionType>(user, inspection.CaseInspTypeKey);
            Assert.Contains("ProcessStateInspectionStatusCheck", toDelete.CheckCollectionConstraints());

            // With the only referencing status check deleted, the check is expected to answer an
            // empty string rather than null.
            check.Delete();
            Assert.Equal("", toDelete.CheckCollectionConstraints());
        }

        [Fact]
        public void ValidateConditionType_AcceptsOnlyAnEffectiveCodeOfTheSameCaseType()
        {
            ApplicationUser user = TestStore.Reset();
            ICaseType nuisance = TestStore.CaseType(user, "NUISANCE");
            ICaseType zoning = TestStore.CaseType(user, "ZONING");
            int weeds = TestStore.Saved(Condition(user, nuisance, "WEEDS")).CaseConditionTypeKey;
            IConditionType junk = Condition(user, nuisance, "JUNK");
            // An expire date of today already counts as not effective: JUNK is looked up again
            // below and is expected to give NoDataFound.
            junk.ExpireDate = DateTime.Today;
            TestStore.Saved(junk);

            // Lowercase weeds still matches the saved WEEDS, and validation copies the matched
            // row's key into the new condition type.
            IConditionType valid = Condition(user, nuisance, "weeds");
            Assert.Equal(Result.Success, valid.ValidateConditionType());
            Assert.Equal(weeds, valid.CaseConditionTypeKey);
            Assert.True(Condition(user, nuisance, "JUNK").ValidateConditionType().IsNoDataFound);
            // The same WEEDS code under ZONING is not found, so the lookup is bounded by case
            // type.
            Assert.True(Condition(user, zoning, "WEEDS").ValidateConditionType().IsNoDataFound);
        }

        /// <summary>A condition type as the manager sets one up to validate or save it.</summary>
        private static IConditionType Condition(ApplicationUser user, ICaseType caseType, string code)
        {
            // Left unsaved; callers either validate it or hand it to TestStore.Saved.
            IConditionType type = TestStore.New<IConditionType>(user);
            type.Code = code;
            type.CaseType = caseType;
            return type;
        }
    }
}
