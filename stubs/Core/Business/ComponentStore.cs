// Stand-in for the framework: the database behind the business components, kept in memory for the
// life of the process. Rows are keyed by component class and primary key; new integer keys start
// above every stored key and never below 2 (key 1 is the framework's "none" value). Seed rows come
// from a plain XML file (App_Data/SeedData.xml in the web root).
namespace Welririx.Core.Business
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Xml;

    public static class ComponentStore
    {
        private static readonly object s_lock = new object();
        private static readonly Dictionary<string, long> s_lastKeys = new Dictionary<string, long>();
        /// <summary>Set once the seed rows are loaded; in the web server the first use loads them.</summary>
        private static bool s_seeded;
        private static Dictionary<string, SortedDictionary<object, Dictionary<string, object>>> s_tables =
            new Dictionary<string, SortedDictionary<object, Dictionary<string, object>>>();
        private static readonly Stack<Dictionary<string, SortedDictionary<object, Dictionary<string, object>>>> s_snapshots =
            new Stack<Dictionary<string, SortedDictionary<object, Dictionary<string, object>>>>();

        #region Schema

        public static IEnumerable<PropertyInfo> Persisted(Type type)
        {
            foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanRead || !p.CanWrite || p.GetIndexParameters().Length > 0)
                    continue;
                if (p.IsDefined(typeof(NotPersistedAttribute), true) || typeof(IComponentCollection).IsAssignableFrom(p.PropertyType))
                    continue;
                if (IsReference(p) || IsScalar(p.PropertyType))
                    yield return p;
            }
        }

        public static bool IsReference(PropertyInfo p)
        {
            return typeof(IComponent).IsAssignableFrom(p.PropertyType) && !typeof(IComponentCollection).IsAssignableFrom(p.PropertyType);
        }

        private static bool IsScalar(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime);
        }

        public static PropertyInfo KeyProperty(Type type)
        {
            PropertyInfo key = type.GetProperties().FirstOrDefault(p => p.IsDefined(typeof(ComponentKeyAttribute), true));
            if (key == null)
                throw new InvalidOperationException(type.FullName + " has no [ComponentKey] property.");
            return key;
        }

        public static PropertyInfo IDProperty(Type type)
        {
            return type.GetProperties().FirstOrDefault(p => p.IsDefined(typeof(ComponentIDAttribute), true)) ?? KeyProperty(type);
        }

        public static object Convert(object value, Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || (value is string && ((string)value).Length == 0 && t != typeof(string)))
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (t.IsInstanceOfType(value))
                return value;
            if (t.IsEnum)
                return value is string ? Enum.Parse(t, (string)value) : Enum.ToObject(t, value);
            return System.Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
        }

        public static bool SameKey(object a, object b)
        {
            if (a == null || b == null)
                return a == null && b == null;
            if (a is string || b is string || a is DateTime || b is DateTime)
                return string.Equals(System.Convert.ToString(a, CultureInfo.InvariantCulture), System.Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
            if (a is bool || b is bool)
                return System.Convert.ToBoolean(a) == System.Convert.ToBoolean(b);
            return System.Convert.ToDecimal(a) == System.Convert.ToDecimal(b);
        }

        /// <summary>The value of a property as the store keeps it (a reference as its key).</summary>
        public static object StoredValue(Component item, string property)
        {
            PropertyInfo p = item.GetType().GetProperty(property);
            if (p == null)
                return null;
            return IsReference(p) ? item.GetReferenceKey(p) : p.GetValue(item, null);
        }

        #endregion

        #region Rows

        private static SortedDictionary<object, Dictionary<string, object>> Table(Type type)
        {
            if (!s_seeded && System.Web.Hosting.HostingEnvironment.IsHosted)
                Reset(System.Web.Hosting.HostingEnvironment.MapPath("~/App_Data/SeedData.xml"));
            SortedDictionary<object, Dictionary<string, object>> table;
            if (!s_tables.TryGetValue(type.FullName, out table))
            {
                table = new SortedDictionary<object, Dictionary<string, object>>(new KeyComparer());
                s_tables[type.FullName] = table;
            }
            return table;
        }

        private static object NormalKey(Type type, object key)
        {
            return key == null ? null : Convert(key, KeyProperty(type).PropertyType);
        }

        public static IList<object> Keys(Type type)
        {
            lock (s_lock)
                return Table(type).Keys.ToList();
        }

        public static bool Exists(Type type, object key)
        {
            lock (s_lock)
                return key != null && Table(type).ContainsKey(NormalKey(type, key));
        }

        public static object FindKey(Type type, string property, object value)
        {
            lock (s_lock)
            {
                foreach (KeyValuePair<object, Dictionary<string, object>> row in Table(type))
                {
                    object stored;
                    if (row.Value.TryGetValue(property, out stored) && SameKey(stored, value))
                        return row.Key;
                }
            }
            return null;
        }

        /// <summary>Fills the component from the stored row with this key; false when there is none.</summary>
        public static bool Read(Component component, object key)
        {
            Dictionary<string, object> row;
            lock (s_lock)
            {
                if (key == null || !Table(component.GetType()).TryGetValue(NormalKey(component.GetType(), key), out row))
                    return false;
                row = new Dictionary<string, object>(row);
            }
            component.ResetLinks();
            component.IsLoaded = true;
            foreach (PropertyInfo p in Persisted(component.GetType()))
            {
                object value;
                row.TryGetValue(p.Name, out value);
                if (IsReference(p))
                    component.SetReferenceKey(p, value);
                else
                    p.SetValue(component, Convert(value, p.PropertyType), null);
            }
            component.RefillChildren();
            return true;
        }

        private static Dictionary<string, object> Row(Component component)
        {
            Dictionary<string, object> row = new Dictionary<string, object>();
            foreach (PropertyInfo p in Persisted(component.GetType()))
                row[p.Name] = IsReference(p) ? component.GetReferenceKey(p) : p.GetValue(component, null);
            return row;
        }

        /// <summary>Stores a new row; an integer key that is unset (1 or less, 1 being "none") or taken gets the next key, which is
        /// above every key the table ever held (a deleted row's key is not given out again).</summary>
        public static void Insert(Component component)
        {
            lock (s_lock)
            {
                Type type = component.GetType();
                PropertyInfo keyProperty = KeyProperty(type);
                SortedDictionary<object, Dictionary<string, object>> table = Table(type);
                if (keyProperty.PropertyType != typeof(string))
                {
                    long last;
                    s_lastKeys.TryGetValue(type.FullName, out last);
                    if (System.Convert.ToInt64(component.PrimaryKeyValue) <= 1 || table.ContainsKey(NormalKey(type, component.PrimaryKeyValue)))
                        component.PrimaryKeyValue = Math.Max(2L, Math.Max(last, table.Keys.Select(k => System.Convert.ToInt64(k)).DefaultIfEmpty(0L).Max()) + 1);
                    s_lastKeys[type.FullName] = Math.Max(last, System.Convert.ToInt64(component.PrimaryKeyValue));
                }
                table[NormalKey(type, component.PrimaryKeyValue)] = Row(component);
                component.IsLoaded = true;
            }
        }

        /// <summary>Replaces the stored row of the component; false when it has none.</summary>
        public static bool Write(Component component)
        {
            lock (s_lock)
            {
                Type type = component.GetType();
                object key = NormalKey(type, component.PrimaryKeyValue);
                if (key == null || !Table(type).ContainsKey(key))
                    return false;
                Table(type)[key] = Row(component);
                return true;
            }
        }

        public static bool Remove(Type type, object key)
        {
            lock (s_lock)
                return key != null && Table(type).Remove(NormalKey(type, key));
        }

        #endregion

        #region Transactions

        public static void BeginTransaction()
        {
            lock (s_lock)
                s_snapshots.Push(Copy(s_tables));
        }

        public static void CommitTransaction()
        {
            lock (s_lock)
                if (s_snapshots.Count > 0)
                    s_snapshots.Pop();
        }

        public static void RollBackTransaction()
        {
            lock (s_lock)
                if (s_snapshots.Count > 0)
                    s_tables = s_snapshots.Pop();
        }

        private static Dictionary<string, SortedDictionary<object, Dictionary<string, object>>> Copy(
            Dictionary<string, SortedDictionary<object, Dictionary<string, object>>> tables)
        {
            Dictionary<string, SortedDictionary<object, Dictionary<string, object>>> copy =
                new Dictionary<string, SortedDictionary<object, Dictionary<string, object>>>();
            foreach (KeyValuePair<string, SortedDictionary<object, Dictionary<string, object>>> table in tables)
            {
                SortedDictionary<object, Dictionary<string, object>> rows = new SortedDictionary<object, Dictionary<string, object>>(new KeyComparer());
                foreach (KeyValuePair<object, Dictionary<string, object>> row in table.Value)
                    rows[row.Key] = new Dictionary<string, object>(row.Value);
                copy[table.Key] = rows;
            }
            return copy;
        }

        #endregion

        #region Seed data

        /// <summary>Empties the store and loads the seed rows of the file: one Row element a row,
        /// Type = the component's full class name, every other attribute a property.</summary>
        public static void Reset(string seedFile)
        {
            lock (s_lock)
            {
                s_seeded = true;
                s_tables = new Dictionary<string, SortedDictionary<object, Dictionary<string, object>>>();
                s_snapshots.Clear();
                s_lastKeys.Clear();
            }
            if (seedFile == null || !System.IO.File.Exists(seedFile))
                return;
            XmlDocument document = new XmlDocument();
            document.Load(seedFile);
            foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("Row"))
            {
                Type type = ComponentFactory.FindType(element.GetAttribute("Type"));
                if (type == null)
                    throw new InvalidOperationException("Seed data names an unknown component " + element.GetAttribute("Type"));
                Component component = (Component)Activator.CreateInstance(type);
                foreach (XmlAttribute attribute in element.Attributes)
                {
                    if (attribute.Name == "Type")
                        continue;
                    PropertyInfo p = type.GetProperty(attribute.Name);
                    if (IsReference(p))
                        component.SetReferenceKey(p, attribute.Value);
                    else
                        p.SetValue(component, Convert(attribute.Value, p.PropertyType), null);
                }
                Insert(component);
            }
        }

        #endregion

        private sealed class KeyComparer : IComparer<object>
        {
            public int Compare(object x, object y)
            {
                if (x is string || y is string)
                    return string.Compare(System.Convert.ToString(x, CultureInfo.InvariantCulture), System.Convert.ToString(y, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
                return System.Convert.ToDecimal(x).CompareTo(System.Convert.ToDecimal(y));
            }
        }
    }
}
