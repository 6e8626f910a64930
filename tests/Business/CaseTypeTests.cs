/*
 * Tests of the checks a case type runs against its status codes and its milestones. A status code
 * that the case type accepts passes, while one that exists but was never linked to the case type
 * fails with CaseType.InvalidStatusCode. CheckInitialState answers false until one milestone is
 * flagged as initial, then returns that milestone's code through its ref parameter.
 */
namespace Welririx.CDR.CodeEnforcement.Tests
{
    using Welririx.Core;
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

            // Filled only with a lowercase code and loaded by it; this code is expected to pass,
            // unlike HOLD, which is saved here but never linked to the case type.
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
            // Only OPEN exists and it is not flagged as initial, so the check is expected to
            // answer false.
            Assert.False(TestStore.Load<ICaseType>(user, caseType.CaseTypeKey).CheckInitialState(ref code));

            ICaseProcessState start = TestStore.Milestone(user, caseType, "START");
            start.IsInitialProcessState = true;
            // The flag is stored with Update and the case type is loaded again, so the second
            // check reads the saved milestones.
            start.Update();
            Assert.True(TestStore.Load<ICaseType>(user, caseType.CaseTypeKey).CheckInitialState(ref code));
            Assert.Equal("START", code);
        }

    }
}
