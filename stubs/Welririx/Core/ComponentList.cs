// Stand-in for the Welririx application framework (not part of this module): the applet's named
// list of business components, which page controls bind to by "ComponentId.Property" paths.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Welririx.Core.Business
{
    public class ComponentList : IEnumerable<object>
    {
        readonly List<KeyValuePair<string, object>> items = new List<KeyValuePair<string, object>>();

        public int Count { get { return items.Count; } }

        public Result Add(object component, string id)
        {
            Remove(id);
            items.Add(new KeyValuePair<string, object>(id, component));
            return Result.Success;
        }

        /// <summary>Creates the component named by its moniker and registers it under id.</summary>
        public Result Add(string moniker, string id)
        {
            object component = ServerApplication.NewComponent(moniker, null, null);
            if (component == null) return Result.Fail("Unknown component " + moniker);
            return Add(component, id);
        }

        public void Remove(string id) { items.RemoveAll(p => p.Key == id); }

        public IComponent GetByID(string id) { return Find(id) as IComponent; }

        public T GetById<T>(string id) where T : class { return Find(id) as T; }

        public object Find(string id)
        {
            foreach (KeyValuePair<string, object> p in items)
                if (p.Key == id) return p.Value;
            return null;
        }

        public Result Clear() { items.Clear(); return Result.Success; }

        public IEnumerator<object> GetEnumerator()
        {
            foreach (KeyValuePair<string, object> p in items) yield return p.Value;
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        /// <summary>Reads "Id.Prop.Prop" from the list; null when any step is missing.</summary>
        public object GetPathValue(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            int dot = path.IndexOf('.');
            object root = Find(dot < 0 ? path : path.Substring(0, dot));
            return dot < 0 ? root : PathValue.Get(root, path.Substring(dot + 1));
        }

        public bool HasRoot(string path)
        {
            if (string.IsNullOrEmpty(path)) return false;
            int dot = path.IndexOf('.');
            return Find(dot < 0 ? path : path.Substring(0, dot)) != null;
        }

        public bool SetPathValue(string path, object value)
        {
            int dot = path == null ? -1 : path.IndexOf('.');
            if (dot < 0) return false;
            return PathValue.Set(Find(path.Substring(0, dot)), path.Substring(dot + 1), value);
        }
    }

    /// <summary>Reads and writes dotted property paths by reflection.</summary>
    public static class PathValue
    {
        static PropertyInfo Prop(object o, string name)
        {
            return o == null ? null : o.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
        }

        public static object Get(object o, string path)
        {
            foreach (string part in path.Split('.'))
            {
                PropertyInfo p = Prop(o, part);
                if (p == null || p.GetIndexParameters().Length > 0) return null;
                o = p.GetValue(o, null);
            }
            return o;
        }

        public static bool Set(object o, string path, object value)
        {
            string[] parts = path.Split('.');
            for (int i = 0; i < parts.Length - 1 && o != null; i++) o = Get(o, parts[i]);
            PropertyInfo p = Prop(o, parts[parts.Length - 1]);
            if (p == null || !p.CanWrite) return false;
            object converted;
            if (!TryConvert(value, p.PropertyType, out converted)) return false;
            p.SetValue(o, converted, null);
            return true;
        }

        public static bool TryConvert(object value, Type type, out object converted)
        {
            converted = null;
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            string s = value as string;
            try
            {
                if (value == null || value is DBNull || (s != null && s.Trim().Length == 0 && t != typeof(string)))
                {
                    if (t == typeof(string)) { converted = ""; return true; }
                    converted = type.IsValueType && Nullable.GetUnderlyingType(type) == null
                        ? (t == typeof(DateTime) ? (object)DateTime.MinValue : Activator.CreateInstance(type)) : null;
                    return true;
                }
                if (t.IsInstanceOfType(value)) { converted = value; return true; }
                if (t == typeof(bool) && s != null) { converted = s == "Y" || s == "on" || s.Equals("true", StringComparison.OrdinalIgnoreCase); return true; }
                if (t.IsEnum) { converted = s != null ? Enum.Parse(t, s, true) : Enum.ToObject(t, value); return true; }
                if (t == typeof(DateTime) && s != null) { converted = DateTime.Parse(s, System.Globalization.CultureInfo.GetCultureInfo("en-US")); return true; }
                if (t == typeof(string)) { converted = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture); return true; }
                converted = Convert.ChangeType(s != null ? s.Trim() : value, t, System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception) { return false; }
        }
    }
}
