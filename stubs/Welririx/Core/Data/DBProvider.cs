// Stand-in for the Welririx application framework (not part of this module): the database provider
// a user or component reaches the database through, and the conversions between property values and
// the values stored in SQLite.
using System;
using System.Globalization;
using Welririx.Core.Business;

namespace Welririx.Core.Data
{
    /// <summary>Reads database values tolerantly (DBNull and blanks give the type's default).</summary>
    public interface IDBProvider
    {
        int GetInt(object dbValue);
        long GetLong(object dbValue);
        decimal GetDecimal(object dbValue);
        string GetString(object dbValue);
        DateTime GetDateTime(object dbValue);
        bool GetBool(object dbValue);
    }

    /// <summary>The provider of the one SQLite database (see <see cref="Db"/>).</summary>
    public class DBProvider : IDBProvider
    {
        static readonly DBProvider instance = new DBProvider();

        public static DBProvider Default { get { return instance; } }

        public int GetInt(object dbValue) { return (int)DbValue.FromDb(dbValue, typeof(int)); }
        public long GetLong(object dbValue) { return (long)DbValue.FromDb(dbValue, typeof(long)); }
        public decimal GetDecimal(object dbValue) { return (decimal)DbValue.FromDb(dbValue, typeof(decimal)); }
        public string GetString(object dbValue) { return (string)DbValue.FromDb(dbValue, typeof(string)); }
        public DateTime GetDateTime(object dbValue) { return (DateTime)DbValue.FromDb(dbValue, typeof(DateTime)); }
        public bool GetBool(object dbValue) { return (bool)DbValue.FromDb(dbValue, typeof(bool)); }
    }

    /// <summary>How property values are stored: flags as 'Y'/'N', dates as text
    /// 'yyyy-MM-dd HH:mm:ss' (DateTime.MinValue and null as NULL), enums as integers.</summary>
    public static class DbValue
    {
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        static readonly string[] dateFormats =
        {
            "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss",
            "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm"
        };

        /// <summary>The value to store for a property value.</summary>
        public static object ToDb(object value)
        {
            if (value == null || value is DBNull) return DBNull.Value;
            if (value is string) return value;
            if (value is bool) return (bool)value ? "Y" : "N";
            if (value is DateTime)
            {
                DateTime d = (DateTime)value;
                return d == DateTime.MinValue ? (object)DBNull.Value : d.ToString(DateFormat, CultureInfo.InvariantCulture);
            }
            if (value is Enum)
            {
                long l = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
            }
            if (value is char) return value.ToString();
            IComponent comp = value as IComponent;
            if (comp != null) return ToDb(comp.PrimaryKey);
            return value;
        }

        /// <summary>The property value for a stored value; NULL gives "" for strings,
        /// DateTime.MinValue for dates, null for nullable types and the default otherwise.</summary>
        public static object FromDb(object value, Type type)
        {
            Type u = Nullable.GetUnderlyingType(type) ?? type;
            bool nullable = Nullable.GetUnderlyingType(type) != null || !type.IsValueType;
            string s = value as string;
            if (value == null || value is DBNull || (s != null && s.Trim().Length == 0 && u != typeof(string)))
            {
                if (u == typeof(string)) return value == null || value is DBNull ? "" : s;
                if (nullable) return null;
                if (u == typeof(DateTime)) return DateTime.MinValue;
                return Activator.CreateInstance(u);
            }
            try
            {
                if (u == typeof(string)) return s ?? Convert.ToString(value, CultureInfo.InvariantCulture);
                if (u == typeof(object)) return value;
                if (u == typeof(bool))
                {
                    if (value is bool) return value;
                    if (s != null)
                    {
                        string t = s.Trim();
                        return t.Equals("Y", StringComparison.OrdinalIgnoreCase) || t == "1"
                            || t.Equals("T", StringComparison.OrdinalIgnoreCase) || t.Equals("true", StringComparison.OrdinalIgnoreCase)
                            || t.Equals("yes", StringComparison.OrdinalIgnoreCase) || t.Equals("on", StringComparison.OrdinalIgnoreCase);
                    }
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
                }
                if (u == typeof(DateTime))
                {
                    if (value is DateTime) return value;
                    DateTime d;
                    if (s != null && (DateTime.TryParseExact(s.Trim(), dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                        || DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)))
                        return d;
                    return nullable ? null : (object)DateTime.MinValue;
                }
                if (u.IsEnum)
                {
                    if (s != null)
                    {
                        long n;
                        if (long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) return Enum.ToObject(u, n);
                        return Enum.Parse(u, s.Trim(), true);
                    }
                    return Enum.ToObject(u, Convert.ToInt64(value, CultureInfo.InvariantCulture));
                }
                if (u.IsInstanceOfType(value)) return value;
                return Convert.ChangeType(s != null ? s.Trim() : value, u, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                if (u == typeof(string)) return "";
                if (nullable) return null;
                if (u == typeof(DateTime)) return DateTime.MinValue;
                return Activator.CreateInstance(u);
            }
        }

        /// <summary>True for a value that names no row: null, "", " ", or an integer of 1 or less.</summary>
        public static bool IsNoRowKey(object key)
        {
            if (key == null || key is DBNull) return true;
            string s = key as string;
            if (s != null) return s.Trim().Length == 0;
            if (key is Enum) return false;
            if (key is int || key is long || key is short || key is decimal || key is double)
                return Convert.ToDecimal(key, CultureInfo.InvariantCulture) <= 1;
            return false;
        }

        /// <summary>Compares two keys tolerantly (5 equals "5"; strings compare trimmed).</summary>
        public static bool KeysEqual(object a, object b)
        {
            if (a == null || b == null) return a == null && b == null;
            if (a is Enum) a = Convert.ToInt64(a, CultureInfo.InvariantCulture);
            if (b is Enum) b = Convert.ToInt64(b, CultureInfo.InvariantCulture);
            if (a.Equals(b)) return true;
            string sa = Convert.ToString(a, CultureInfo.InvariantCulture).Trim();
            string sb = Convert.ToString(b, CultureInfo.InvariantCulture).Trim();
            return string.Equals(sa, sb, StringComparison.OrdinalIgnoreCase);
        }
    }
}
