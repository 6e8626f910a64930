// Stand-in for the framework's agency utilities: the wizard that creates the detail page of a component.
namespace Welririx.Core.AgencyUtils
{
    using Welririx.Content.Editor;
    using Welririx.Core;
    using Welririx.UI.Web;

    public class CreateDetailPageWizard : ChildVisualApplet
    {
        /// <summary>
        /// Registers a new page for the component in the namespace of the root path
        /// ("CDR/CodeEnforcementCase/" gives Welririx.CDR.CodeEnforcementCase) and closes with the
        /// page's namespace and class name.
        /// </summary>
        public Result InitView(string title, string componentMoniker, string popupMoniker, string rootPath)
        {
            string ns = "Welririx." + rootPath.Trim('/').Replace('/', '.');
            ContentPage page = new ContentPage { CurrentUser = CurrentUser, ComponentMoniker = componentMoniker, Title = title };
            Result result = page.Add();
            string className = Moniker.GetCompName(componentMoniker) + "Page" + page.PageKey;
            page.ClassName = ns + "." + className;
            result += page.Update();
            return result.IsSuccess ? CloseModalView(new object[] { ns, className }) : result;
        }
    }
}
