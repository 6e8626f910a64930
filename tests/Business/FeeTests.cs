namespace Welririx.CDR.CodeEnforcement.Tests
{
    using System.Data;
    using Welririx.Core;
    using Xunit;

    public class FeeTests
    {
        [Fact]
        public void FeeCodeAndDescription_AreTheLibraryTypes_SoAFeeCheckFindsTheCaseTypesFee()
        {
            ApplicationUser user = TestStore.Reset();
            ICaseType nuisance = TestStore.CaseType(user, "NUISANCE");
            ICaseType zoning = TestStore.CaseType(user, "ZONING");
            AddFee(user, nuisance, 2);
            IFeeType fee = AddFee(user, nuisance, 3);

            IFeeType check = FeeOfCheck(user, nuisance, " ce110 ", " Reinspection Fee ");
            check.FeeCode = check.FeeCode.Trim();
            check.FeeDescription = check.FeeDescription.Trim();
            Assert.Equal("ce110", check.FeeLibraryType.FeeCode);
            Assert.Equal(Result.Success, check.FeeLibraryType.LoadByID());
            Assert.Equal(Result.Success, check.LoadByID());
            Assert.Equal(fee.FeeTypeKey, check.FeeTypeKey);
            Assert.Equal("CE110", check.FeeCode);
            Assert.Equal("Reinspection Fee", check.FeeDescription);

            IFeeType other = FeeOfCheck(user, zoning, "CE110", "");
            other.FeeLibraryType.LoadByID();
            Assert.True(other.LoadByID().IsNoDataFound);
        }

        [Fact]
        public void GetFeeGroupsByApplicationType_ListsTheGroupsOfThatCaseTypeOnly()
        {
            ApplicationUser user = TestStore.Reset();
            ICaseType nuisance = TestStore.CaseType(user, "NUISANCE");
            ICaseType zoning = TestStore.CaseType(user, "ZONING");
            AddFeeGroup(user, nuisance, "RES", "Residential");
            AddFeeGroup(user, zoning, "COM", "Commercial");

            DataSet dataSet = null;
            IFeeGroup lookup = TestStore.New<IFeeGroup>(user);
            Assert.Equal(Result.Success, lookup.GetFeeGroupsByApplicationType(ref dataSet, nuisance.CaseTypeKey.ToString()));
            Assert.Equal(1, dataSet.Tables[0].Rows.Count);
            Assert.Equal("RES", dataSet.Tables[0].Rows[0][0]);
            Assert.Equal("Residential", dataSet.Tables[0].Rows[0][1]);
            Assert.True(lookup.GetFeeGroupsByApplicationType(ref dataSet, "999").IsNoDataFound);
        }

        /// <summary>The fee of a new fee status check row as the manager fills it from the code and description cells.</summary>
        private static IFeeType FeeOfCheck(ApplicationUser user, ICaseType caseType, string code, string description)
        {
            IProcessStateFeeStatusCheck row = TestStore.New<IProcessStateFeeStatusCheck>(user);
            row.FeeType.FeeLibraryType.Clear();
            row.FeeType.Clear();
            row.FeeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.CodeEnforcement;
            row.FeeType.FeeLibraryType.FeeCode = code;
            row.FeeType.FeeLibraryType.FeeDescription = description;
            row.FeeType.CaseType = caseType;
            return row.FeeType;
        }

        private static IFeeType AddFee(ApplicationUser user, ICaseType caseType, int libraryKey)
        {
            IFeeType fee = TestStore.New<IFeeType>(user);
            fee.CaseType = caseType;
            fee.FeeLibraryType.FeeTypeKey = libraryKey;
            return TestStore.Saved(fee);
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
