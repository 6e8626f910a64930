/*
 * Tests validating a new hearing status check row against an existing milestone status check. The
 * setup saves one APPEAL hearing type and one UPHELD hearing result. It also saves a hearing
 * status check on the OPEN milestone that already holds APPEAL with UPHELD. Each new row is
 * validated, and the long it returns is compared with the constants of
 * ProcessStateHearingStatusCheck.
 */
namespace Welririx.CDR.CodeEnforcement.Tests
{
    using Welririx.Core;
    using Xunit;

    public class HearingTests
    {
        [Fact]
        public void ValidateHearingStatusCheck_AnswersTheCodeTheManagerMapsToItsMessages()
        {
            ApplicationUser user = TestStore.Reset();
            ICaseType caseType = TestStore.CaseType(user, "NUISANCE");
            ICaseHearingType appeal = AddHearingType(user, caseType, "APPEAL");
            ICaseHearingResult upheld = TestStore.New<ICaseHearingResult>(user);
            upheld.Code = "UPHELD";
            TestStore.Saved(upheld);
            IProcessStateStatusCheck statusCheck = TestStore.New<IProcessStateStatusCheck>(user);
            statusCheck.ProcessState = TestStore.Milestone(user, caseType, "OPEN");
            statusCheck.CheckType = CodeEnforcementProcessStateCheckType.Hearing;
            TestStore.Saved(statusCheck);
            IProcessStateHearingStatusCheck existing = TestStore.New<IProcessStateHearingStatusCheck>(user);
            existing.ProcessStateStatusCheck = statusCheck;
            existing.HearingType = appeal;
            existing.HearingResult = upheld;
            TestStore.Saved(existing);

            // The status check is reloaded by key and that instance is passed to each validation.
            IProcessStateStatusCheck loaded = TestStore.Load<IProcessStateStatusCheck>(user, statusCheck.ProcessStateStatusCheckKey);
            // MEDIATION is not a hearing type of the case type, so the row is refused for its
            // type.
            Assert.Equal(ProcessStateHearingStatusCheck.InvalidHearingType, Validate(user, loaded, "MEDIATION", ""));
            // Lowercase appeal is found, but DENIED is not a saved hearing result.
            Assert.Equal(ProcessStateHearingStatusCheck.InvalidHearingResult, Validate(user, loaded, "appeal", "DENIED"));
            // APPEAL with upheld repeats the stored pair regardless of case, so it is a duplicate.
            Assert.Equal(ProcessStateHearingStatusCheck.DuplicateCheck, Validate(user, loaded, "APPEAL", "upheld"));
            // APPEAL with an empty result is accepted even though APPEAL is already used with
            // UPHELD.
            Assert.Equal(ProcessStateHearingStatusCheck.Valid, Validate(user, loaded, "APPEAL", ""));
        }

        private static ICaseHearingType AddHearingType(ApplicationUser user, ICaseType caseType, string name)
        {
            ICaseHearingType type = TestStore.New<ICaseHearingType>(user);
            type.HearingType = name;
            type.CaseType = caseType;
            return TestStore.Saved(type);
        }

        /// <summary>Validates a new grid row filled as the manager fills it: hearing type by name in the milestone's case type, result by code.</summary>
        private static long Validate(ApplicationUser user, IProcessStateStatusCheck statusCheck, string hearingType, string result)
        {
            IProcessStateHearingStatusCheck row = TestStore.New<IProcessStateHearingStatusCheck>(user);
            row.HearingType.HearingType = hearingType;
            row.HearingResult.Code = result;
            // Every call here gets NUISANCE, the case type of the OPEN milestone.
            row.HearingType.CaseType = statusCheck.ProcessState.CaseType;
            return row.ValidateHearingStatusCheck(statusCheck);
        }
    }
}
