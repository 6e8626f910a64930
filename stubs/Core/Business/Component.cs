// Stand-in for the framework: the business component base classes. A module's component declares
// its persisted properties, its key ([ComponentKey]), its ID ([ComponentID]) and its child
// collections ([Children]); loading and saving go through the in-memory ComponentStore.
namespace Welririx.Core.Business
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using Welririx.Core;

    public interface IComponent
    {
        object CurrentUser { get; set; }
        bool ProcessCollectionsRecursively { get; set; }
        bool AutoLoad { get; set; }
        bool IsEffective { get; }
        object PrimaryKey { get; set; }
        bool IsLoaded { get; }
        Result SetProperty(string path, object value);
        Result Load();
        Result LoadByKey();
        Result LoadByID();
        Result Add();
        Result Update();
        Result Delete();
        Result Clear();
        Result CheckInDatabase();
        Result BeginTransaction();
        Result CommitTransaction();
        Result RollBackTransaction();
        Result BeginTransaction(string name);
        Result CommitTransaction(string name);
        Result RollBackTransaction(string name);
    }

    /// <summary>Implemented by query operatives that a collection's Load can apply to its rows.</summary>
    public interface IComponentFilter
    {
        bool Matches(IComponent item);
    }

    public enum OrderByDirection
    {
        Ascending,
        Descending
    }

    public interface IComponentCollection : IComponent, IEnumerable
    {
        int Count { get; }
        IComponent this[int index] { get; }
        Result Add(IComponent item);
        Result RemoveByKey(object key);
        IComponent GetByKey(object key);
        Result FindByKey(object key, ref IComponent item);
        Result CopyFrom(IComponentCollection source);
        Result Load(IComponentFilter where);
        Result Load(IComponentFilter from, IComponentFilter where);
        Result Load(IComponentFilter from, IComponentFilter where, IComponentFilter sort);
        void SetOrderBy(string propertyName, OrderByDirection direction);
    }

    /// <summary>Marks the primary key property of a component.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ComponentKeyAttribute : Attribute
    {
    }

    /// <summary>Marks the property that LoadByID looks a component up by (its code or name).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ComponentIDAttribute : Attribute
    {
    }

    /// <summary>Keeps a public property out of the store.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NotPersistedAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a child collection: it holds the rows whose property <see cref="ParentProperty"/>
    /// (a filter of the collection) equals this component's key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ChildrenAttribute : Attribute
    {
        public ChildrenAttribute(string parentProperty)
        {
            ParentProperty = parentProperty;
        }

        public string ParentProperty { get; private set; }
    }

    /// <summary>Creates components by moniker (the full class name) or by interface.</summary>
    public static class ComponentFactory
    {
        public static object Create(string moniker, object user)
        {
            Type type = FindType(moniker);
            if (type == null)
                return null;
            object instance = Activator.CreateInstance(type);
            IComponent component = instance as IComponent;
            if (component != null)
                component.CurrentUser = user;
            return instance;
        }

        public static T Create<T>(object user)
        {
            Type type = Implementation(typeof(T));
            if (type == null)
                return default(T);
            return (T)Create(type.FullName, user);
        }

        public static Type FindType(string fullName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(fullName, false);
                if (type != null)
                    return type;
            }
            return null;
        }

        /// <summary>The class for an interface: same namespace, name without the leading 'I'.</summary>
        public static Type Implementation(Type type)
        {
            if (!type.IsInterface)
                return type;
            lock (s_implementations)
            {
                Type known;
                if (!s_implementations.TryGetValue(type, out known) && (known = FindImplementation(type)) != null)
                    s_implementations[type] = known;
                return known;
            }
        }

        private static readonly Dictionary<Type, Type> s_implementations = new Dictionary<Type, Type>();

        private static Type FindImplementation(Type type)
        {
            if (type.Name.StartsWith("I"))
            {
                Type byName = FindType(type.Namespace + "." + type.Name.Substring(1));
                if (byName != null && type.IsAssignableFrom(byName))
                    return byName;
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type candidate in types)
                    if (!candidate.IsAbstract && !candidate.IsInterface && type.IsAssignableFrom(candidate))
                        return candidate;
            }
            return null;
        }
    }

    /// <summary>The store's transactions, shared by components and collections.</summary>
    public abstract class ComponentBase
    {
        public Result BeginTransaction()
        {
            return BeginTransaction(null);
        }

        public Result CommitTransaction()
        {
            return CommitTransaction(null);
        }

        public Result RollBackTransaction()
        {
            return RollBackTransaction(null);
        }

        /// <summary>Named transactions nest like unnamed ones; the name only labels them.</summary>
        public Result BeginTransaction(string name)
        {
            ComponentStore.BeginTransaction();
            return Result.Success;
        }

        public Result CommitTransaction(string name)
        {
            ComponentStore.CommitTransaction();
            return Result.Success;
        }

        public Result RollBackTransaction(string name)
        {
            ComponentStore.RollBackTransaction();
            return Result.Success;
        }
    }

    /// <summary>Base of a single business component (one row).</summary>
    public abstract class Component : ComponentBase, IComponent
    {
        private readonly Dictionary<string, object> m_references = new Dictionary<string, object>();
        private readonly Dictionary<string, object> m_referenceKeys = new Dictionary<string, object>();
        private readonly Dictionary<string, IComponentCollection> m_children = new Dictionary<string, IComponentCollection>();

        protected Component()
        {
            AutoLoad = true;
        }

        [NotPersisted] public object CurrentUser { get; set; }
        [NotPersisted] public bool ProcessCollectionsRecursively { get; set; }
        [NotPersisted] public bool AutoLoad { get; set; }

        /// <summary>False once the row's ExpirationDate (if it has one) is past or its EffectiveDate is to come.</summary>
        [NotPersisted]
        public virtual bool IsEffective
        {
            get
            {
                DateTime today = DateTime.Today;
                foreach (PropertyInfo p in ComponentStore.Persisted(GetType()))
                {
                    if (p.PropertyType != typeof(DateTime) && p.PropertyType != typeof(DateTime?))
                        continue;
                    object v = p.GetValue(this, null);
                    if (v == null || (DateTime)v == DateTime.MinValue)
                        continue;
                    if (p.Name.StartsWith("Effective") && (DateTime)v > today)
                        return false;
                    if (p.Name.StartsWith("Expir") && (DateTime)v <= today)
                        return false;
                }
                return true;
            }
        }

        #region Key

        [NotPersisted]
        public object PrimaryKeyValue
        {
            get { return ComponentStore.KeyProperty(GetType()).GetValue(this, null); }
            set { ComponentStore.KeyProperty(GetType()).SetValue(this, ComponentStore.Convert(value, ComponentStore.KeyProperty(GetType()).PropertyType), null); }
        }

        [NotPersisted]
        public object PrimaryKey
        {
            get { return PrimaryKeyValue; }
            set { PrimaryKeyValue = value; }
        }

        /// <summary>True once the row was read from or written to the store.</summary>
        [NotPersisted]
        public bool IsLoaded { get; internal set; }

        /// <summary>The user the component works for (CurrentUser is the user or its UserInfo).</summary>
        public UserInfo UserInfo
        {
            get
            {
                ApplicationUser user = CurrentUser as ApplicationUser;
                return user != null ? user.UserInfo : CurrentUser as UserInfo ?? new UserInfo(null);
            }
        }

        internal bool HasKey
        {
            get
            {
                object key = PrimaryKeyValue;
                if (key == null) return false;
                if (key is string) return ((string)key).Length > 0;
                return System.Convert.ToInt64(key) > 0;
            }
        }

        #endregion

        #region References and children

        /// <summary>Getter of a reference property: the referenced component, loaded by key on first
        /// use.</summary>
        protected T Reference<T>([CallerMemberName] string name = null) where T : class
        {
            object value;
            if (m_references.TryGetValue(name, out value))
                return (T)value;
            T created = ComponentFactory.Create<T>(CurrentUser);
            Component component = created as Component;
            object key;
            if (component != null && m_referenceKeys.TryGetValue(name, out key) && key != null)
            {
                component.PrimaryKeyValue = key;
                if (component.HasKey)
                    component.LoadByKey();
            }
            m_references[name] = created;
            return created;
        }

        /// <summary>Setter of a reference property.</summary>
        protected void SetReference(object value, [CallerMemberName] string name = null)
        {
            m_references[name] = value;
        }

        /// <summary>Getter of a child collection property: the rows under this component, loaded on first use.</summary>
        protected T Children<T>([CallerMemberName] string name = null) where T : class
        {
            IComponentCollection value;
            if (m_children.TryGetValue(name, out value))
                return (T)value;
            T created = ComponentFactory.Create<T>(CurrentUser);
            IComponentCollection collection = created as IComponentCollection;
            ChildrenAttribute link = GetType().GetProperty(name).GetCustomAttribute<ChildrenAttribute>();
            if (collection != null && link != null)
                FillChildren(collection, link);
            m_children[name] = collection;
            return created;
        }

        /// <summary>Sets the collection's filter to this row's key and loads it (when the row has a key).</summary>
        private void FillChildren(IComponentCollection collection, ChildrenAttribute link)
        {
            PropertyInfo filter = collection.GetType().GetProperty(link.ParentProperty);
            filter.SetValue(collection, ComponentStore.Convert(PrimaryKeyValue, filter.PropertyType), null);
            if (HasKey)
                collection.Load();
        }

        /// <summary>Setter of a child collection property.</summary>
        protected void SetChildren(object value, [CallerMemberName] string name = null)
        {
            m_children[name] = (IComponentCollection)value;
        }

        internal object GetReferenceKey(PropertyInfo p)
        {
            object value;
            if (m_references.TryGetValue(p.Name, out value))
            {
                Component component = value as Component;
                return component == null ? null : component.PrimaryKeyValue;
            }
            m_referenceKeys.TryGetValue(p.Name, out value);
            return value;
        }

        internal void SetReferenceKey(PropertyInfo p, object key)
        {
            m_references.Remove(p.Name);
            m_referenceKeys[p.Name] = key;
        }

        internal void ResetLinks()
        {
            m_references.Clear();
            m_referenceKeys.Clear();
        }

        /// <summary>Reads the child collections in use again for this row's key, into the same
        /// collection objects (a view may be bound to them).</summary>
        internal void RefillChildren()
        {
            foreach (KeyValuePair<ChildrenAttribute, IComponentCollection> child in LoadedChildren().ToList())
            {
                child.Value.Clear();
                FillChildren(child.Value, child.Key);
            }
        }

        internal IEnumerable<KeyValuePair<ChildrenAttribute, IComponentCollection>> LoadedChildren()
        {
            foreach (KeyValuePair<string, IComponentCollection> child in m_children)
            {
                ChildrenAttribute link = GetType().GetProperty(child.Key).GetCustomAttribute<ChildrenAttribute>();
                if (link != null && child.Value != null)
                    yield return new KeyValuePair<ChildrenAttribute, IComponentCollection>(link, child.Value);
            }
        }

        #endregion

        #region IComponent

        /// <summary>Loads by key when one is set, otherwise (a key of 1 or less, 1 being "none") by ID.</summary>
        public virtual Result Load()
        {
            return HasKey && (PrimaryKeyValue is string || System.Convert.ToInt64(PrimaryKeyValue) > 1) ? LoadByKey() : LoadByID();
        }

        public virtual Result LoadByKey()
        {
            return ComponentStore.Read(this, PrimaryKeyValue) ? Result.Success : Result.NoDataFound;
        }

        public virtual Result LoadByID()
        {
            PropertyInfo id = ComponentStore.IDProperty(GetType());
            object key = ComponentStore.FindKey(GetType(), id.Name, id.GetValue(this, null));
            if (key == null)
                return Result.NoDataFound;
            return ComponentStore.Read(this, key) ? Result.Success : Result.NoDataFound;
        }

        /// <summary>Stores the row; a code key (string) that is taken is refused, as a primary key would be, and so is
        /// a row read from the store (e.g. by LoadByID) that keeps its ID, as the ID's unique key would refuse it.</summary>
        public virtual Result Add()
        {
            if (PrimaryKeyValue is string && ComponentStore.Exists(GetType(), PrimaryKeyValue)
                || IsLoaded && ComponentStore.IDProperty(GetType()) != ComponentStore.KeyProperty(GetType()) && HasStoredID())
                return new Result(100L, ResultSeverity.Error, GetType().Name + " " + ComponentStore.IDProperty(GetType()).GetValue(this, null) + " already exists.");
            ComponentStore.Insert(this);
            return SaveChildren();
        }

        public virtual Result Update()
        {
            if (!ComponentStore.Write(this))
                return Result.NoDataFound;
            return SaveChildren();
        }

        public virtual Result Delete()
        {
            return ComponentStore.Remove(GetType(), PrimaryKeyValue) ? Result.Success : Result.NoDataFound;
        }

        /// <summary>Sets the property at a bind path ("Prop", "Ref.Prop"; a leading segment that is
        /// no property, such as the class name, is skipped), converting the value.</summary>
        public Result SetProperty(string path, object value)
        {
            return SetPath(this, path, value);
        }

        internal static Result SetPath(object target, string path, object value)
        {
            string[] parts = path.Split('.');
            int start = parts.Length > 1 && target.GetType().GetProperty(parts[0]) == null ? 1 : 0;
            for (int i = start; i < parts.Length; i++)
            {
                PropertyInfo p = target == null ? null : target.GetType().GetProperty(parts[i]);
                if (p == null)
                    return new Result(100L, ResultSeverity.Error, "Unknown property " + path);
                if (i < parts.Length - 1)
                {
                    target = p.GetValue(target, null);
                    continue;
                }
                try
                {
                    p.SetValue(target, ComponentStore.Convert(value, p.PropertyType), null);
                }
                catch (FormatException e)
                {
                    return new Result(100L, ResultSeverity.Error, "Invalid value for " + path, e);
                }
            }
            return Result.Success;
        }

        public virtual Result Clear()
        {
            IsLoaded = false;
            Component fresh = (Component)Activator.CreateInstance(GetType());
            foreach (PropertyInfo p in ComponentStore.Persisted(GetType()))
                if (!ComponentStore.IsReference(p))
                    p.SetValue(this, p.GetValue(fresh, null), null);
            ResetLinks();
            RefillChildren();
            return Result.Success;
        }

        /// <summary>Success when nothing is referenced or the referenced row exists; a row given
        /// only by its ID (e.g. a code typed in a grid), or by an ID other than its stored row's, is looked up by it and read.</summary>
        public virtual Result CheckInDatabase()
        {
            object id = ComponentStore.IDProperty(GetType()).GetValue(this, null);
            if ((!HasKey || !HasStoredID()) && id is string && ((string)id).Length > 0)
                return LoadByID().IsNoDataFound ? new Result(Result.NoDataFoundCode, ResultSeverity.Error, GetType().Name + " " + id + " does not exist.") : Result.Success;
            if (!HasKey || ComponentStore.Exists(GetType(), PrimaryKeyValue))
                return Result.Success;
            return new Result(Result.NoDataFoundCode, ResultSeverity.Error, GetType().Name + " " + PrimaryKeyValue + " does not exist.");
        }

        /// <summary>True when the stored row of this component's key has its ID.</summary>
        private bool HasStoredID()
        {
            PropertyInfo id = ComponentStore.IDProperty(GetType());
            Component stored = (Component)Activator.CreateInstance(GetType());
            return ComponentStore.Read(stored, PrimaryKeyValue) && ComponentStore.SameKey(id.GetValue(stored, null), id.GetValue(this, null));
        }

        /// <summary>With ProcessCollectionsRecursively, saves the loaded child collections under this row.</summary>
        protected Result SaveChildren()
        {
            Result result = Result.Success;
            if (!ProcessCollectionsRecursively)
                return result;
            foreach (KeyValuePair<ChildrenAttribute, IComponentCollection> child in LoadedChildren().ToList())
            {
                foreach (Component item in child.Value)
                {
                    PropertyInfo parent = item.GetType().GetProperty(child.Key.ParentProperty);
                    if (ComponentStore.IsReference(parent))
                        item.SetReferenceKey(parent, PrimaryKeyValue);
                    else
                        parent.SetValue(item, ComponentStore.Convert(PrimaryKeyValue, parent.PropertyType), null);
                    item.ProcessCollectionsRecursively = true;
                    // A row made in memory (never read or stored) is new, whatever key it was given.
                    result += item.IsLoaded && ComponentStore.Exists(item.GetType(), item.PrimaryKeyValue) ? item.Update() : item.Add();
                }
            }
            return result;
        }

        #endregion
    }

    /// <summary>Base of a collection of components; its own public properties are the filters of Load.</summary>
    public abstract class ComponentCollection<TItem> : ComponentBase, IComponentCollection where TItem : Component, new()
    {
        private readonly List<TItem> m_items = new List<TItem>();
        private string m_orderBy;
        private OrderByDirection m_direction;

        protected ComponentCollection()
        {
            AutoLoad = true;
        }

        public object CurrentUser { get; set; }
        public bool ProcessCollectionsRecursively { get; set; }
        public bool AutoLoad { get; set; }
        public bool IsEffective { get { return true; } }

        public int Count { get { return m_items.Count; } }

        public TItem this[int index] { get { return m_items[index]; } }

        IComponent IComponentCollection.this[int index] { get { return m_items[index]; } }

        public IEnumerator GetEnumerator()
        {
            return m_items.ToList().GetEnumerator();
        }

        public Result Add(IComponent item)
        {
            TItem typed = item as TItem;
            if (typed == null)
                return new Result(100L, ResultSeverity.Error, "Wrong component type for " + GetType().Name);
            m_items.Add(typed);
            return Result.Success;
        }

        public Result RemoveByKey(object key)
        {
            int removed = m_items.RemoveAll(i => ComponentStore.SameKey(i.PrimaryKeyValue, key));
            return removed > 0 ? Result.Success : Result.NoDataFound;
        }

        public IComponent GetByKey(object key)
        {
            return m_items.FirstOrDefault(i => ComponentStore.SameKey(i.PrimaryKeyValue, key));
        }

        public Result FindByKey(object key, ref IComponent item)
        {
            item = GetByKey(key);
            return item == null ? Result.NoDataFound : Result.Success;
        }

        /// <summary>Fills this collection with the items of another (the same objects).</summary>
        public Result CopyFrom(IComponentCollection source)
        {
            m_items.Clear();
            foreach (IComponent item in source)
                Add(item);
            return Result.Success;
        }

        object IComponent.PrimaryKey { get { return null; } set { } }

        /// <summary>True once Load ran.</summary>
        public bool IsLoaded { get; private set; }

        /// <summary>Sets a filter property (or a property path) of the collection.</summary>
        public Result SetProperty(string path, object value)
        {
            return Component.SetPath(this, path, value);
        }

        public void SetOrderBy(string propertyName, OrderByDirection direction)
        {
            m_orderBy = propertyName;
            m_direction = direction;
        }

        public virtual Result Load()
        {
            return Load(null, null, null);
        }

        public Result LoadByKey()
        {
            return Load();
        }

        public Result LoadByID()
        {
            return Load();
        }

        public Result Load(IComponentFilter where)
        {
            return Load(null, where, null);
        }

        public Result Load(IComponentFilter from, IComponentFilter where)
        {
            return Load(from, where, null);
        }

        /// <summary>Loads the rows that match every filter property set on this collection and the operatives.</summary>
        public virtual Result Load(IComponentFilter from, IComponentFilter where, IComponentFilter sort)
        {
            m_items.Clear();
            Dictionary<string, object> filters = ActiveFilters();
            foreach (object key in ComponentStore.Keys(typeof(TItem)))
            {
                TItem item = new TItem();
                item.CurrentUser = CurrentUser;
                item.AutoLoad = AutoLoad;
                ComponentStore.Read(item, key);
                if (!filters.All(f => ComponentStore.SameKey(ComponentStore.StoredValue(item, f.Key), f.Value)))
                    continue;
                if ((from != null && !from.Matches(item)) || (where != null && !where.Matches(item)))
                    continue;
                m_items.Add(item);
            }
            IsLoaded = true;
            if (m_orderBy != null)
            {
                PropertyInfo p = typeof(TItem).GetProperty(m_orderBy);
                List<TItem> sorted = m_items.OrderBy(i => p.GetValue(i, null)).ToList();
                if (m_direction == OrderByDirection.Descending)
                    sorted.Reverse();
                m_items.Clear();
                m_items.AddRange(sorted);
            }
            IComparer<IComponent> order = sort as IComparer<IComponent>;
            if (order != null)
            {
                List<TItem> sorted = m_items.OrderBy(i => (IComponent)i, order).ToList();
                m_items.Clear();
                m_items.AddRange(sorted);
            }
            return m_items.Count > 0 ? Result.Success : Result.NoDataFound;
        }

        /// <summary>The collection's own properties whose value differs from a new collection's.</summary>
        private Dictionary<string, object> ActiveFilters()
        {
            Dictionary<string, object> filters = new Dictionary<string, object>();
            object fresh = Activator.CreateInstance(GetType());
            foreach (PropertyInfo p in FilterProperties())
            {
                object value = p.GetValue(this, null);
                if (value is Component)
                    value = ((Component)value).PrimaryKeyValue;
                else if (Equals(value, p.GetValue(fresh, null)))
                    continue;
                filters[p.Name] = value;
            }
            return filters;
        }

        /// <summary>The collection's own read/write properties named like a property of its items.</summary>
        private IEnumerable<PropertyInfo> FilterProperties()
        {
            return GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite
                && p.GetIndexParameters().Length == 0 && !p.DeclaringType.IsGenericType && typeof(TItem).GetProperty(p.Name) != null);
        }

        /// <summary>Saves the new rows of the collection.</summary>
        public virtual Result Add()
        {
            Result result = Result.Success;
            foreach (TItem item in m_items)
            {
                item.ProcessCollectionsRecursively = ProcessCollectionsRecursively;
                result += item.HasKey && ComponentStore.Exists(typeof(TItem), item.PrimaryKeyValue) ? Result.Success : item.Add();
            }
            return result;
        }

        public virtual Result Update()
        {
            Result result = Result.Success;
            foreach (TItem item in m_items)
            {
                item.ProcessCollectionsRecursively = ProcessCollectionsRecursively;
                result += item.HasKey && ComponentStore.Exists(typeof(TItem), item.PrimaryKeyValue) ? item.Update() : item.Add();
            }
            return result;
        }

        public virtual Result Delete()
        {
            Result result = Result.Success;
            foreach (TItem item in m_items.ToList())
                result += item.Delete();
            m_items.Clear();
            return result;
        }

        /// <summary>Empties the collection and sets its filters back to a new collection's.</summary>
        public virtual Result Clear()
        {
            m_items.Clear();
            IsLoaded = false;
            object fresh = Activator.CreateInstance(GetType());
            foreach (PropertyInfo p in FilterProperties())
                if (!(p.GetValue(this, null) is Component))
                    p.SetValue(this, p.GetValue(fresh, null), null);
            return Result.Success;
        }

        public Result CheckInDatabase()
        {
            return Result.Success;
        }
    }
}
