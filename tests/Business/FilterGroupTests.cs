/*
 * Tests deleting a filter group found by name: the group and its case type links are removed,
 * while another group linked to the same case type keeps its link. Groups are saved through
 * TestStore. Links are added with their own Add, naming the group by key and the case type by
 * name. They are counted by loading a link collection filtered on one group key.
 */
namespace Welririx.CDR.CodeEnforcement.Tests
{
    using Welririx.Core;
    using Xunit;

    public class FilterGroupTests
    {
        [Fact]
        public void Delete_RemovesTheGroupWithItsLinksOnly()
        {
            ApplicationUser user = TestStore.Reset();
            TestStore.CaseType(user, "NUISANCE");
            IFilterGroup doomed = AddGroup(user, "Residential");
            IFilterGroup kept = AddGroup(user, "Commercial");
            AddLink(user, doomed, "NUISANCE");
            AddLink(user, kept, "NUISANCE");

            // A new instance holding only the name is looked up with LoadByID, so Delete acts on
            // the stored Residential group.
            IFilterGroup group = TestStore.New<IFilterGroup>(user);
            group.Name = "Residential";
            Assert.False(group.LoadByID().IsNoDataFound);
            Assert.True(group.Delete().IsSuccess);

            // Loading by the deleted group's old key is expected to give null.
            Assert.Null(TestStore.Load<IFilterGroup>(user, doomed.FilterGroupKey));
            Assert.Equal(0, Links(user, doomed).Count);
            Assert.Equal(1, Links(user, kept).Count);
        }

        private static IFilterGroup AddGroup(ApplicationUser user, string name)
        {
            IFilterGroup group = TestStore.New<IFilterGroup>(user);
            group.Name = name;
            group.GroupType = CDRFilterCodeGroupType.CaseGroup;
            return TestStore.Saved(group);
        }

        /// <summary>Adds a case type link as the filter code manager does: group by key, case type by name.</summary>
        private static Result AddLink(ApplicationUser user, IFilterGroup group, string caseType)
        {
            ICaseTypeGroupLink link = TestStore.New<ICaseTypeGroupLink>(user);
            // The nested FilterGroup and CaseType objects of the new link are filled in place, by
            // key and by name respectively.
            link.FilterGroup.FilterGroupKey = group.FilterGroupKey;
            link.CaseType.CaseType = caseType;
            return link.Add();
        }

        private static ICaseTypeGroupLinkCollection Links(ApplicationUser user, IFilterGroup group)
        {
            ICaseTypeGroupLinkCollection links = TestStore.New<ICaseTypeGroupLinkCollection>(user);
            links.FilterGroup = group.FilterGroupKey;
            links.Load();
            return links;
        }
    }
}
