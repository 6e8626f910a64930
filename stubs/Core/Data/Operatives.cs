// Stand-in for the framework: query operatives. A "common id" names a component and a path of its
// properties ("CaseDetailType.AddOnProcessState.Code"); the path is followed on each stored row,
// through references and child collections, so operatives passed to a collection's Load filter
// and sort its rows.
namespace Welririx.Core.Data
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using Welririx.Core.Business;

    public enum ComparisonOperator
    {
        Eq,
        GreaterThan,
        GreaterThanEqual,
        LessThanOrEqualTo,
        Like,
        Is,
        IsNull,
        IsNotNull,
        NOT_IN
    }

    public enum Concatinator
    {
        None,
        And
    }

    public abstract class DBOperative : IComponentFilter
    {
        public abstract bool Matches(IComponent item);
    }

    /// <summary>Names a table or a column; as a filter it lets every row through.</summary>
    public class IDOperative : DBOperative
    {
        public IDOperative(string domain, string commonId)
        {
            CommonId = commonId;
        }

        public string CommonId { get; private set; }

        public override bool Matches(IComponent item)
        {
            return true;
        }
    }

    /// <summary>A column compared with a value.</summary>
    public class IDOperativeByCommonID : IDOperative
    {
        private readonly ComparisonOperator? m_operator;
        private readonly object m_value;

        public IDOperativeByCommonID(string domain, string commonId)
            : base(domain, commonId)
        {
        }

        public IDOperativeByCommonID(string domain, string commonId, ComparisonOperator comparison, object value)
            : base(domain, commonId)
        {
            m_operator = comparison;
            m_value = value;
        }

        public override bool Matches(IComponent item)
        {
            if (m_operator == null)
                return true;
            List<object> values = CommonPath.Values(item, CommonId).ToList();
            switch (m_operator.Value)
            {
                case ComparisonOperator.IsNull:
                    return values.All(CommonPath.IsNull);
                case ComparisonOperator.IsNotNull:
                    return values.Any(v => !CommonPath.IsNull(v));
                case ComparisonOperator.Is:
                    return CommonPath.IsNull(m_value) ? values.All(CommonPath.IsNull) : values.Any(v => CommonPath.Compare(v, m_value) == 0);
                case ComparisonOperator.NOT_IN:
                    return values.All(v => !((IEnumerable)m_value).Cast<object>().Any(o => CommonPath.Compare(v, o) == 0));
                case ComparisonOperator.Like:
                    return values.Any(v => CommonPath.Like(Converter.CastToString(v), Converter.CastToString(m_value)));
            }
            foreach (object value in values)
            {
                if (CommonPath.IsNull(value))
                    continue;
                int order = CommonPath.Compare(value, m_value);
                if ((m_operator == ComparisonOperator.Eq && order == 0) || (m_operator == ComparisonOperator.GreaterThan && order > 0)
                    || (m_operator == ComparisonOperator.GreaterThanEqual && order >= 0) || (m_operator == ComparisonOperator.LessThanOrEqualTo && order <= 0))
                    return true;
            }
            return false;
        }
    }

    /// <summary>A where text of "alias.COLUMN = 'value'" terms joined by AND; a column is the row's property of that name.</summary>
    public class IDOpFreeForm : DBOperative
    {
        private static readonly Regex s_term = new Regex(@"(?:\w+\.)?(\w+)\s*(=|<>|!=)\s*'((?:[^']|'')*)'");
        private readonly string m_text;

        public IDOpFreeForm(string text)
        {
            m_text = text;
        }

        public override bool Matches(IComponent item)
        {
            foreach (Match term in s_term.Matches(m_text))
            {
                string value = term.Groups[3].Value.Replace("''", "'");
                bool equal = CommonPath.Values(item, "Row." + term.Groups[1].Value).Any(v => CommonPath.Compare(v, value) == 0);
                if (equal != (term.Groups[2].Value == "="))
                    return false;
            }
            return true;
        }
    }

    /// <summary>A bracketed group of operatives, true when one of them is.</summary>
    public class IDOpNestCollection : DBOperative
    {
        private readonly DBOperativeCollection m_operatives;

        public IDOpNestCollection(DBOperativeCollection operatives, Concatinator before, Concatinator after)
        {
            m_operatives = operatives;
        }

        public override bool Matches(IComponent item)
        {
            return m_operatives.Count == 0 || m_operatives.Any(o => o.Matches(item));
        }
    }

    /// <summary>Operatives that all have to hold; as a sort order, its columns in turn.</summary>
    public class DBOperativeCollection : List<DBOperative>, IComponentFilter, IComparer<IComponent>
    {
        public bool Matches(IComponent item)
        {
            return this.All(o => o.Matches(item));
        }

        public int Compare(IComponent x, IComponent y)
        {
            foreach (IDOperative column in this.OfType<IDOperative>())
            {
                int order = CommonPath.Compare(CommonPath.Values(x, column.CommonId).FirstOrDefault(), CommonPath.Values(y, column.CommonId).FirstOrDefault());
                if (order != 0)
                    return order;
            }
            return 0;
        }
    }

    /// <summary>Follows common id paths on components and compares the values found.</summary>
    internal static class CommonPath
    {
        private const BindingFlags Lookup = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;

        /// <summary>The values at the path; the first element names the component itself.</summary>
        internal static IEnumerable<object> Values(object row, string commonId)
        {
            return Follow(row, commonId.Split('.'), 1);
        }

        private static IEnumerable<object> Follow(object current, string[] path, int index)
        {
            IComponentCollection collection = current as IComponentCollection;
            if (collection != null)
                return collection.Cast<object>().SelectMany(item => Follow(item, path, index));
            if (index == path.Length || current == null)
                return new[] { current is Component ? ((Component)current).PrimaryKeyValue : current };
            PropertyInfo property = Property(current.GetType(), path[index]);
            if (property == null)
                return new object[] { null };
            if (index == path.Length - 1 && current is Component && ComponentStore.IsReference(property))
                return new[] { ComponentStore.StoredValue((Component)current, property.Name) };
            return Follow(property.GetValue(current, null), path, index + 1);
        }

        /// <summary>A public property, or one of an interface the class implements explicitly.</summary>
        private static PropertyInfo Property(Type type, string name)
        {
            return type.GetProperty(name, Lookup) ?? type.GetInterfaces().Select(i => i.GetProperty(name, Lookup)).FirstOrDefault(p => p != null);
        }

        /// <summary>The column name of a path: the property's name, or a reference's key name, in capitals.</summary>
        internal static string ColumnName(Type type, string commonId)
        {
            string[] path = commonId.Split('.');
            string name = path[path.Length - 1];
            for (int i = 1; i < path.Length && type != null; i++)
            {
                PropertyInfo property = Property(type, path[i]);
                if (property == null)
                    break;
                type = ComponentFactory.Implementation(property.PropertyType);
                name = property.Name;
                if (i == path.Length - 1 && typeof(IComponent).IsAssignableFrom(property.PropertyType) && !typeof(IComponentCollection).IsAssignableFrom(property.PropertyType) && type != null)
                    name = ComponentStore.KeyProperty(type).Name;
            }
            return name.ToUpperInvariant();
        }

        internal static bool IsNull(object value)
        {
            return value == null || value is DBNull || (value is string && ((string)value).Length == 0)
                || (value is DateTime && (DateTime)value == DateTime.MinValue);
        }

        internal static int Compare(object x, object y)
        {
            if (IsNull(x) || IsNull(y))
                return IsNull(x) ? (IsNull(y) ? 0 : -1) : 1;
            if (x is Enum)
                x = Convert.ToInt64(x, CultureInfo.InvariantCulture);
            if (y is Enum)
                y = Convert.ToInt64(y, CultureInfo.InvariantCulture);
            if (x is DateTime || y is DateTime)
                return Convert.ToDateTime(x, CultureInfo.InvariantCulture).CompareTo(Convert.ToDateTime(y, CultureInfo.InvariantCulture));
            decimal a, b;
            if (decimal.TryParse(Convert.ToString(x, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out a)
                && decimal.TryParse(Convert.ToString(y, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out b))
                return a.CompareTo(b);
            return string.Compare(Convert.ToString(x, CultureInfo.InvariantCulture), Convert.ToString(y, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>SQL LIKE with % and _; a pattern without them matches the values that start with it.</summary>
        internal static bool Like(string value, string pattern)
        {
            if (pattern.IndexOfAny(new[] { '%', '_' }) < 0)
                return value.StartsWith(pattern, StringComparison.OrdinalIgnoreCase);
            string regex = "^" + Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$";
            return Regex.IsMatch(value, regex, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }
    }
}
