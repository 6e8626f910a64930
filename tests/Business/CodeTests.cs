/*
 * Tests adding a status code link to a case type when the link names its status code by code
 * alone. An existing code is accepted, and an unknown one is refused with
 * CaseType.InvalidStatusCode. Afterwards the reloaded case type is expected to list four status
 * codes, counting the HOLD link added here.
 */
namespace Welririx.CDR.CodeEnforcement.Tests
{
    using Welririx.Core;
    using Xunit;

    /// <summary>Status codes of a case type and inspection result codes.</summary>
    public class CodeTests
    {
        [Fact]
        public void AddStatusLink_LooksTheCodeUpAndRefusesAnUnknownOne()
        {
            ApplicationUser user = TestStore.Reset();
            ICaseType caseType = TestStore.CaseType(user, "NUISANCE");
            IStatusCode hold = TestStore.New<IStatusCode>(user);
            hold.Code = "HOLD";
            TestStore.Saved(hold);

            Assert.True(Link(user, caseType, "HOLD").AddStatusLink().IsSuccess);
            Result refused = Link(user, caseType, "NOPE").AddStatusLink();
            Assert.Equal(CaseType.InvalidStatusCode, refused.Code);
            Assert.Equal(4, TestStore.Load<ICaseType>(user, caseType.CaseTypeKey).StatusCodes.Count);
        }

        private static IStatusCodeLink Link(ApplicationUser user, ICaseType caseType, string code)
        {
            IStatusCodeLink link = TestStore.New<IStatusCodeLink>(user);
            // The link gets the case type object and a new, unsaved status code holding only a
            // code, so AddStatusLink has to find the stored code itself.
            link.CaseTypeKey = caseType;
            link.StatusCode = TestStore.New<IStatusCode>(user);
            link.StatusCode.Code = code;
            return link;
        }

    }
}
