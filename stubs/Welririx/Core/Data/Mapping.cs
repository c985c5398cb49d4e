// Stand-in for the Welririx application framework (not part of this module): reads the mapping that
// component classes declare with [Table], [Column], [Reference] and [Children], and finds classes by
// common-id name and the concrete class behind an interface.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welririx.Core.Business;

namespace Welririx.Core.Data
{
    internal enum FieldKind { Column, Reference, Children }

    /// <summary>One mapped property.</summary>
    internal sealed class FieldMap
    {
        Type concrete;

        public FieldMap(PropertyInfo prop, FieldKind kind, string column, string targetColumn)
        {
            Prop = prop;
            Kind = kind;
            Column = column;
            TargetColumn = string.IsNullOrEmpty(targetColumn) ? null : targetColumn;
        }

        public readonly PropertyInfo Prop;
        public readonly FieldKind Kind;
        public readonly string Column;
        public readonly string TargetColumn;

        public string Name { get { return Prop.Name; } }
        public Type PropType { get { return Prop.PropertyType; } }

        /// <summary>The class to create for a reference or collection property (the property's own
        /// class, or the class that implements its interface); null when none is loaded.</summary>
        public Type ConcreteType
        {
            get
            {
                if (concrete == null) concrete = TypeFinder.Concrete(PropType, Kind == FieldKind.Children);
                return concrete;
            }
        }

        /// <summary>The map of the reference's target, or of the collection's elements.</summary>
        public EntityMap Target
        {
            get
            {
                Type t = ConcreteType;
                if (t == null) return null;
                if (Kind == FieldKind.Children)
                {
                    Type e = EntityMap.ElementTypeOf(t);
                    return e == null ? null : EntityMap.For(e);
                }
                return EntityMap.For(t);
            }
        }

        /// <summary>For a reference: the target's field whose column the FK holds.</summary>
        public FieldMap TargetField
        {
            get
            {
                EntityMap m = Target;
                if (m == null) return null;
                return TargetColumn == null ? m.Key : m.FindColumn(TargetColumn);
            }
        }

        /// <summary>For a reference: the target's column the FK holds.</summary>
        public string TargetColumnName
        {
            get
            {
                if (TargetColumn != null) return TargetColumn;
                EntityMap m = Target;
                return m == null ? null : m.KeyColumn;
            }
        }

        public object Get(object owner) { return Prop.CanRead ? Prop.GetValue(owner, null) : null; }

        public void Set(object owner, object value)
        {
            if (Prop.CanWrite) Prop.SetValue(owner, value, null);
        }
    }

    /// <summary>The mapping of one component or collection class.</summary>
    internal sealed class EntityMap
    {
        static readonly Dictionary<Type, EntityMap> cache = new Dictionary<Type, EntityMap>();

        public readonly Type Type;
        public readonly string Table;
        public readonly string KeyColumn;
        public readonly string IdColumn;
        public readonly List<FieldMap> Fields = new List<FieldMap>();
        /// <summary>The [Column] property holding the key column (null when the class has none).</summary>
        public readonly FieldMap Key;
        public readonly FieldMap Id;

        EntityMap(Type type)
        {
            Type = type;
            TableAttribute ta = (TableAttribute)Attribute.GetCustomAttribute(type, typeof(TableAttribute), true);
            if (ta != null)
            {
                Table = ta.Table;
                KeyColumn = ta.KeyColumn;
                IdColumn = ta.IdColumn;
            }
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Most derived first, so that a property hidden with "new" is mapped once.
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (p.GetIndexParameters().Length > 0 || seen.Contains(p.Name)) continue;
                    ColumnAttribute ca = (ColumnAttribute)Attribute.GetCustomAttribute(p, typeof(ColumnAttribute), true);
                    ReferenceAttribute ra = (ReferenceAttribute)Attribute.GetCustomAttribute(p, typeof(ReferenceAttribute), true);
                    ChildrenAttribute ch = (ChildrenAttribute)Attribute.GetCustomAttribute(p, typeof(ChildrenAttribute), true);
                    FieldMap f = null;
                    if (ca != null) f = new FieldMap(p, FieldKind.Column, ca.Column, null);
                    else if (ra != null) f = new FieldMap(p, FieldKind.Reference, ra.Column, ra.TargetColumn);
                    else if (ch != null) f = new FieldMap(p, FieldKind.Children, ch.Column, null);
                    if (f == null) continue;
                    seen.Add(p.Name);
                    Fields.Add(f);
                }
            }
            if (KeyColumn != null)
                Key = Fields.FirstOrDefault(f => f.Kind == FieldKind.Column && Same(f.Column, KeyColumn));
            if (IdColumn != null)
                Id = Fields.FirstOrDefault(f => f.Kind == FieldKind.Column && Same(f.Column, IdColumn));
        }

        public static EntityMap For(Type type)
        {
            lock (cache)
            {
                EntityMap m;
                if (!cache.TryGetValue(type, out m))
                {
                    m = new EntityMap(type);
                    cache[type] = m;
                }
                return m;
            }
        }

        public bool IsMapped { get { return Table != null; } }

        public IEnumerable<FieldMap> Columns { get { return Fields.Where(f => f.Kind == FieldKind.Column); } }
        public IEnumerable<FieldMap> Children { get { return Fields.Where(f => f.Kind == FieldKind.Children); } }

        /// <summary>True when the key is an integer that Add gives out.</summary>
        public bool AutoKey
        {
            get
            {
                Type t = Key == null ? null : Nullable.GetUnderlyingType(Key.PropType) ?? Key.PropType;
                return t == typeof(int) || t == typeof(long);
            }
        }

        public FieldMap Find(string propertyName)
        {
            foreach (FieldMap f in Fields) if (f.Name == propertyName) return f;
            foreach (FieldMap f in Fields) if (Same(f.Name, propertyName)) return f;
            return null;
        }

        /// <summary>The field stored in the column ([Column] first, then [Reference]).</summary>
        public FieldMap FindColumn(string column)
        {
            foreach (FieldMap f in Fields) if (f.Kind == FieldKind.Column && Same(f.Column, column)) return f;
            foreach (FieldMap f in Fields) if (f.Kind == FieldKind.Reference && Same(f.Column, column)) return f;
            return null;
        }

        /// <summary>The physical columns of the table in mapping order (each once).</summary>
        public List<string> StoredColumns()
        {
            List<string> cols = new List<string>();
            if (KeyColumn != null) cols.Add(KeyColumn);
            foreach (FieldMap f in Fields)
                if (f.Kind != FieldKind.Children && !cols.Any(c => Same(c, f.Column))) cols.Add(f.Column);
            return cols;
        }

        /// <summary>True when a path segment names this class (its name, a base class's name, or
        /// another class mapped to the same table).</summary>
        public bool IsNamed(string name)
        {
            for (Type t = Type; t != null && t != typeof(object); t = t.BaseType)
                if (Same(t.Name, name)) return true;
            if (!IsMapped) return false;
            Type other = TypeFinder.ByName(name);
            if (other == null) return false;
            EntityMap m = For(other);
            return m.IsMapped && Same(m.Table, Table);
        }

        /// <summary>The T of BusinessCollection&lt;T&gt; that the collection class derives from.</summary>
        public static Type ElementTypeOf(Type collectionType)
        {
            for (Type t = collectionType; t != null && t != typeof(object); t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(BusinessCollection<>))
                    return t.GetGenericArguments()[0];
            return null;
        }

        public static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>Finds the component classes of the loaded assemblies.</summary>
    internal static class TypeFinder
    {
        static readonly Dictionary<Assembly, Type[]> perAssembly = new Dictionary<Assembly, Type[]>();
        static readonly Dictionary<string, Type> byName = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>();
        const string PreferredNamespace = "Welririx.CDR.Building";

        /// <summary>Every component or collection class of the loaded assemblies.</summary>
        static List<Type> Components()
        {
            List<Type> all = new List<Type>();
            string self = typeof(TypeFinder).Assembly.GetName().Name;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic) continue;
                Type[] types;
                lock (perAssembly)
                {
                    if (!perAssembly.TryGetValue(a, out types))
                    {
                        types = new Type[0];
                        bool relevant = a == typeof(TypeFinder).Assembly;
                        if (!relevant)
                            try { relevant = a.GetReferencedAssemblies().Any(n => n.Name == self); } catch (Exception) { }
                        if (relevant)
                        {
                            Type[] found;
                            try { found = a.GetTypes(); } catch (ReflectionTypeLoadException e) { found = e.Types; }
                            types = found.Where(t => t != null && t.IsClass && !t.IsAbstract
                                && typeof(IComponent).IsAssignableFrom(t)).ToArray();
                        }
                        perAssembly[a] = types;
                    }
                }
                all.AddRange(types);
            }
            return all;
        }

        /// <summary>The [Table] class with this simple name (Welririx.CDR.Building first); null when none.</summary>
        public static Type ByName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (byName)
            {
                Type t;
                if (byName.TryGetValue(name, out t)) return t;
            }
            Type best = null;
            foreach (Type t in Components())
            {
                if (!EntityMap.Same(t.Name, name) || !EntityMap.For(t).IsMapped) continue;
                if (best == null || (t.Namespace == PreferredNamespace && best.Namespace != PreferredNamespace)) best = t;
            }
            if (best != null) lock (byName) byName[name] = best;
            return best;
        }

        /// <summary>The class to create for a property of this declared type: the type itself when it
        /// is a concrete class, else the loaded class that implements it (the one named like the
        /// interface without its "I" first, then Welririx.CDR.Building, then a mapped one).</summary>
        public static Type Concrete(Type declared, bool collection)
        {
            if (declared.IsClass && !declared.IsAbstract) return declared;
            lock (concrete)
            {
                Type t;
                if (concrete.TryGetValue(declared, out t)) return t;
            }
            string bare = declared.IsInterface && declared.Name.StartsWith("I") ? declared.Name.Substring(1) : declared.Name;
            Type best = null;
            int bestScore = -1;
            foreach (Type t in Components())
            {
                if (!declared.IsAssignableFrom(t) || t.GetConstructor(Type.EmptyTypes) == null) continue;
                bool isCollection = EntityMap.ElementTypeOf(t) != null;
                int score = 0;
                if (EntityMap.Same(t.Name, bare)) score += 8;
                if (t.Namespace == PreferredNamespace) score += 4;
                if (isCollection == collection) score += 2;
                if (!collection && EntityMap.For(t).IsMapped) score += 1;
                if (score > bestScore) { best = t; bestScore = score; }
            }
            if (best != null) lock (concrete) concrete[declared] = best;
            return best;
        }

        /// <summary>The [Table] class for the interface (or class) T of a LINQ predicate.</summary>
        public static Type MappedClassFor(Type t)
        {
            if (t.IsClass && !t.IsAbstract && EntityMap.For(t).IsMapped) return t;
            Type c = Concrete(t, false);
            return c != null && EntityMap.For(c).IsMapped ? c : null;
        }
    }
}
