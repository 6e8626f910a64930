namespace Welririx.CDR.CodeEnforcement.Tests
{
    using System.Linq;
    using Welririx.Core;
    using Welririx.UI.Web;
    using Xunit;

    public class CategoryLookupAppletTests
    {
        private const string Tree = "trCategoryTree";

        /// <summary>Opens the manager and, from it, the category picker as its child.</summary>
        private static VisualContext OpenPicker(out VisualContext manager)
        {
            manager = AppletDriver.Open("Welririx.CDR.CodeEnforcement.CaseWorkflowManagerApplet");
            AppletDriver.Raise(manager, "OnCategoryPopup");
            VisualContext picker = VisualContext.Find(manager.Children.Single());
            Assert.Equal("/CategoryLookup.aspx", picker.ViewUrl);
            return picker;
        }

        [Fact]
        public void Select_HandsTheCategoryKeyOfTheNodeToTheManager()
        {
            ApplicationUser user = TestStore.Reset();
            ICaseTypeCategory housing = TestStore.New<ICaseTypeCategory>("CaseTypeCategory", user);
            housing.CaseTypeCategoryKey = 42;
            housing.CategoryName = "Housing";
            TestStore.Saved(housing);
            VisualContext manager;
            VisualContext picker = OpenPicker(out manager);

            AppletDriver.Select(picker, Tree, "42@AT");
            AppletDriver.Raise(picker, "OnSelect");

            Assert.Null(VisualContext.Find(picker.InstanceId));
            ICaseType caseType = (ICaseType)manager.CompList.GetByID("ApplType");
            Assert.Equal(42, caseType.CaseTypeCategory.CaseTypeCategoryKey);
            Assert.Equal("Housing", caseType.CaseTypeCategory.CategoryName);
        }

        [Fact]
        public void Select_WithNothingPicked_AsksForACategoryAndStaysOpen()
        {
            TestStore.Reset();
            VisualContext manager;
            VisualContext picker = OpenPicker(out manager);

            AppletDriver.Select(picker, Tree, null);
            AppletDriver.Raise(picker, "OnSelect");

            Assert.Equal("Select a Category from the tree.", VisualContext.PendingMessages.Single().Text);
            Assert.Same(picker, VisualContext.Find(picker.InstanceId));
            Assert.Equal("/CategoryLookup.aspx", picker.ViewUrl);
        }
    }
}
