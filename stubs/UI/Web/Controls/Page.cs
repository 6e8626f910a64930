// Stand-in for the framework: the web page of an applet's view and its postback dispatcher.
namespace Welririx.UI.Web.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Welririx.Core;
    using Welririx.UI.Web;

    /// <summary>
    /// A view of an applet. The query parameter "wxi" names the applet instance. On the first
    /// request the applet's InitialLoad runs; on a postback the posted values go into the applet's
    /// control values and the event of the clicked control runs. Then the browser is sent to the
    /// view the applet shows now, or this view is rendered again with the control values, the
    /// queued page commands, the validation messages and the pending message boxes.
    /// </summary>
    public class Page : System.Web.UI.Page
    {
        public const string InstanceParameter = "wxi";

        private VisualContext m_context;
        private VisualApplet m_applet;
        private ViewEntry m_view;
        private bool m_collected;
        private bool m_redirecting;
        private Literal m_notices;
        private readonly List<PageCommand> m_unbound = new List<PageCommand>();

        public Page()
        {
            EnableEventValidation = false;
            ScriptMgr = new PageScripts();
        }

        /// <summary>A page that is not on screen: its commands wait in the context until its view is shown.</summary>
        internal Page(VisualContext context)
            : this()
        {
            m_context = context;
        }

        public string HeaderTitle { get; set; }

        public PageScripts ScriptMgr { get; private set; }

        /// <summary>True once the browser is being sent to another view: this page is not rendered.</summary>
        internal bool Redirecting { get { return m_redirecting; } }

        /// <summary>True while a user control newly swapped in by the applet is loaded (its grids do not take over kept values).</summary>
        internal bool LoadingNewSwap { get; private set; }

        /// <summary>The context of the applet this page is the view of (null for a page without applet).</summary>
        public VisualContext AppletContext { get { return m_context; } }

        /// <summary>Queues a command for this view; commands are applied in order before it is rendered.</summary>
        public Result AddCommand(PageCommand command)
        {
            if (command == null)
                return new Result(9, ResultSeverity.Error, "No command.");
            (m_context != null ? m_context.Commands : m_unbound).Add(command);
            return Result.Success;
        }

        /// <summary>Finds a control by ID anywhere on the page, inside user controls too.</summary>
        public Control FindControlDeep(string id)
        {
            return FindIn(this, id);
        }

        private static Control FindIn(Control parent, string id)
        {
            foreach (Control child in parent.Controls)
            {
                if (child.ID == id)
                    return child;
                Control found = FindIn(child, id);
                if (found != null)
                    return found;
            }
            return null;
        }

        #region Life cycle

        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);
            m_context = VisualContext.Find(Request.QueryString[InstanceParameter]);
            if (m_context == null)
                return;
            m_view = m_context.CurrentView;
            m_context.Page = this;
            m_applet = VisualApplet.Activate(m_context, this);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (m_view != null)
                foreach (KeyValuePair<string, string> swap in m_view.Swaps)
                    LoadSwap(swap.Key, swap.Value);
            if (Form != null)
            {
                m_notices = new Literal { EnableViewState = false };
                Form.Controls.AddAt(0, m_notices);
                Form.Controls.Add(new MessageBoxHost { ID = "wxMessages" });
            }
        }

        /// <summary>Loads a user control into a container of this page (null empties it); a new view (swapped by the applet now) starts with empty grids.</summary>
        internal void LoadSwap(string containerId, string url, bool newView = false)
        {
            UserControlContainer container = FindControlDeep(containerId) as UserControlContainer;
            if (container == null)
                return;
            container.Controls.Clear();
            container.Url = url;
            LoadingNewSwap = newView;
            if (url != null)
            {
                Control view = LoadControl(url);
                view.ID = containerId + "View";
                container.Controls.Add(view);
            }
            LoadingNewSwap = false;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (m_applet == null)
                return;
            if (!IsPostBack)
            {
                // A view shown again (after a child view closed) keeps what its InitialLoad set.
                if (m_view != null && m_view.Loaded)
                    KeepControlStates(this, false);
                Report(m_applet.LoadView());
            }
        }

        /// <summary>
        /// With record, notes the visible and enabled flags of the view's controls (not inside a
        /// hidden one); otherwise gives the controls the flags noted when the view was last shown.
        /// </summary>
        private void KeepControlStates(Control parent, bool record)
        {
            foreach (Control control in parent.Controls)
            {
                WebControl web = control as WebControl;
                bool[] state;
                if (web != null && web.ID != null)
                {
                    if (record)
                        m_view.ControlStates[web.UniqueID] = new[] { web.Visible, web.Enabled };
                    else if (m_view.ControlStates.TryGetValue(web.UniqueID, out state))
                    {
                        web.Visible = state[0];
                        web.Enabled = state[1];
                    }
                }
                if (!record || control.Visible)
                    KeepControlStates(control, record);
            }
        }

        /// <summary>Runs an applet event raised by a control of this page, then follows the applet to its next view.</summary>
        public void RaiseAppletEvent(string eventName, string sourceId, params object[] args)
        {
            if (!string.IsNullOrEmpty(eventName))
                Run(sourceId, () => m_applet.RunEvent(eventName, args));
        }

        /// <summary>Runs the grid's delete, add or update event, or binds its rows to the bound collection when it names none.</summary>
        internal void RaiseGridEdits(Grid grid, string eventName, Func<VisualApplet, Result> binding)
        {
            if (!string.IsNullOrEmpty(eventName))
                RaiseAppletEvent(eventName, grid.ID);
            else
                Run(grid.ID, () => binding(m_applet));
        }

        private void Run(string sourceId, Func<Result> handler)
        {
            if (m_applet == null || m_redirecting)
                return;
            CollectValues();
            m_context.SourceID = sourceId;
            m_context.ValidationMessages.Clear();
            VisualContext.NavigateTarget = null;
            VisualContext.NavigateHome = false;
            Result result;
            try
            {
                result = handler();
            }
            catch (Exception exception)
            {
                result = m_applet.OpenErrorBox(exception);
            }
            Report(result);
            FollowNavigation();
        }

        /// <summary>Runs the callback of a Yes/No box with the pressed button's label.</summary>
        internal void AnswerMessage(MessageBoxEntry entry, string answer)
        {
            VisualContext context = VisualContext.Find(entry.InstanceId);
            if (context == null || entry.CallbackName == null)
                return;
            CollectValues();
            VisualContext.NavigateTarget = null;
            VisualContext.NavigateHome = false;
            VisualApplet applet = context == m_context ? m_applet : VisualApplet.Activate(context, null);
            Result result;
            try
            {
                result = applet.RunEvent(entry.CallbackName, new object[] { answer });
            }
            catch (Exception exception)
            {
                result = applet.OpenErrorBox(exception);
            }
            if (applet != m_applet)
                applet.EndRequest();
            Report(result);
            FollowNavigation();
        }

        private void FollowNavigation()
        {
            VisualContext target = VisualContext.NavigateTarget;
            string url = null;
            if (VisualContext.NavigateHome)
                url = ResolveUrl("~/");
            else if (target != null && target.CurrentView == null)
                url = ResolveUrl("~/");
            else if (target != null && (target != m_context || target.CurrentView != m_view))
                url = VisualApplet.ViewUrlOf(target);
            if (url == null)
                return;
            m_redirecting = true;
            m_applet.EndRequest();
            Response.Redirect(url, false);
            Context.ApplicationInstance.CompleteRequest();
        }

        private void Report(Result result)
        {
            if (result != null && result.HasFailed && !string.IsNullOrEmpty(result.Description))
                VisualContext.PendingMessages.Add(new MessageBoxEntry { Text = result.Description, Type = CmdShowMessageBox.MessageBoxType.ERROR });
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
            if (m_applet != null && IsPostBack)
                CollectValues();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (m_applet == null || m_redirecting)
                return;
            List<PageCommand> commands = new List<PageCommand>(m_context.Commands);
            m_context.Commands.Clear();
            foreach (PageCommand command in commands)
                command.Apply(this);
            ShowValues(this);
            m_context.SetControlIds.Clear();
            if (m_view != null)
                KeepControlStates(this, true);
            string title = HeaderTitle ?? (m_view == null ? null : m_view.Title);
            if (title != null && Header != null)
                Title = title;
            if (m_notices != null)
                m_notices.Text = Notices();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (!m_redirecting)
                base.Render(writer);
        }

        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);
            if (m_applet != null && !m_redirecting)
                m_applet.EndRequest();
        }

        #endregion

        #region Control values

        /// <summary>Copies the posted values of the value controls into the applet's control values.</summary>
        private void CollectValues()
        {
            if (m_collected || !IsPostBack)
                return;
            m_collected = true;
            Collect(this);
        }

        private void Collect(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                if (control.ID != null && control.Visible)
                {
                    object value;
                    if (ValueOf(control, out value))
                    {
                        m_context.ControlValues[control.ID] = value;
                        WriteBound(control, value);
                    }
                }
                if (!(control is Grid) && !(control is Tree))
                    Collect(control);
            }
        }

        private static bool ValueOf(Control control, out object value)
        {
            value = null;
            if (control is Grid || control is Tree)
                return false;
            if (control is ICheckBoxControl)
                value = ((ICheckBoxControl)control).Checked;
            else if (control is DropDownBox)
                value = ((DropDownBox)control).SelectedValue;
            else if (control is ListControl)
                value = ((ListControl)control).SelectedValue;
            else if (control is IEditableTextControl)
                value = ((IEditableTextControl)control).Text;
            else
                return false;
            return true;
        }

        /// <summary>The component a control's Bind names (its first part is the CompList ID), and the property path in it.</summary>
        private object BoundComponent(Control control, out string path)
        {
            IBoundControl bound = control as IBoundControl;
            int dot = bound == null || bound.Bind == null ? -1 : bound.Bind.IndexOf('.');
            path = dot < 0 ? null : bound.Bind.Substring(dot + 1);
            return dot < 0 ? null : m_context.CompList.GetByID(bound.Bind.Substring(0, dot));
        }

        /// <summary>Writes a posted value into the bound property (a value that does not convert is left out).</summary>
        private void WriteBound(Control control, object value)
        {
            string path;
            object component = BoundComponent(control, out path);
            if (component == null)
                return;
            try
            {
                GridState.Assign(component, path, value);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException)
            {
            }
        }

        /// <summary>Shows the applet's control values in the controls; a bound control the applet did not set shows its property.</summary>
        private void ShowValues(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                string path = null;
                object component = control.ID == null || m_context.SetControlIds.Contains(control.ID) ? null : BoundComponent(control, out path);
                if (component != null || (control.ID != null && m_context.ControlValues.ContainsKey(control.ID)))
                {
                    object value = component != null ? GridState.Evaluate(component, path) : m_context.ControlValues[control.ID];
                    if (control is ICheckBoxControl)
                        ((ICheckBoxControl)control).Checked = value is bool ? (bool)value : string.Equals(Convert.ToString(value), "true", StringComparison.OrdinalIgnoreCase);
                    else if (control is DropDownBox)
                        ((DropDownBox)control).SelectedValue = Text(value);
                    else if (control is ListControl)
                    {
                        ListItem item = ((ListControl)control).Items.FindByValue(Text(value));
                        ((ListControl)control).ClearSelection();
                        if (item != null)
                            item.Selected = true;
                    }
                    else if (control is ITextControl)
                        ((ITextControl)control).Text = Text(value);
                }
                ShowValues(control);
            }
        }

        private static string Text(object value)
        {
            if (value is DateTime)
                return ((DateTime)value) == DateTime.MinValue ? string.Empty : ((DateTime)value).ToString("d", CultureInfo.CurrentCulture);
            return Convert.ToString(value, CultureInfo.CurrentCulture) ?? string.Empty;
        }

        /// <summary>Checks required and formatted edit boxes; failures become validation messages.</summary>
        internal void ValidateControls(VisualContext context, PageValidationMode mode)
        {
            CollectValues();
            Validate(this, context, mode);
        }

        private static void Validate(Control parent, VisualContext context, PageValidationMode mode)
        {
            foreach (Control control in parent.Controls)
            {
                EditBox box = control as EditBox;
                if (box != null && box.Visible && box.Enabled)
                {
                    string text = Convert.ToString(context.ControlValues[box.ID]).Trim();
                    string message = null;
                    int number;
                    DateTime date;
                    if (text.Length == 0 && box.Required)
                        message = "A value is required.";
                    else if (text.Length > 0 && box.Format == EditBox.TextFormats.Integer && !int.TryParse(text, out number))
                        message = "Enter a whole number.";
                    else if (text.Length > 0 && box.Format == EditBox.TextFormats.Date && !DateTime.TryParse(text, out date))
                        message = "Enter a date.";
                    else if (mode == PageValidationMode.Full && box.MaxSize > 0 && text.Length > box.MaxSize)
                        message = "Enter at most " + box.MaxSize + " characters.";
                    if (message != null && !context.ValidationMessages.ContainsKey(box.ID))
                        context.ValidationMessages[box.ID] = message;
                }
                Validate(control, context, mode);
            }
        }

        #endregion

        #region Notices

        /// <summary>The HTML of the pending message boxes and validation messages.</summary>
        private string Notices()
        {
            StringBuilder html = new StringBuilder();
            foreach (DictionaryEntry entry in m_context.ValidationMessages)
                html.AppendFormat("<div class=\"wx-validation\">{0}: {1}</div>", HttpUtility.HtmlEncode(entry.Key), HttpUtility.HtmlEncode(entry.Value));
            MessageBoxHost host = FindControlDeep("wxMessages") as MessageBoxHost;
            List<MessageBoxEntry> messages = VisualContext.PendingMessages;
            for (int i = 0; i < messages.Count; i++)
            {
                MessageBoxEntry message = messages[i];
                html.AppendFormat("<div class=\"wx-message\" id=\"wxMessage{0}\"><p>{1}</p>", i, HttpUtility.HtmlEncode(message.Text));
                if (message.Type == CmdShowMessageBox.MessageBoxType.YESNO && host != null)
                {
                    html.AppendFormat("<a href=\"{0}\">Yes</a> ", ClientScript.GetPostBackClientHyperlink(host, "Yes|" + i));
                    html.AppendFormat("<a href=\"{0}\">No</a>", ClientScript.GetPostBackClientHyperlink(host, "No|" + i));
                }
                else
                    html.AppendFormat("<a href=\"#\" onclick=\"this.parentNode.style.display='none';return false;\">OK</a>");
                html.Append("</div>");
            }
            if (host != null)
                host.Shown = new List<MessageBoxEntry>(messages);
            messages.Clear();
            return html.ToString();
        }

        /// <summary>Receives the answer to a Yes/No box shown on the previous rendering.</summary>
        private class MessageBoxHost : Control, IPostBackEventHandler
        {
            public List<MessageBoxEntry> Shown
            {
                get { return (List<MessageBoxEntry>)Page.Session["Welririx.UI.Web.ShownMessages"]; }
                set { Page.Session["Welririx.UI.Web.ShownMessages"] = value; }
            }

            public void RaisePostBackEvent(string eventArgument)
            {
                string[] parts = eventArgument.Split('|');
                List<MessageBoxEntry> shown = Shown;
                int index;
                if (shown != null && parts.Length == 2 && int.TryParse(parts[1], out index) && index < shown.Count)
                    ((Page)Page).AnswerMessage(shown[index], parts[0]);
            }
        }

        #endregion
    }

    /// <summary>A page that shows one record (the add-on and detail editors).</summary>
    public class InfoViewerPage : Page
    {
    }

    /// <summary>The client scripts a page asks for by name.</summary>
    public class PageScripts
    {
        public PageScripts()
        {
            Includes = new List<string>();
        }

        public List<string> Includes { get; private set; }
    }

    /// <summary>A change to a view that an applet queues on its page.</summary>
    public abstract class PageCommand
    {
        /// <summary>Applies the change to the page (or, for control state, to the applet's control values).</summary>
        protected internal abstract void Apply(Page page);
    }
}
