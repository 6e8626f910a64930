// Stand-in for the content editor module: the register of agency pages (such as the detail pages
// of detail types) and the applet that edits a page's title and description.
namespace Welririx.Content.Editor
{
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.UI.Web;

    /// <summary>An agency page: a class in a namespace, made for a business component.</summary>
    public class ContentPage : Component
    {
        [ComponentKey] public int PageKey { get; set; }
        /// <summary>The full class name, "namespace.class".</summary>
        [ComponentID] public string ClassName { get; set; }
        public string ComponentMoniker { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    }

    public class PageEditorApplet : ChildVisualApplet
    {
        /// <summary>Records the title and description of the page (registering it when new) and closes.</summary>
        public Result InitView(bool isNew, string className, string title, string description)
        {
            ContentPage page = new ContentPage { CurrentUser = CurrentUser, ClassName = className };
            bool known = page.LoadByID().IsSuccess && page.IsLoaded;
            page.Title = title;
            page.Description = description;
            Result result = known ? page.Update() : page.Add();
            return result.IsSuccess ? CloseModalView() : result;
        }
    }
}
