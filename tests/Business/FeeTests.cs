/*
 * Tests that fee groups are listed per case type. NUISANCE and ZONING each get one group. Looking
 * up NUISANCE's key, passed as a string, is expected to yield one row with the group code in the
 * first column and its description in the second. A key with no groups, here 999, answers
 * NoDataFound.
 */
namespace Welririx.CDR.CodeEnforcement.Tests
{
    using System.Data;
    using Welririx.Core;
    using Xunit;

    public class FeeTests
    {
        [Fact]
        public void GetFeeGroupsByApplicationType_ListsTheGroupsOfThatCaseTypeOnly()
        {
            ApplicationUser user = TestStore.Reset();
            ICaseType nuisance = TestStore.CaseType(user, "NUISANCE");
            ICaseType zoning = TestStore.CaseType(user, "ZONING");
            AddFeeGroup(user, nuisance, "RES", "Residential");
            AddFeeGroup(user, zoning, "COM", "Commercial");

            // Starts null and is filled through the ref parameter of the lookup.
            DataSet dataSet = null;
            IFeeGroup lookup = TestStore.New<IFeeGroup>(user);
            Assert.Equal(Result.Success, lookup.GetFeeGroupsByApplicationType(ref dataSet, nuisance.CaseTypeKey.ToString()));
            Assert.Equal(1, dataSet.Tables[0].Rows.Count);
            Assert.Equal("RES", dataSet.Tables[0].Rows[0][0]);
            Assert.Equal("Residential", dataSet.Tables[0].Rows[0][1]);
            // The same instance and the same ref variable are reused for the second lookup.
            Assert.True(lookup.GetFeeGroupsByApplicationType(ref dataSet, "999").IsNoDataFound);
        }

        private static void AddFeeGroup(ApplicationUser user, ICaseType caseType, string code, string description)
        {
            IFeeGroup group = TestStore.New<IFeeGroup>(user);
            group.Code = code;
            group.Description = description;
            group.CaseType = caseType;
            TestStore.Saved(group);
        }
    }
}
