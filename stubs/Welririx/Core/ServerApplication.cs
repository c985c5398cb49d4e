// Stand-in for the Welririx application framework (not part of this module): the server services
// that create business components by class name and tell the date.
using System;
using System.Collections.Generic;
using System.Reflection;
using Welririx.Core.Business;
using Welririx.Core.Data;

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
            return AttachUser(Activator.CreateInstance(t), user);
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
                        return (T)AttachUser(Activator.CreateInstance(t), user);
            }
            return null;
        }

        /// <summary>Gives a business component or collection the user it works for (a UserInfo is
        /// taken as it is).</summary>
        static object AttachUser(object component, object user)
        {
            if (user == null) return component;
            UserInfo info = user as UserInfo ?? new UserInfo(user);
            BusinessComponent bc = component as BusinessComponent;
            if (bc != null) bc.UserInfo = info;
            System.Reflection.PropertyInfo p = bc != null ? null : component.GetType().GetProperty("UserInfo", typeof(UserInfo));
            if (p != null && p.CanWrite) p.SetValue(component, info, null);
            return component;
        }

        /// <summary>The loader of flat-select schemas for the provider.</summary>
        public static SchemaLoader GetSchemaLoader(IDBProvider provider) { return new SchemaLoader(provider); }

        static readonly LocalStrings strings = new LocalStrings();

        public static LocalStrings Strings { get { return strings; } }

        public static DateTime GetDateToday() { return DateTime.Today; }

        public static DateTime GetDateNow() { return DateTime.Now; }

        /// <summary>The agency's extension pages of the business classes; no agency extensions are installed here.</summary>
        public static Result GetPageExtensionCollection(System.Collections.ArrayList classNames, out AgencyPageExtensionColl coll)
        {
            coll = null;
            return Result.Success;
        }
    }

    /// <summary>Extension pages (user-control urls) that an agency adds to a product page.</summary>
    public class AgencyPageExtensionColl : List<string> { }
}
