namespace Welririx.CDR.CodeEnforcement
{
    using System;
    using System.Collections.Generic;
    using Welririx.Core;
    using Welririx.Core.Business;

    /// <summary>
    /// Looks stored rows up by the values of several properties, a reference by its key. Keys of 1
    /// or less all stand for "none", so an unset reference matches key 1.
    /// </summary>
    internal static class ComponentLookup
    {
        /// <summary>The keys of the stored rows of the type whose properties hold the values (name, value, ...).</summary>
        public static List<object> FindKeys(Type type, params object[] nameValues)
        {
            List<object> keys = new List<object>();
            foreach (object key in ComponentStore.Keys(type))
            {
                Component row = (Component)Activator.CreateInstance(type);
                row.AutoLoad = false;
                ComponentStore.Read(row, key);
                bool match = true;
                for (int i = 0; i < nameValues.Length && match; i += 2)
                    match = ComponentStore.SameKey(None(ComponentStore.StoredValue(row, (string)nameValues[i])), None(nameValues[i + 1]));
                if (match)
                    keys.Add(key);
            }
            return keys;
        }

        /// <summary>Reads the first stored row whose properties hold the values into the component.</summary>
        public static Result ReadWhere(Component target, params object[] nameValues)
        {
            List<object> keys = FindKeys(target.GetType(), nameValues);
            return keys.Count > 0 && ComponentStore.Read(target, keys[0]) ? Result.Success : Result.NoDataFound;
        }

        private static object None(object value)
        {
            if (value is int || value is long || value is short)
                return Convert.ToInt64(value) <= 1 ? null : value;
            return value is string && ((string)value).Length == 0 ? null : value;
        }
    }
}
