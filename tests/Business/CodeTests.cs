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

        [Fact]
        public void AddInspectionResult_RefusesABlankOrTakenCode()
        {
            ApplicationUser user = TestStore.Reset();
            Assert.True(NewResult(user, "PASS").AddInspectionResult().IsSuccess);

            Assert.NotNull(TestStore.Load<IInspectionResult>(user, "pass"));
            Assert.True(NewResult(user, "PASS").AddInspectionResult().HasFailed);
            Assert.True(NewResult(user, " ").AddInspectionResult().HasFailed);
        }

        [Fact]
        public void UpdateInspectionResult_SavesTheChangesAndDropsAFormulaWithoutName()
        {
            ApplicationUser user = TestStore.Reset();
            IInspectionResult pass = NewResult(user, "PASS");
            pass.AddFollowUpInspectionFormula.HandlerKey = 2;
            pass.AddFollowUpInspectionFormula.HandlerDisplayName = "Commercial Property";
            pass.InspScheduleDateFormula.HandlerKey = 3;
            pass.InspScheduleDateFormula.HandlerDisplayName = "Repeat Violation";
            pass.AddInspectionResult();

            IInspectionResult edited = TestStore.Load<IInspectionResult>(user, "PASS");
            edited.Description = "Passed";
            edited.InspScheduleDateFormula.HandlerDisplayName = "";
            Assert.True(edited.UpdateInspectionResult().IsSuccess);

            IInspectionResult stored = TestStore.Load<IInspectionResult>(user, "PASS");
            Assert.Equal("Passed", stored.Description);
            Assert.Equal(2, stored.AddFollowUpInspectionFormula.HandlerKey);
            Assert.True(stored.InspScheduleDateFormula.HandlerKey <= 1);
        }

        private static IStatusCodeLink Link(ApplicationUser user, ICaseType caseType, string code)
        {
            IStatusCodeLink link = TestStore.New<IStatusCodeLink>(user);
            link.CaseTypeKey = caseType;
            link.StatusCode = TestStore.New<IStatusCode>(user);
            link.StatusCode.Code = code;
            return link;
        }

        private static IInspectionResult NewResult(ApplicationUser user, string code)
        {
            IInspectionResult result = TestStore.New<IInspectionResult>(user);
            result.Code = code;
            return result;
        }
    }
}
