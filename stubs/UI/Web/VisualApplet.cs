// Stand-in for the framework: the applet base classes (controllers of the web views).
namespace Welririx.UI.Web
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Web;
    using System.Web.Hosting;
    using System.Web.UI;
    using System.Xml;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;
    using Page = Welririx.UI.Web.Controls.Page;

    /// <summary>
    /// Base of every applet. An applet object lives for one request: it is created from its
    /// VisualContext (kept in the session), reads its state, handles one event and saves its state.
    /// </summary>
    public abstract class VisualApplet
    {
        private bool m_ended;

        public VisualContext VContext { get; private set; }

        #region Creation and dispatch

        /// <summary>Starts a top-level applet and returns the URL of its first view (null if it opened none).</summary>
        public static string Open(string moniker)
        {
            VisualContext context = new VisualContext(null, null, null, null, moniker, null, null);
            context.Register();
            VisualApplet applet = Activate(context, null);
            Result result = applet.SetDefaultValues();
            if (result.IsSuccess)
                result = applet.InitView();
            applet.SaveStateSettings(true);
            if (context.Views.Count == 0)
            {
                context.Unregister();
                return null;
            }
            return ViewUrlOf(context);
        }

        /// <summary>The URL that shows the context's current view.</summary>
        public static string ViewUrlOf(VisualContext context)
        {
            string url = context.ViewUrl;
            return url + (url.IndexOf('?') < 0 ? "?" : "&") + Page.InstanceParameter + "=" + context.InstanceId;
        }

        /// <summary>Creates the applet object of a context for this request and lets it read its state.</summary>
        public static VisualApplet Activate(VisualContext context, Page page)
        {
            Type type = ComponentFactory.FindType(context.Moniker);
            if (type == null)
                throw new InvalidOperationException("Applet " + context.Moniker + " does not exist.");
            VisualApplet applet = (VisualApplet)Activator.CreateInstance(type, true);
            applet.VContext = context;
            context.Page = page ?? new Page(context);
            context.CompList.User = applet.CurrentUser;
            applet.RetrieveStateSettings();
            return applet;
        }

        /// <summary>Runs one event of the applet of the given context by name.</summary>
        public static Result CallEventProc(VisualContext context, string eventName, object sender, object[] args)
        {
            VisualApplet applet = Activate(context, context.Page);
            Result result = applet.RunEvent(eventName, args);
            applet.SaveStateSettings(true);
            return result;
        }

        /// <summary>Calls a method of this applet by name (the dispatcher's entry point).</summary>
        public Result RunEvent(string eventName, object[] args)
        {
            bool found;
            object value = Invoke(this, eventName, args ?? new object[0], out found);
            if (!found)
                return new Result(3, ResultSeverity.Error, GetType().Name + " has no event " + eventName + ".");
            return value as Result ?? Result.Success;
        }

        /// <summary>Runs InitialLoad once for the view now on screen.</summary>
        public Result LoadView()
        {
            ViewEntry view = VContext.CurrentView;
            if (view == null || view.Loaded)
                return Result.Success;
            view.Loaded = true;
            return InitialLoad();
        }

        /// <summary>Saves the state at the end of a request.</summary>
        public void EndRequest()
        {
            SaveStateSettings(true);
        }

        /// <summary>
        /// Invokes a method by name: one whose parameters take the arguments first, then one with a
        /// params array, then one without parameters (surplus arguments are dropped). Among those,
        /// the most derived class's, the most specific parameters and public methods come first.
        /// </summary>
        internal static object Invoke(object target, string name, object[] args, out bool found)
        {
            MethodInfo[] methods = target.GetType()
                .GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(m => m.Name == name && !m.GetParameters().Any(p => p.ParameterType.IsByRef))
                .OrderByDescending(m => Depth(m.DeclaringType))
                .ThenByDescending(m => m.GetParameters().Count(p => p.ParameterType != typeof(object)))
                .ThenBy(m => m.IsPublic ? 0 : 1)
                .ToArray();
            for (int pass = 0; pass < 3; pass++)
            {
                foreach (MethodInfo method in methods)
                {
                    object[] call = Arguments(method.GetParameters(), args, pass);
                    if (call != null)
                    {
                        found = true;
                        try
                        {
                            return method.Invoke(target, call);
                        }
                        catch (TargetInvocationException e)
                        {
                            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                            throw;
                        }
                    }
                }
            }
            found = false;
            return null;
        }

        private static int Depth(Type type)
        {
            int depth = 0;
            for (; type != null; type = type.BaseType)
                depth++;
            return depth;
        }

        private static object[] Arguments(ParameterInfo[] parameters, object[] args, int pass)
        {
            if (pass == 0)
            {
                if (parameters.Length != args.Length)
                    return null;
                object[] call = new object[args.Length];
                for (int i = 0; i < args.Length; i++)
                    if (!TryConvert(args[i], parameters[i].ParameterType, out call[i]))
                        return null;
                return call;
            }
            if (pass == 1)
            {
                int fixedCount = parameters.Length - 1;
                if (parameters.Length == 0 || !parameters[fixedCount].IsDefined(typeof(ParamArrayAttribute), false) || args.Length < fixedCount)
                    return null;
                object[] call = new object[parameters.Length];
                for (int i = 0; i < fixedCount; i++)
                    if (!TryConvert(args[i], parameters[i].ParameterType, out call[i]))
                        return null;
                Type element = parameters[fixedCount].ParameterType.GetElementType();
                Array rest = Array.CreateInstance(element, args.Length - fixedCount);
                for (int i = fixedCount; i < args.Length; i++)
                {
                    object value;
                    if (!TryConvert(args[i], element, out value))
                        return null;
                    rest.SetValue(value, i - fixedCount);
                }
                call[fixedCount] = rest;
                return call;
            }
            return parameters.Length == 0 ? new object[0] : null;
        }

        private static bool TryConvert(object value, Type type, out object converted)
        {
            converted = value;
            if (value == null)
                return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
            if (type.IsInstanceOfType(value))
                return true;
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (value is string && (target.IsPrimitive || target == typeof(decimal) || target == typeof(DateTime)))
            {
                try
                {
                    converted = System.Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
                    return true;
                }
                catch (FormatException)
                {
                    return false;
                }
            }
            if (target.IsEnum && value is string && Enum.IsDefined(target, value))
            {
                converted = Enum.Parse(target, (string)value);
                return true;
            }
            return false;
        }

        #endregion

        #region Context

        /// <summary>The user of the session: the one named by the application setting "UserName" (there is no sign-in).</summary>
        public ApplicationUser CurrentUser
        {
            get
            {
                ApplicationUser user = SessionValues.Current["Welririx.Core.ApplicationUser"] as ApplicationUser;
                if (user == null)
                {
                    user = new ApplicationUser(System.Configuration.ConfigurationManager.AppSettings["UserName"]);
                    SessionValues.Current["Welririx.Core.ApplicationUser"] = user;
                }
                return user;
            }
        }

        public ComponentList CompList { get { return VContext.CompList; } }

        /// <summary>The page of this applet's view (a detached one when the view is not on screen).</summary>
        public Page Page { get { return VContext.Page; } }

        /// <summary>The virtual folder the module's views are in, without a trailing slash.</summary>
        public string PagePath
        {
            get
            {
                string root = HttpRuntime.AppDomainAppVirtualPath;
                return root == null ? string.Empty : root.TrimEnd('/');
            }
        }

        /// <summary>URL of the applet's main view.</summary>
        protected virtual string PageUrl { get { return null; } }

        /// <summary>Which checks ValidatePageControls makes.</summary>
        public PageValidationMode PageValidationMode
        {
            get { return VContext.StateValues["Welririx.PageValidationMode"] is PageValidationMode ? (PageValidationMode)VContext.StateValues["Welririx.PageValidationMode"] : PageValidationMode.Full; }
            set { VContext.StateValues["Welririx.PageValidationMode"] = value; }
        }

        /// <summary>When set, the events of the current view are handled in its own window.</summary>
        public bool PerformToWindow
        {
            get { return VContext.StateValues["Welririx.PerformToWindow"] is bool && (bool)VContext.StateValues["Welririx.PerformToWindow"]; }
            set { VContext.StateValues["Welririx.PerformToWindow"] = value; }
        }

        /// <summary>True while the applet has no unsaved edits.</summary>
        public bool IsClean
        {
            get { return !(VContext.StateValues["Welririx.IsDirty"] is bool) || !(bool)VContext.StateValues["Welririx.IsDirty"]; }
            set { VContext.StateValues["Welririx.IsDirty"] = !value; }
        }

        public object NewComponent(string moniker)
        {
            return ComponentFactory.Create(moniker, CurrentUser);
        }

        public object NewComponent(string moniker, object user)
        {
            return ComponentFactory.Create(moniker, user);
        }

        public T NewComponent<T>()
        {
            return ComponentFactory.Create<T>(CurrentUser);
        }

        #endregion

        #region Life cycle (overridden by the applets)

        protected virtual Result SetDefaultValues()
        {
            return Result.Success;
        }

        public virtual Result InitView()
        {
            return SetViewPage(PageUrl);
        }

        public virtual Result InitView(object value)
        {
            return InitView();
        }

        protected virtual Result InitialLoad()
        {
            return Result.Success;
        }

        protected virtual Result RetrieveStateSettings()
        {
            return Result.Success;
        }

        protected virtual void SaveStateSettings(bool final)
        {
        }

        /// <summary>Called when the applet closes: drops its state values.</summary>
        protected virtual void CleanUpStateSettings()
        {
            VContext.StateValues.Clear();
        }

        #endregion

        #region State values

        public object GetStateValue(string name)
        {
            return VContext.StateValues[name];
        }

        public T GetStateValue<T>(string name)
        {
            object value = VContext.StateValues[name];
            return value == null ? default(T) : (T)value;
        }

        public Result SaveStateValue(string name, object value)
        {
            VContext.StateValues[name] = value;
            return Result.Success;
        }

        public Result ClearStateValue(string name)
        {
            VContext.StateValues.Remove(name);
            return Result.Success;
        }

        #endregion

        #region Control values

        /// <summary>The value of a control; "gridId!columnId" names the cell of the grid's row being edited.</summary>
        public object GetControlValue(string id)
        {
            GridState.GridCell cell = EditorCell(id);
            if (cell != null)
                return cell.Value;
            // A check box not posted yet (first load of its view) gives its value in the view.
            if (id != null && !VContext.ControlValues.ContainsKey(id) && FindControl(id) is ICheckBoxControl)
                return ((ICheckBoxControl)FindControl(id)).Checked;
            return id == null ? null : VContext.ControlValues[id];
        }

        public Result SetControlValue(string id, object value)
        {
            if (id == null)
                return new Result(4, ResultSeverity.Error, "No control ID.");
            int bang = id.IndexOf('!');
            GridState grid = bang > 0 ? VContext.ControlValues[id.Substring(0, bang)] as GridState : null;
            if (grid != null)
                grid.SetCellValue(GridState.EditorRecord, grid.Columns[id.Substring(bang + 1)], value);
            else
                VContext.ControlValues[id] = value;
            VContext.SetControlIds.Add(id);
            return Result.Success;
        }

        private GridState.GridCell EditorCell(string id)
        {
            int bang = id == null ? -1 : id.IndexOf('!');
            GridState grid = bang > 0 ? VContext.ControlValues[id.Substring(0, bang)] as GridState : null;
            GridState.GridRow row = grid == null ? null : grid.FindRow(grid.EditorRowId);
            return row == null ? null : row.Cells[id.Substring(bang + 1)];
        }

        /// <summary>The value of the first control whose ID contains the given text.</summary>
        public object GetControlValueContaining(string part)
        {
            string key = KeyContaining(part);
            return key == null ? null : VContext.ControlValues[key];
        }

        public Result SetControlValueContaining(string part, object value)
        {
            return SetControlValue(KeyContaining(part) ?? part, value);
        }

        /// <summary>The ID under which the control's value is kept (the control ID, or the key that ends with it).</summary>
        public string GetDecoratedName(string id)
        {
            if (VContext.ControlValues.ContainsKey(id))
                return id;
            foreach (object key in VContext.ControlValues.Keys)
                if (((string)key).EndsWith("_" + id))
                    return (string)key;
            return id;
        }

        public GridState FindGridState(string id)
        {
            return GetControlValue(id) as GridState ?? GetControlValueContaining(id) as GridState;
        }

        private string KeyContaining(string part)
        {
            if (part == null)
                return null;
            if (VContext.ControlValues.ContainsKey(part))
                return part;
            foreach (object key in VContext.ControlValues.Keys)
                if (((string)key).IndexOf(part, StringComparison.Ordinal) >= 0)
                    return (string)key;
            return null;
        }

        /// <summary>A control of the view on screen, searched through its user controls too.</summary>
        public Control FindControl(string id)
        {
            return Page == null ? null : Page.FindControlDeep(id);
        }

        public Result SetValidationMessage(string id, string message)
        {
            VContext.ValidationMessages[id] = message;
            return Result.Success;
        }

        /// <summary>Checks the posted values of the view's edit boxes; false if any is invalid or a message is pending.</summary>
        public bool ValidatePageControls()
        {
            if (Page != null)
                Page.ValidateControls(VContext, PageValidationMode);
            return VContext.ValidationMessages.Count == 0;
        }

        #endregion

        #region Grid binding

        protected virtual Result BindAddedGridRows(GridState grid, out bool bContinue)
        {
            bContinue = true;
            return AddGridRows(grid, grid.Bind);
        }

        protected virtual Result BindUpdatedGridRows(GridState grid, out bool bContinue)
        {
            bContinue = true;
            return UpdateGridRows(grid, grid.Bind);
        }

        protected virtual Result AddGridRows(GridState grid, string comp)
        {
            return AddGridRows(grid);
        }

        /// <summary>Adds one item per added row to the collection the grid is bound to.</summary>
        protected virtual Result AddGridRows(GridState grid)
        {
            IComponentCollection collection = Grid.BoundCollection(VContext, grid.Bind) as IComponentCollection;
            if (collection == null)
                return new Result(5, ResultSeverity.Error, "No collection '" + grid.Bind + "' for grid " + grid.ID + ".");
            Result result = Result.Success;
            Type itemType = ComponentFactory.Implementation(ItemInterface(collection));
            foreach (GridState.GridRow row in grid.AddedRows)
            {
                IComponent item = (IComponent)ComponentFactory.Create(itemType.FullName, CurrentUser);
                row.CopyTo(item);
                result += item.Add();
                if (result.IsSuccess)
                    result += collection.Add(item);
            }
            if (result.IsSuccess)
                grid.Refresh(true);
            return result;
        }

        /// <summary>Writes the updated rows into the items of the bound collection and saves them.</summary>
        protected virtual Result UpdateGridRows(GridState grid, string comp)
        {
            IComponentCollection collection = Grid.BoundCollection(VContext, comp ?? grid.Bind) as IComponentCollection;
            if (collection == null)
                return new Result(5, ResultSeverity.Error, "No collection '" + grid.Bind + "' for grid " + grid.ID + ".");
            Result result = Result.Success;
            foreach (GridState.GridRow row in grid.UpdatedRows)
            {
                IComponent item = collection.GetByKey(row.Key);
                if (item == null)
                    continue;
                row.CopyTo(item);
                result += item.Update();
            }
            if (result.IsSuccess)
                grid.Refresh(true);
            return result;
        }

        /// <summary>Binds the rows added (or updated) in a grid, as the grid's Apply asks.</summary>
        public Result BindGridEdits(GridState grid, bool added)
        {
            bool next;
            return added ? BindAddedGridRows(grid, out next) : BindUpdatedGridRows(grid, out next);
        }

        public Result DeleteGridRows(GridState grid)
        {
            return DeleteGridRows(grid, grid.Bind);
        }

        /// <summary>Deletes the items whose keys the grid reports deleted from the given collection.</summary>
        public Result DeleteGridRows(GridState grid, string compId)
        {
            IComponentCollection collection = Grid.BoundCollection(VContext, compId) as IComponentCollection;
            if (collection == null)
                return new Result(5, ResultSeverity.Error, "No collection '" + compId + "' for grid " + grid.ID + ".");
            Result result = Result.Success;
            foreach (object key in grid.DeletedKeys)
            {
                IComponent item = collection.GetByKey(key);
                if (item == null)
                    continue;
                result += item.Delete();
                if (result.IsSuccess)
                    collection.RemoveByKey(key);
            }
            if (result.IsSuccess)
            {
                grid.DeletedKeys.Clear();
                grid.Refresh(true);
            }
            return result;
        }

        private static Type ItemInterface(IComponentCollection collection)
        {
            PropertyInfo indexer = collection.GetType().GetProperties()
                .FirstOrDefault(p => p.GetIndexParameters().Length == 1 && p.PropertyType != typeof(IComponent) && p.PropertyType != typeof(object));
            return indexer != null ? indexer.PropertyType : collection.GetType().BaseType.GetGenericArguments().FirstOrDefault();
        }

        #endregion

        #region Views

        /// <summary>Shows the URL as this applet's view in place of the current one.</summary>
        protected Result SetViewPage(string url)
        {
            if (url == null)
                return new Result(6, ResultSeverity.Error, GetType().Name + " has no view.");
            if (VContext.Views.Count > 0)
                VContext.Views.RemoveAt(VContext.Views.Count - 1);
            VContext.Views.Add(new ViewEntry(url, false, null));
            VisualContext.NavigateTarget = VContext;
            return Result.Success;
        }

        /// <summary>Opens the URL as a modal view over this applet's current one.</summary>
        protected Result OpenModalWindow(string url, int width, int height, string title)
        {
            VContext.Views.Add(new ViewEntry(url, true, title));
            VisualContext.NavigateTarget = VContext;
            return Result.Success;
        }

        /// <summary>Closes the current view; closing the last one ends the applet and hands the values to the caller.</summary>
        public Result CloseModalView(params object[] values)
        {
            return CloseViews(false, null, values);
        }

        /// <summary>Closes the current view, then runs this applet's method with the arguments.</summary>
        public Result CloseModalView(string eventName, params object[] args)
        {
            return CloseViews(false, eventName, args);
        }

        /// <summary>Closes the current view, or (closeApplet) the whole applet, handing the values to the caller.</summary>
        public Result CloseModalView(bool closeApplet, params object[] values)
        {
            return CloseViews(closeApplet, null, values);
        }

        public Result CloseView()
        {
            return CloseViews(false, null, new object[0]);
        }

        private Result CloseViews(bool all, string eventName, object[] values)
        {
            if (m_ended)
                return Result.Success;
            if (all)
                VContext.Views.Clear();
            else if (VContext.Views.Count > 0)
                VContext.Views.RemoveAt(VContext.Views.Count - 1);
            VisualContext.NavigateTarget = VContext;
            Result result = Result.Success;
            if (eventName != null)
            {
                result = RunEvent(eventName, values);
                values = new object[0];
            }
            if (VContext.Views.Count == 0 && !m_ended)
                result += EndApplet(values);
            return result;
        }

        /// <summary>Ends this applet: cleans its state, returns to the caller's view and runs the caller's callback.</summary>
        private Result EndApplet(object[] values)
        {
            m_ended = true;
            CleanUpStateSettings();
            VisualContext parent = VContext.Parent;
            string callback = VContext.CallbackName;
            VContext.Unregister();
            VisualContext.NavigateTarget = parent;
            if (parent == null)
            {
                VisualContext.NavigateHome = true;
                return Result.Success;
            }
            if (callback == null)
                return Result.Success;
            VisualApplet caller = Activate(parent, null);
            Result result = caller.RunEvent(callback, new object[] { values ?? new object[0] });
            caller.SaveStateSettings(true);
            return result;
        }

        /// <summary>Loads a user control into a container of the current view (null empties it).</summary>
        public Result SwapView(string containerId, string url)
        {
            CmdSwapView command;
            return SwapView(containerId, url, out command);
        }

        public Result SwapView(string containerId, string url, out CmdSwapView command)
        {
            command = new CmdSwapView(containerId, url);
            ViewEntry view = VContext.CurrentView;
            if (view == null)
                return new Result(6, ResultSeverity.Error, "No view to swap into.");
            if (url == null)
                view.Swaps.Remove(containerId);
            else
                view.Swaps[containerId] = url;
            command.Apply(Page);
            return Result.Success;
        }

        #endregion

        #region Child applets

        public Result CallChildApplet(string moniker)
        {
            return CallChildApplet(moniker, null, new object[0]);
        }

        /// <summary>
        /// Creates the child applet, runs its SetDefaultValues and the InitView that takes the
        /// arguments. When the child closes, the callback of this applet gets its values.
        /// </summary>
        public Result CallChildApplet(string moniker, EventDelegate callback, params object[] args)
        {
            VisualContext child = new VisualContext(VContext.SourceID, null, null, VContext, moniker, VContext.Data, callback);
            child.Register();
            Result result;
            try
            {
                VisualApplet applet = Activate(child, null);
                result = applet.SetDefaultValues();
                if (result.IsSuccess)
                    result = applet.RunEvent("InitView", args ?? new object[0]);
                applet.SaveStateSettings(true);
            }
            catch (Exception)
            {
                child.Unregister();
                throw;
            }
            if (child.Views.Count == 0 && VisualContext.Find(child.InstanceId) != null)
                child.Unregister();
            return result;
        }

        /// <summary>Runs a method of a child applet embedded in this applet's view.</summary>
        public Result CallChildApplet(VisualDelegate child, string eventName, object[] args)
        {
            VisualApplet applet = Activate(child.Context, Page);
            Result result = applet.RunEvent(eventName, args);
            applet.SaveStateSettings(true);
            return result;
        }

        /// <summary>The running child applet of the given class, if any.</summary>
        public VisualDelegate FindChild(string moniker)
        {
            foreach (string id in VContext.Children)
            {
                VisualContext child = VisualContext.Find(id);
                if (child != null && child.Moniker == moniker)
                    return new VisualDelegate(child);
            }
            return null;
        }

        public object GetDelegateProperty(VisualDelegate child, string property)
        {
            VisualApplet applet = Activate(child.Context, Page);
            PropertyInfo info = applet.GetType().GetProperty(property, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            return info == null ? null : info.GetValue(applet, null);
        }

        /// <summary>Opens the search popup over a component class; the callback gets the grid state of the chosen row.</summary>
        public Result SystemPopupSearch(string moniker, string keyBind, EventDelegate callback)
        {
            return CallChildApplet(typeof(SystemSearchApplet).FullName, callback, moniker, keyBind, true);
        }

        /// <summary>The same popup; searchAtOnce lists the rows when it opens (the grid selects one row).</summary>
        public Result OpenGenericSearchWindow(EventDelegate callback, bool searchAtOnce, bool singleSelection, string moniker, string keyBind)
        {
            return CallChildApplet(typeof(SystemSearchApplet).FullName, callback, moniker, keyBind, searchAtOnce);
        }

        #endregion

        #region Messages and strings

        public Result OpenMessageBox(string message)
        {
            VisualContext.PendingMessages.Add(new MessageBoxEntry { Text = message, Type = CmdShowMessageBox.MessageBoxType.OK });
            return Result.Success;
        }

        /// <summary>A message box with buttons; on Yes the callback of this applet runs.</summary>
        public Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type, EventDelegate callback, CmdShowMessageBox.MessageBoxButton[] defaultButtons)
        {
            VisualContext.PendingMessages.Add(new MessageBoxEntry
            {
                Text = message,
                Type = type,
                InstanceId = VContext.InstanceId,
                CallbackName = callback == null ? null : callback.Method.Name,
                DefaultButton = defaultButtons != null && defaultButtons.Length > 0 ? defaultButtons[0] : CmdShowMessageBox.MessageBoxButton.YES
            });
            return Result.Success;
        }

        public Result OpenErrorBox(Exception exception)
        {
            VisualContext.PendingMessages.Add(new MessageBoxEntry { Text = exception.Message, Type = CmdShowMessageBox.MessageBoxType.ERROR });
            return new Result(7, ResultSeverity.Error, exception.Message, exception);
        }

        public string LoadLocalString(string key)
        {
            return LocalStrings.Get(key) ?? key;
        }

        public string LoadLocalString(string key, string[] args)
        {
            return string.Format(LoadLocalString(key), args);
        }

        /// <summary>The module's text for the key; the type names the applet whose text it is.</summary>
        public string LoadLocalString(string key, Type owner)
        {
            return LoadLocalString(key);
        }

        public Result LoadLocalString(ref string text, string key)
        {
            string found = LocalStrings.Get(key);
            if (found == null)
                return new Result(8, ResultSeverity.Error, "No text for " + key + ".");
            text = found;
            return Result.Success;
        }

        #endregion
    }

    /// <summary>Full: required values, formats and lengths; SimpleValidatorsOnly: required values and formats.</summary>
    public enum PageValidationMode
    {
        Full,
        SimpleValidatorsOnly
    }

    /// <summary>An applet opened by another applet (a dialog or popup); closing it returns to the caller.</summary>
    public abstract class ChildVisualApplet : VisualApplet
    {
    }

    /// <summary>The module's texts, read once from App_Data/Strings.xml (&lt;Strings&gt;&lt;String Key=".."&gt;text&lt;/String&gt;).</summary>
    internal static class LocalStrings
    {
        private static Dictionary<string, string> s_texts;

        public static string Get(string key)
        {
            if (s_texts == null)
                s_texts = Read();
            string text;
            return key != null && s_texts.TryGetValue(key, out text) ? text : null;
        }

        private static Dictionary<string, string> Read()
        {
            Dictionary<string, string> texts = new Dictionary<string, string>();
            string file = HostingEnvironment.MapPath("~/App_Data/Strings.xml");
            if (!File.Exists(file))
                return texts;
            XmlDocument document = new XmlDocument();
            document.Load(file);
            foreach (XmlElement element in document.DocumentElement.SelectNodes("String"))
                texts[element.GetAttribute("Key")] = element.InnerText;
            return texts;
        }
    }
}
