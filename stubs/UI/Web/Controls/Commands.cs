// Stand-in for the framework: the page commands an applet queues on its view.
namespace Welririx.UI.Web.Controls
{
    using System;
    using System.Data;
    using System.Web.UI;

    /// <summary>
    /// Base of the tree commands: they change the tree's value kept by the applet. A command
    /// applied to a view without that tree (another view of the applet) does nothing.
    /// </summary>
    public abstract class TreeCommand : PageCommand
    {
        protected TreeCommand(string treeId)
        {
            TreeId = treeId;
        }

        public string TreeId { get; private set; }

        protected internal override void Apply(Page page)
        {
            if (page.AppletContext != null && page.FindControlDeep(TreeId) is Tree)
                Apply(TreeSelectionState.Of(page.AppletContext, TreeId));
        }

        internal abstract void Apply(TreeSelectionState tree);
    }

    /// <summary>Adds a top-level node.</summary>
    public class CmdAddRootTreeNode : TreeCommand
    {
        private readonly TreeNodeWeb m_node;

        public CmdAddRootTreeNode(string treeId, TreeNodeWeb node)
            : base(treeId)
        {
            m_node = node;
        }

        internal override void Apply(TreeSelectionState tree)
        {
            tree.AddNode(null, m_node, true);
        }
    }

    /// <summary>Adds a node under a parent node (showParent: open the parent to show it).</summary>
    public class CmdAddTreeNode : TreeCommand
    {
        private readonly string m_parentId;
        private readonly TreeNodeWeb m_node;
        private readonly bool m_showParent;

        public CmdAddTreeNode(string treeId, string parentId, TreeNodeWeb node)
            : this(treeId, parentId, node, true)
        {
        }

        public CmdAddTreeNode(string treeId, string parentId, TreeNodeWeb node, bool showParent)
            : base(treeId)
        {
            m_parentId = parentId;
            m_node = node;
            m_showParent = showParent;
        }

        public CmdAddTreeNode(string treeId, string parentId, string nodeId, string text, string icon)
            : this(treeId, parentId, new TreeNodeWeb(nodeId, text) { IconUrl = icon }, true)
        {
        }

        internal override void Apply(TreeSelectionState tree)
        {
            tree.AddNode(m_parentId, m_node, m_showParent);
        }
    }

    /// <summary>Tells the tree that all children of the node are loaded.</summary>
    public class CmdNoMoreTreeNodes : TreeCommand
    {
        private readonly string m_nodeId;

        public CmdNoMoreTreeNodes(string treeId, string nodeId)
            : base(treeId)
        {
            m_nodeId = nodeId;
        }

        internal override void Apply(TreeSelectionState tree)
        {
            TreeNodeWeb node = tree.FindNode(m_nodeId);
            if (node != null)
                node.NoMoreNodes = true;
        }
    }

    /// <summary>Drops the children of a node so that they are loaded again when it is opened.</summary>
    public class CmdResetNode : TreeCommand
    {
        private readonly string m_nodeId;

        public CmdResetNode(string treeId, string nodeId)
            : base(treeId)
        {
            m_nodeId = nodeId;
        }

        internal override void Apply(TreeSelectionState tree)
        {
            TreeNodeWeb node = tree.FindNode(m_nodeId);
            if (node == null)
                return;
            node.Children.Clear();
            node.NoMoreNodes = false;
            node.Expanded = false;
        }
    }

    public class CmdTreeDeleteNode : TreeCommand
    {
        private readonly string m_nodeId;

        public CmdTreeDeleteNode(string treeId, string nodeId)
            : base(treeId)
        {
            m_nodeId = nodeId;
        }

        internal override void Apply(TreeSelectionState tree)
        {
            tree.Remove(m_nodeId);
        }
    }

    /// <summary>Puts a new node (text, icon, menu) in place of a node, keeping its children.</summary>
    public class CmdTreeReplaceNode : TreeCommand
    {
        private readonly string m_nodeId;
        private readonly TreeNodeWeb m_node;

        public CmdTreeReplaceNode(string treeId, string nodeId, TreeNodeWeb node)
            : base(treeId)
        {
            m_nodeId = nodeId;
            m_node = node;
        }

        internal override void Apply(TreeSelectionState tree)
        {
            tree.Replace(m_nodeId, m_node);
        }
    }

    /// <summary>Sets (replace) or extends the context menu of a node.</summary>
    public class CmdAddTreeContextMenuCommands : TreeCommand
    {
        private readonly string m_nodeId;
        private readonly bool m_replace;
        private readonly MenuCommandCollection m_commands;

        public CmdAddTreeContextMenuCommands(string treeId, string nodeId, bool replace, MenuCommandCollection commands)
            : base(treeId)
        {
            m_nodeId = nodeId;
            m_replace = replace;
            m_commands = commands;
        }

        internal override void Apply(TreeSelectionState tree)
        {
            TreeNodeWeb node = tree.FindNode(m_nodeId);
            if (node == null)
                return;
            if (m_replace || node.ContextMenu == null)
                node.ContextMenu = new MenuCommandCollection();
            foreach (MenuCommand command in m_commands)
                node.ContextMenu.Add(command);
        }
    }

    /// <summary>Loads a user control into a container of the view (done by SwapView).</summary>
    public class CmdSwapView : PageCommand
    {
        public CmdSwapView(string containerId, string url)
        {
            ContainerId = containerId;
            Url = url;
        }

        public string ContainerId { get; private set; }
        public string Url { get; private set; }

        /// <summary>Loads the view; its grids bind their data afresh (a grid kept from an earlier swap showed other rows).</summary>
        protected internal override void Apply(Page page)
        {
            page.LoadSwap(ContainerId, Url, true);
            Control container = page.FindControlDeep(ContainerId);
            if (container != null)
                RefreshGrids(container);
        }

        private static void RefreshGrids(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is Grid)
                    ((Grid)child).State.Refresh(true);
                RefreshGrids(child);
            }
        }
    }

    /// <summary>Puts the input focus on the element with the client ID.</summary>
    public class CmdSetFocus : PageCommand
    {
        private readonly string m_clientId;

        public CmdSetFocus(string clientId)
        {
            m_clientId = clientId;
        }

        protected internal override void Apply(Page page)
        {
            page.SetFocus(m_clientId);
        }
    }

    /// <summary>Enables or disables a button (of a navigation bar).</summary>
    public class CmdSetInternalButtonDisabled : PageCommand
    {
        private readonly string m_barId;
        private readonly string m_buttonId;
        private readonly bool m_disabled;

        public CmdSetInternalButtonDisabled(string buttonId, bool disabled)
            : this(null, buttonId, disabled)
        {
        }

        public CmdSetInternalButtonDisabled(string barId, string buttonId, bool disabled)
        {
            m_barId = barId;
            m_buttonId = buttonId;
            m_disabled = disabled;
        }

        protected internal override void Apply(Page page)
        {
            Control scope = m_barId == null ? page : page.FindControlDeep(m_barId);
            Control button = scope == null ? null : (scope.ID == m_buttonId ? scope : FindIn(scope));
            if (button is System.Web.UI.WebControls.WebControl)
                ((System.Web.UI.WebControls.WebControl)button).Enabled = !m_disabled;
        }

        private Control FindIn(Control scope)
        {
            foreach (Control child in scope.Controls)
            {
                if (child.ID == m_buttonId)
                    return child;
                Control found = FindIn(child);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    /// <summary>Replaces or extends the rows of a grid with the rows of a table.</summary>
    public class CmdModifyGrid : PageCommand
    {
        private readonly string m_gridId;
        private DataTable m_rows;

        public CmdModifyGrid(string gridId)
        {
            m_gridId = gridId;
        }

        /// <summary>Show the grid's column captions.</summary>
        public bool UseCaption { get; set; }
        public bool ClearFirst { get; set; }

        public void AppendRows(DataTable rows)
        {
            m_rows = rows;
        }

        protected internal override void Apply(Page page)
        {
            if (page.AppletContext == null)
                return;
            GridState grid = page.AppletContext.ControlValues[m_gridId] as GridState;
            if (grid == null)
            {
                grid = new GridState(m_gridId);
                page.AppletContext.ControlValues[m_gridId] = grid;
            }
            if (ClearFirst)
                grid.ClearData();
            if (m_rows != null)
                grid.AddData(m_rows);
        }
    }

    /// <summary>A message box; its enums name the box types and buttons.</summary>
    public class CmdShowMessageBox
    {
        public enum MessageBoxType
        {
            OK,
            YESNO,
            ERROR
        }

        public enum MessageBoxButton
        {
            YES,
            NO
        }
    }
}
