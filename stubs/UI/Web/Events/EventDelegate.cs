// Stand-in for the framework: the signature of applet event handlers and callbacks.
namespace Welririx.UI.Web.Events
{
    using Welririx.Core;

    public delegate Result EventDelegate(params object[] val);
}
