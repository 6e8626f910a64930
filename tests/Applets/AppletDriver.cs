namespace Welririx.CDR.CodeEnforcement.Tests
{
    using Welririx.Core;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Xunit;

    /// <summary>Drives applets as the page does, without views: open, pick a tree node, raise an event.</summary>
    internal static class AppletDriver
    {
        /// <summary>Opens a top-level applet and returns its context.</summary>
        public static VisualContext Open(string moniker)
        {
            VisualContext.PendingMessages.Clear();
            string url = VisualApplet.Open(moniker);
            Assert.NotNull(url);
            return VisualContext.Find(url.Substring(url.IndexOf(Page.InstanceParameter + "=") + Page.InstanceParameter.Length + 1));
        }

        /// <summary>The tree's value after a click on the node; null: no node picked (the empty node ID).</summary>
        public static void Select(VisualContext context, string treeId, string nodeId)
        {
            TreeSelectionState tree = new TreeSelectionState(treeId) { ActionNodeId = nodeId ?? NullDefault.StringDefault };
            if (nodeId != null)
                tree.SelectedNodeIds.Add(nodeId);
            context.ControlValues[treeId] = tree;
        }

        /// <summary>Runs the event by name and fails the test when it fails.</summary>
        public static void Raise(VisualContext context, string eventName, params object[] args)
        {
            Result result = VisualApplet.CallEventProc(context, eventName, null, args);
            Assert.True(result.IsSuccess, result.Description);
        }
    }
}
