// Stand-in for the framework: the per-instance context of an applet, kept in the ASP.NET session.
namespace Welririx.UI.Web
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Web;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;

    /// <summary>Identifies one running applet instance.</summary>
    public class Context
    {
        public string InstanceId { get; protected set; }
    }

    /// <summary>
    /// Everything an applet instance keeps between requests: control values (control ID -> string,
    /// GridState or TreeSelectionState), state values, its components, its stack of views, the
    /// commands waiting for its view and the parent (with the parent's callback) that opened it.
    /// </summary>
    public class VisualContext : Context
    {
        private const string KeyPrefix = "Welririx.UI.Web.VisualContext:";

        public VisualContext(string sourceID, Page page, IDictionary controlValues, VisualContext parent, string moniker, object data, EventDelegate callback)
        {
            InstanceId = Guid.NewGuid().ToString("N");
            SourceID = sourceID;
            Page = page;
            Moniker = moniker;
            Data = data;
            ControlValues = controlValues == null ? new Hashtable() : new Hashtable(controlValues);
            StateValues = new Hashtable();
            CompList = new ComponentList();
            Views = new List<ViewEntry>();
            Commands = new List<PageCommand>();
            ValidationMessages = new Hashtable();
            SetControlIds = new HashSet<string>();
            Children = new List<string>();
            if (parent != null)
            {
                ParentId = parent.InstanceId;
                parent.Children.Add(InstanceId);
            }
            if (callback != null)
                CallbackName = callback.Method.Name;
        }

        /// <summary>Full class name of the applet that owns this context.</summary>
        public string Moniker { get; private set; }

        /// <summary>ID of the control that raised the event being handled.</summary>
        public string SourceID { get; set; }

        /// <summary>The page of the current request (or a detached page when this applet is not on screen).</summary>
        public Page Page { get; set; }

        public object Data { get; set; }
        public Hashtable ControlValues { get; private set; }
        public Hashtable StateValues { get; private set; }
        public ComponentList CompList { get; private set; }
        public SessionValues Session { get { return SessionValues.Current; } }

        public string ParentId { get; private set; }
        public string CallbackName { get; private set; }
        public List<string> Children { get; private set; }

        /// <summary>The views of this applet, the one on screen last.</summary>
        public List<ViewEntry> Views { get; private set; }

        /// <summary>Page commands queued for this applet's view, applied when it is next shown.</summary>
        public List<PageCommand> Commands { get; private set; }

        /// <summary>Validation messages by control ID, shown on the next rendering of the view.</summary>
        public Hashtable ValidationMessages { get; private set; }

        /// <summary>IDs of the controls the applet set since its view was last rendered (they show that value, not their Bind).</summary>
        internal HashSet<string> SetControlIds { get; private set; }

        public ViewEntry CurrentView { get { return Views.Count == 0 ? null : Views[Views.Count - 1]; } }

        public string ViewUrl { get { return CurrentView == null ? null : CurrentView.Url; } }

        public VisualContext Parent { get { return ParentId == null ? null : Find(ParentId); } }

        #region Registry

        public static VisualContext Find(string instanceId)
        {
            return instanceId == null ? null : SessionValues.Current[KeyPrefix + instanceId] as VisualContext;
        }

        internal void Register()
        {
            Session[KeyPrefix + InstanceId] = this;
        }

        internal void Unregister()
        {
            foreach (string child in Children.ToArray())
            {
                VisualContext childContext = Find(child);
                if (childContext != null)
                    childContext.Unregister();
            }
            Session.Remove(KeyPrefix + InstanceId);
            VisualContext parent = Parent;
            if (parent != null)
                parent.Children.Remove(InstanceId);
        }

        #endregion

        /// <summary>The context whose view the browser is to be sent to at the end of this request.</summary>
        public static VisualContext NavigateTarget
        {
            get { return Items["Welririx.UI.Web.NavigateTarget"] as VisualContext; }
            set { Items["Welririx.UI.Web.NavigateTarget"] = value; }
        }

        /// <summary>Set when the last view of a top-level applet was closed: the browser returns to the start.</summary>
        public static bool NavigateHome
        {
            get { return Items["Welririx.UI.Web.NavigateHome"] != null; }
            set { Items["Welririx.UI.Web.NavigateHome"] = value ? (object)true : null; }
        }

        private static IDictionary Items
        {
            get { return HttpContext.Current.Items; }
        }

        /// <summary>Message boxes waiting for the next page shown in this session.</summary>
        public static List<MessageBoxEntry> PendingMessages
        {
            get
            {
                List<MessageBoxEntry> list = SessionValues.Current["Welririx.UI.Web.Messages"] as List<MessageBoxEntry>;
                if (list == null)
                {
                    list = new List<MessageBoxEntry>();
                    SessionValues.Current["Welririx.UI.Web.Messages"] = list;
                }
                return list;
            }
        }
    }

    /// <summary>One view of an applet: its URL, whether it is modal, its title and the user controls swapped into it.</summary>
    public class ViewEntry
    {
        public ViewEntry(string url, bool modal, string title)
        {
            Url = url;
            Modal = modal;
            Title = title;
            Swaps = new Dictionary<string, string>();
            ControlStates = new Dictionary<string, bool[]>();
        }

        public string Url { get; private set; }
        public bool Modal { get; private set; }
        public string Title { get; private set; }

        /// <summary>True once the applet's InitialLoad ran for this view.</summary>
        public bool Loaded { get; set; }

        /// <summary>Container ID -> user control path loaded into it.</summary>
        public Dictionary<string, string> Swaps { get; private set; }

        /// <summary>Control unique ID -> its visible and enabled flags when the view was last shown.</summary>
        public Dictionary<string, bool[]> ControlStates { get; private set; }
    }

    /// <summary>A message box waiting to be shown; a Yes/No box calls the applet's callback on Yes.</summary>
    public class MessageBoxEntry
    {
        public string Text { get; set; }
        public CmdShowMessageBox.MessageBoxType Type { get; set; }
        public string InstanceId { get; set; }
        public string CallbackName { get; set; }
        public CmdShowMessageBox.MessageBoxButton DefaultButton { get; set; }
    }

    /// <summary>Session values: the ASP.NET session of the request.</summary>
    public sealed class SessionValues
    {
        public static SessionValues Current { get { return new SessionValues(); } }

        public object this[string key]
        {
            get { return HttpContext.Current.Session[key]; }
            set { HttpContext.Current.Session[key] = value; }
        }

        public void Remove(string key)
        {
            HttpContext.Current.Session.Remove(key);
        }
    }

    /// <summary>The components an applet works on, by ID.</summary>
    public class ComponentList
    {
        private readonly Hashtable m_items = new Hashtable();

        /// <summary>The user that components created by moniker are made for.</summary>
        public object User { get; set; }

        public object GetByID(string id)
        {
            return id == null ? null : m_items[id];
        }

        public Result Add(object component, string id)
        {
            if (component == null)
                return new Result(2, ResultSeverity.Error, "No component to add as '" + id + "'.");
            m_items[id] = component;
            return Result.Success;
        }

        /// <summary>Creates the component named by the moniker and adds it.</summary>
        public Result Add(string moniker, string id)
        {
            object component = ComponentFactory.Create(moniker, User);
            if (component == null)
                return new Result(2, ResultSeverity.Error, "Cannot create component " + moniker + ".");
            return Add(component, id);
        }

        public Result Remove(object component, string id)
        {
            if (!ReferenceEquals(m_items[id], component))
                return Result.NoDataFound;
            m_items.Remove(id);
            return Result.Success;
        }

        public Result RemoveByID(string id)
        {
            if (!m_items.ContainsKey(id))
                return Result.NoDataFound;
            m_items.Remove(id);
            return Result.Success;
        }

        public Result Clear()
        {
            m_items.Clear();
            return Result.Success;
        }
    }

    /// <summary>A handle on a child applet instance embedded in this applet's view.</summary>
    public class VisualDelegate
    {
        public VisualDelegate(VisualContext context)
        {
            Context = context;
        }

        public VisualContext Context { get; private set; }
    }
}
