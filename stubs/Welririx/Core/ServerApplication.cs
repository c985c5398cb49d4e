// Stand-in for the Welririx application framework (not part of this module): the server services
// that create business components by class name and tell the date.
using System;
using System.Collections.Generic;
using System.Reflection;
using Welririx.Core.Business;

namespace Welririx.Core
{
    public static class ServerApplication
    {
        /// <summary>Finds a class of the loaded assemblies by its full name; null when there is none.</summary>
        public static Type FindType(string fullName)
        {
            if (string.IsNullOrEmpty(fullName)) return null;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                Type t = a.GetType(fullName, false);
                if (t != null) return t;
            }
            return null;
        }

        /// <summary>Creates a business component by its class name (moniker); null for an unknown one.</summary>
        public static object NewComponent(string moniker, object parent, object user)
        {
            Type t = FindType(moniker);
            if (t == null || t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null) return null;
            return Activator.CreateInstance(t);
        }

        /// <summary>Creates the component class that implements the interface T.</summary>
        public static T NewComponent<T>(object user) where T : class
        {
            Type iface = typeof(T);
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                    if (t != null && t.IsClass && !t.IsAbstract && iface.IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                        return (T)Activator.CreateInstance(t);
            }
            return null;
        }

        public static DateTime GetDateToday() { return DateTime.Today; }

        public static DateTime GetDateNow() { return DateTime.Now; }
    }
}

namespace Welririx.Core.Business
{
    /// <summary>The base of every business component and collection.</summary>
    public interface IComponent
    {
        object PrimaryKey { get; set; }
        Result LoadByKey();
    }
}
