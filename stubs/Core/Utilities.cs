// Stand-in for the framework: value conversion helpers, default values and moniker parsing.
namespace Welririx.Core
{
    using System;
    using System.Globalization;

    /// <summary>Lenient conversions of control, state and data values: null and DBNull give the empty value.</summary>
    public static class Converter
    {
        public static string CastToString(object value)
        {
            if (value == null || value is DBNull)
                return NullDefault.StringDefault;
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static int CastToInt(object value)
        {
            if (value == null || value is DBNull)
                return 0;
            if (value is Enum)
                return Convert.ToInt32(value, CultureInfo.InvariantCulture);
            int result;
            if (value is string)
                return int.TryParse(((string)value).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
            try
            {
                return Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                return 0;
            }
        }
    }

    public static class NullDefault
    {
        public const string StringDefault = "";
    }

    public static class EnumerationUtil
    {
        /// <summary>The member of T named (or numbered) by the text; the default member for empty text.</summary>
        public static T GetValue<T>(string text) where T : struct
        {
            if (string.IsNullOrEmpty(text))
                return default(T);
            return (T)Enum.Parse(typeof(T), text.Trim(), true);
        }
    }

    /// <summary>A moniker is the full class name of a component: "Welririx.&lt;family&gt;.&lt;component&gt;".</summary>
    public static class Moniker
    {
        private const string Root = "Welririx.";

        /// <summary>"Welririx.CDR.CodeEnforcement.Case" gives "CDR.CodeEnforcement".</summary>
        public static string GetFamilyName(string moniker)
        {
            string name = moniker.StartsWith(Root) ? moniker.Substring(Root.Length) : moniker;
            int last = name.LastIndexOf('.');
            return last < 0 ? "" : name.Substring(0, last);
        }

        /// <summary>"Welririx.CDR.CodeEnforcement.Case" gives "Case".</summary>
        public static string GetCompName(string moniker)
        {
            return moniker.Substring(moniker.LastIndexOf('.') + 1);
        }

        /// <summary>The moniker of a component of a family, e.g. ("CDR.CodeEnforcement", "Case").</summary>
        internal static string Create(string familyName, string compName)
        {
            return Root + familyName + "." + compName;
        }
    }
}
