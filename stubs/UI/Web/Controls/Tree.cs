// Stand-in for the framework: the tree control, its nodes, their context menus and the tree's value.
namespace Welririx.UI.Web.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Welririx.UI.Web;

    /// <summary>
    /// A command of a node's context menu: its text and the applet event (Rule) it raises. In
    /// markup, the MenuCommand children of a TreeNodeWeb are that node's menu.
    /// </summary>
    public class MenuCommand : Control
    {
        public MenuCommand()
        {
        }

        public MenuCommand(string text, string rule)
        {
            Text = text;
            Rule = rule;
        }

        public string Text { get; set; }
        public string Rule { get; set; }

        /// <summary>The access item needed to see the command.</summary>
        public int ViewAccessId { get; set; }
    }

    public class MenuCommandCollection : CollectionBase
    {
        public MenuCommand this[int index] { get { return (MenuCommand)List[index]; } }

        public void Add(MenuCommand command)
        {
            List.Add(command);
        }
    }

    /// <summary>A node of a tree. In markup, the Tree's TreeNodeWeb children (NodeId, Text) are its first nodes.</summary>
    [ParseChildren(false)]
    public class TreeNodeWeb : Control
    {
        public TreeNodeWeb()
            : this(null, null)
        {
        }

        public TreeNodeWeb(string nodeId, string text)
        {
            NodeId = nodeId;
            Text = text;
            ContextMenu = new MenuCommandCollection();
            Children = new List<TreeNodeWeb>();
        }

        /// <summary>A node of the tree's value made from this markup node and its markup children.</summary>
        internal TreeNodeWeb Copy()
        {
            TreeNodeWeb node = new TreeNodeWeb(NodeId ?? ID, Text) { IconUrl = IconUrl, IsSortedByText = IsSortedByText, Expanded = IsInitiallyExpanded };
            foreach (MenuCommand command in Controls.OfType<MenuCommand>())
                node.ContextMenu.Add(new MenuCommand(command.Text, command.Rule) { ViewAccessId = command.ViewAccessId });
            foreach (TreeNodeWeb child in Controls.OfType<TreeNodeWeb>())
                node.Children.Add(child.Copy());
            return node;
        }

        public string NodeId { get; set; }
        public string Text { get; set; }

        /// <summary>Name of the node's icon ("page", "none", ...).</summary>
        public string IconUrl { get; set; }

        /// <summary>The node is placed among its siblings in the order of their texts.</summary>
        public bool IsSortedByText { get; set; }

        public bool IsInitiallyExpanded { get; set; }
        public MenuCommandCollection ContextMenu { get; set; }
        public List<TreeNodeWeb> Children { get; private set; }

        /// <summary>Set by CmdNoMoreTreeNodes: all the node's children are loaded.</summary>
        public bool NoMoreNodes { get; set; }

        public bool Expanded { get; set; }
    }

    /// <summary>
    /// The value of a tree: its nodes (built by the tree commands), the selected nodes and the node
    /// the current event acts on.
    /// </summary>
    public class TreeSelectionState
    {
        public TreeSelectionState(string id)
        {
            ID = id;
            ActionNodeId = string.Empty;
            RootNodes = new List<TreeNodeWeb>();
            SelectedNodeIds = new List<string>();
        }

        public string ID { get; private set; }
        public string ActionNodeId { get; set; }
        public List<string> SelectedNodeIds { get; private set; }
        public List<TreeNodeWeb> RootNodes { get; private set; }

        public TreeNodeWeb FindNode(string nodeId)
        {
            TreeNodeWeb parent;
            return Find(RootNodes, nodeId, null, out parent);
        }

        internal void AddNode(string parentId, TreeNodeWeb node, bool showNode)
        {
            List<TreeNodeWeb> siblings = RootNodes;
            TreeNodeWeb parent = parentId == null ? null : FindNode(parentId);
            if (parent != null)
            {
                siblings = parent.Children;
                parent.Expanded |= showNode;
            }
            Remove(node.NodeId);
            int at = siblings.Count;
            if (node.IsSortedByText)
            {
                int sorted = siblings.FindIndex(n => string.Compare(n.Text, node.Text, StringComparison.CurrentCultureIgnoreCase) > 0);
                if (sorted >= 0)
                    at = sorted;
            }
            siblings.Insert(at, node);
            node.Expanded = node.IsInitiallyExpanded;
        }

        internal bool Remove(string nodeId)
        {
            TreeNodeWeb parent;
            TreeNodeWeb node = Find(RootNodes, nodeId, null, out parent);
            if (node == null)
                return false;
            (parent == null ? RootNodes : parent.Children).Remove(node);
            SelectedNodeIds.Remove(nodeId);
            return true;
        }

        internal void Replace(string nodeId, TreeNodeWeb replacement)
        {
            TreeNodeWeb parent;
            TreeNodeWeb node = Find(RootNodes, nodeId, null, out parent);
            if (node == null)
                return;
            List<TreeNodeWeb> siblings = parent == null ? RootNodes : parent.Children;
            replacement.Children.AddRange(node.Children);
            replacement.NoMoreNodes = node.NoMoreNodes;
            replacement.Expanded = node.Expanded;
            siblings[siblings.IndexOf(node)] = replacement;
        }

        private static TreeNodeWeb Find(List<TreeNodeWeb> nodes, string nodeId, TreeNodeWeb parent, out TreeNodeWeb foundParent)
        {
            foreach (TreeNodeWeb node in nodes)
            {
                if (node.NodeId == nodeId)
                {
                    foundParent = parent;
                    return node;
                }
                TreeNodeWeb found = Find(node.Children, nodeId, node, out foundParent);
                if (found != null)
                    return found;
            }
            foundParent = null;
            return null;
        }

        /// <summary>The state of a tree in the applet's control values, made when missing.</summary>
        internal static TreeSelectionState Of(VisualContext context, string treeId)
        {
            TreeSelectionState state = context.ControlValues[treeId] as TreeSelectionState;
            if (state == null)
            {
                state = new TreeSelectionState(treeId);
                context.ControlValues[treeId] = state;
            }
            return state;
        }
    }

    /// <summary>
    /// A tree shown as nested lists. Markup: its first nodes (TreeNodeWeb children), ExpandEvent (raised when a node whose children are
    /// not loaded is opened; a node that gets none is a leaf) and SelectEvent (raised when a node is
    /// clicked). Each node shows its context menu commands as links. ActionNodeId is the node acted on.
    /// </summary>
    [ParseChildren(false)]
    public class Tree : WebControl, IPostBackEventHandler
    {
        private string m_expandedId;

        public Tree()
            : base(HtmlTextWriterTag.Div)
        {
        }

        public string ExpandEvent { get; set; }
        public string SelectEvent { get; set; }

        /// <summary>A new tree value starts with the nodes given in markup.</summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            VisualContext context = ((Page)Page).AppletContext;
            if (context == null || context.ControlValues[ID] is TreeSelectionState)
                return;
            TreeSelectionState state = TreeSelectionState.Of(context, ID);
            foreach (TreeNodeWeb node in Controls.OfType<TreeNodeWeb>())
                state.RootNodes.Add(node.Copy());
        }

        private TreeSelectionState State
        {
            get
            {
                VisualContext context = ((Page)Page).AppletContext;
                return context == null ? new TreeSelectionState(ID) : TreeSelectionState.Of(context, ID);
            }
        }

        /// <summary>A node opened in this request that got no children (the page's commands are applied by now) is a leaf.</summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            TreeNodeWeb node = m_expandedId == null || ((Page)Page).Redirecting ? null : State.FindNode(m_expandedId);
            if (node != null && node.Children.Count == 0)
                node.NoMoreNodes = true;
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            TreeSelectionState state = State;
            RenderNodes(writer, state, state.RootNodes);
        }

        private void RenderNodes(HtmlTextWriter writer, TreeSelectionState state, List<TreeNodeWeb> nodes)
        {
            writer.Write("<ul class=\"wx-tree\">");
            foreach (TreeNodeWeb node in nodes)
            {
                bool selected = state.SelectedNodeIds.Contains(node.NodeId);
                writer.Write("<li>");
                if (node.Children.Count > 0 || !node.NoMoreNodes)
                    writer.Write("<a class=\"wx-toggle\" href=\"{0}\">{1}</a> ", Link("expand", node.NodeId), node.Expanded ? "[-]" : "[+]");
                writer.Write("<a class=\"{0}\" href=\"{1}\">{2}</a>", selected ? "wx-node wx-selected" : "wx-node", Link("select", node.NodeId), HttpUtility.HtmlEncode(node.Text));
                if (node.ContextMenu != null)
                    for (int i = 0; i < node.ContextMenu.Count; i++)
                        writer.Write(" <a class=\"wx-menu\" href=\"{0}\">{1}</a>", Link("menu", node.NodeId + "|" + i), HttpUtility.HtmlEncode(node.ContextMenu[i].Text));
                if (node.Expanded && node.Children.Count > 0)
                    RenderNodes(writer, state, node.Children);
                writer.Write("</li>");
            }
            writer.Write("</ul>");
        }

        private string Link(string action, string argument)
        {
            return HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackClientHyperlink(this, action + "|" + argument));
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            string[] parts = eventArgument.Split('|');
            TreeSelectionState state = State;
            TreeNodeWeb node = state.FindNode(parts[1]);
            if (node == null)
                return;
            state.ActionNodeId = node.NodeId;
            Page page = (Page)Page;
            switch (parts[0])
            {
                case "expand":
                    node.Expanded = !node.Expanded;
                    if (node.Expanded && node.Children.Count == 0 && !node.NoMoreNodes)
                    {
                        m_expandedId = node.NodeId;
                        page.RaiseAppletEvent(ExpandEvent, ID);
                    }
                    break;
                case "select":
                    state.SelectedNodeIds.Clear();
                    state.SelectedNodeIds.Add(node.NodeId);
                    page.RaiseAppletEvent(SelectEvent, ID);
                    break;
                case "menu":
                    int index = int.Parse(parts[2]);
                    if (node.ContextMenu != null && index < node.ContextMenu.Count)
                        page.RaiseAppletEvent(node.ContextMenu[index].Rule, ID);
                    break;
            }
        }
    }
}
