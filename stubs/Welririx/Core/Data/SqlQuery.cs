// Stand-in for the Welririx application framework (not part of this module): turns common-id paths
// into SQL over the mapped tables. The first path segment is a component class with a [Table]; a
// [Reference] segment is a LEFT JOIN to the target's table, a [Children] segment a LEFT JOIN to the
// elements' table, a [Column] segment the column. A path that ends on a reference names the FK column,
// and Ref.TargetKey is read from the FK without a join. Each join gets one alias per path prefix.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Welririx.Core.Data
{
    /// <summary>A mapping or path error in a query.</summary>
    public class QueryException : Exception
    {
        public QueryException(string message) : base(message) { }
    }

    /// <summary>A resolved column: its SQL, its physical name and the type of the property behind it.</summary>
    internal sealed class ColumnRef
    {
        public ColumnRef(string sql, string name, Type valueType)
        {
            Sql = sql;
            Name = name;
            ValueType = valueType;
        }

        public readonly string Sql;
        public readonly string Name;
        public readonly Type ValueType;
    }

    internal sealed class SqlQuery
    {
        readonly Dictionary<string, string> joinAliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly StringBuilder joins = new StringBuilder();
        public readonly List<KeyValuePair<string, object>> Parameters = new List<KeyValuePair<string, object>>();

        public SqlQuery(EntityMap root)
        {
            if (root != null) SetRoot(root);
        }

        public EntityMap Root { get; private set; }

        /// <summary>The root table is not aliased, so that free-form SQL can name it physically.</summary>
        public string RootAlias { get { return Root == null ? null : Root.Table; } }

        /// <summary>True when a [Children] join may repeat root rows.</summary>
        public bool HasChildrenJoin { get; private set; }

        void SetRoot(EntityMap root)
        {
            if (!root.IsMapped) throw new QueryException(root.Type.Name + " has no [Table] mapping.");
            Root = root;
        }

        public string FromClause()
        {
            if (Root == null) throw new QueryException("The query names no table.");
            return " FROM " + Root.Table + joins;
        }

        public ColumnRef Resolve(IDOperativeByCommonID op, bool joinAll)
        {
            return Resolve(op.Path, op.RootType, joinAll);
        }

        /// <summary>Adds the joins along the path (a path ending on a reference joins its table too).</summary>
        public void AddTable(string path)
        {
            Resolve(path, null, true);
        }

        /// <summary>Resolves a path to a column, adding its joins; with joinAll the path is a table
        /// path whose every reference is joined and null is returned.</summary>
        public ColumnRef Resolve(string path, Type rootType, bool joinAll)
        {
            if (string.IsNullOrEmpty(path)) throw new QueryException("Empty common id path.");
            string[] segs = path.Split('.');
            for (int k = 0; k < segs.Length; k++) segs[k] = segs[k].Trim();
            int i;
            if (Root == null)
            {
                Type t = rootType ?? TypeFinder.ByName(segs[0]);
                if (t == null) throw new QueryException("No component class named '" + segs[0] + "' has a [Table] mapping (path '" + path + "').");
                SetRoot(EntityMap.For(t));
                i = 1;
            }
            else if (rootType != null && (Root.Type.IsAssignableFrom(rootType) || rootType.IsAssignableFrom(Root.Type)))
                i = 1;
            else if (Root.IsNamed(segs[0]))
                i = 1;
            else if (Root.Find(segs[0]) != null)
                i = 0;
            else
                throw new QueryException("The path '" + path + "' does not start at " + Root.Type.Name + ".");

            EntityMap m = Root;
            string alias = RootAlias;
            string prefix = "";
            if (i >= segs.Length)
            {
                if (joinAll) return null;
                if (m.KeyColumn == null) throw new QueryException(m.Type.Name + " has no key column.");
                return new ColumnRef(alias + "." + m.KeyColumn, m.KeyColumn, m.Key == null ? null : m.Key.PropType);
            }
            for (; i < segs.Length; i++)
            {
                bool last = i == segs.Length - 1;
                FieldMap f = m.Find(segs[i]);
                if (f == null) throw new QueryException(m.Type.Name + " has no mapped property '" + segs[i] + "' (path '" + path + "').");
                if (f.Kind == FieldKind.Column)
                {
                    if (!last) throw new QueryException(m.Type.Name + "." + f.Name + " is a column, not a reference (path '" + path + "').");
                    if (joinAll) return null;
                    return new ColumnRef(alias + "." + f.Column, f.Column, f.PropType);
                }
                EntityMap target = f.Target;
                if (f.Kind == FieldKind.Reference)
                {
                    FieldMap tf = f.TargetField;
                    if (!joinAll && last)
                        return new ColumnRef(alias + "." + f.Column, f.Column, tf == null ? null : tf.PropType);
                    // Ref.Key (or Ref.TargetColumn property) is the FK itself: no join.
                    if (!joinAll && i == segs.Length - 2 && tf != null && EntityMap.Same(tf.Name, segs[i + 1]))
                        return new ColumnRef(alias + "." + f.Column, tf.Column, tf.PropType);
                    if (target == null || !target.IsMapped)
                        throw new QueryException("The class of " + m.Type.Name + "." + f.Name + " has no [Table] mapping (path '" + path + "').");
                    string targetColumn = f.TargetColumnName;
                    prefix += f.Name;
                    alias = Join(prefix, target.Table, "{0}." + targetColumn + " = " + alias + "." + f.Column);
                }
                else
                {
                    if (target == null || !target.IsMapped)
                        throw new QueryException("The elements of " + m.Type.Name + "." + f.Name + " have no [Table] mapping (path '" + path + "').");
                    if (m.KeyColumn == null) throw new QueryException(m.Type.Name + " has no key column.");
                    prefix += f.Name;
                    alias = Join(prefix, target.Table, "{0}." + f.Column + " = " + alias + "." + m.KeyColumn);
                    HasChildrenJoin = true;
                    if (last && !joinAll)
                        return new ColumnRef(alias + "." + target.KeyColumn, target.KeyColumn, target.Key == null ? null : target.Key.PropType);
                }
                prefix += ".";
                m = target;
            }
            if (joinAll) return null;
            throw new QueryException("The path '" + path + "' names no column.");
        }

        string Join(string prefix, string table, string conditionFormat)
        {
            string alias;
            if (joinAliases.TryGetValue(prefix, out alias)) return alias;
            alias = "j" + (joinAliases.Count + 1).ToString(CultureInfo.InvariantCulture);
            joinAliases[prefix] = alias;
            joins.Append(" LEFT JOIN ").Append(table).Append(' ').Append(alias)
                 .Append(" ON ").Append(string.Format(conditionFormat, alias));
            return alias;
        }

        /// <summary>Adds a parameter and returns its name.</summary>
        public string Param(object value)
        {
            string name = "@p" + Parameters.Count.ToString(CultureInfo.InvariantCulture);
            Parameters.Add(new KeyValuePair<string, object>(name, DbValue.ToDb(value)));
            return name;
        }

        /// <summary>The WHERE clause text (without the keyword) of the items ANDed; null when none.</summary>
        public string Where(DBOperativeCollection where)
        {
            return where == null ? null : where.ToSql(this, Concatinator.And);
        }

        /// <summary>" ORDER BY ..." for the order-by list, or "".</summary>
        public string OrderBy(DBOperativeCollection orderBy)
        {
            if (orderBy == null) return "";
            List<string> terms = new List<string>();
            foreach (DBOperative op in orderBy)
            {
                IDOperativeByCommonID c = op as IDOperativeByCommonID;
                if (c != null)
                {
                    terms.Add(Resolve(c, false).Sql + (c.Descending ? " DESC" : ""));
                    continue;
                }
                IDOpFreeForm ff = op as IDOpFreeForm;
                if (ff != null && !string.IsNullOrEmpty(ff.Sql) && ff.Sql.Trim().Length > 0) terms.Add(ff.Sql.Trim());
            }
            return terms.Count == 0 ? "" : " ORDER BY " + string.Join(", ", terms);
        }

        /// <summary>The SQL of one condition; values go in as parameters.</summary>
        public string Condition(ColumnRef col, ComparisonOperator op, object value)
        {
            string c = col.Sql;
            switch (op)
            {
                case ComparisonOperator.IsNull:
                    return c + " IS NULL";
                case ComparisonOperator.IsNotNull:
                    return c + " IS NOT NULL";
                case ComparisonOperator.In:
                case ComparisonOperator.NotIn:
                    {
                        List<string> names = new List<string>();
                        bool hasNull = false;
                        IEnumerable list = value is string ? null : value as IEnumerable;
                        IEnumerable items = list ?? new object[] { value };
                        foreach (object o in items)
                        {
                            object v = Coerce(o, col.ValueType);
                            if (v == null || v is DBNull) hasNull = true;
                            else names.Add(Param(v));
                        }
                        bool isIn = op == ComparisonOperator.In;
                        string s = names.Count == 0 ? (isIn ? "1=0" : "1=1")
                            : c + (isIn ? " IN (" : " NOT IN (") + string.Join(", ", names) + ")";
                        if (hasNull) s = isIn ? "(" + s + " OR " + c + " IS NULL)" : "(" + s + " AND " + c + " IS NOT NULL)";
                        return s;
                    }
                case ComparisonOperator.Co:
                case ComparisonOperator.StartsWithIgnoreCase:
                    {
                        string text = Convert.ToString(Coerce(value, typeof(string)) ?? "", CultureInfo.InvariantCulture);
                        string pattern = (op == ComparisonOperator.Co ? "%" : "") + EscapeLike(text.ToLowerInvariant()) + "%";
                        return "LOWER(" + c + ") LIKE " + Param(pattern) + " ESCAPE '\\'";
                    }
            }
            object val = Coerce(value, col.ValueType);
            bool isNull = val == null || val is DBNull;
            switch (op)
            {
                case ComparisonOperator.Equal:
                    return isNull ? c + " IS NULL" : c + " = " + Param(val);
                case ComparisonOperator.NotEqual:
                    return isNull ? c + " IS NOT NULL" : c + " <> " + Param(val);
                case ComparisonOperator.GreaterThan:
                    return c + " > " + Param(val);
                case ComparisonOperator.GreaterThanOrEqual:
                    return c + " >= " + Param(val);
                case ComparisonOperator.LessThan:
                    return c + " < " + Param(val);
                case ComparisonOperator.LessThanOrEqual:
                    return c + " <= " + Param(val);
            }
            throw new QueryException("Unsupported operator " + op + ".");
        }

        /// <summary>The stored form of a filter value for a column of the given property type.</summary>
        internal static object Coerce(object value, Type propType)
        {
            if (value == null || value is DBNull) return DBNull.Value;
            Business.IComponent comp = value as Business.IComponent;
            if (comp != null) value = comp.PrimaryKey;
            if (value == null) return DBNull.Value;
            Type t = propType == null ? null : Nullable.GetUnderlyingType(propType) ?? propType;
            string s = value as string;
            if (t != null && s != null)
            {
                string trimmed = s.Trim();
                if (t == typeof(int) || t == typeof(long) || t == typeof(short))
                {
                    long l;
                    if (long.TryParse(trimmed, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l;
                }
                else if (t == typeof(decimal) || t == typeof(double) || t == typeof(float))
                {
                    decimal d;
                    if (decimal.TryParse(trimmed, NumberStyles.Number, CultureInfo.InvariantCulture, out d)) return d;
                }
                else if (t == typeof(DateTime))
                {
                    object d = DbValue.FromDb(s, typeof(DateTime?));
                    if (d != null) return DbValue.ToDb(d);
                }
                else if (t.IsEnum)
                {
                    try { return DbValue.ToDb(DbValue.FromDb(s, t)); } catch (Exception) { }
                }
                return s;
            }
            if (t == typeof(string) && !(value is bool) && !(value is DateTime) && !(value is Enum))
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            return DbValue.ToDb(value);
        }

        static string EscapeLike(string s)
        {
            return s.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
        }
    }
}
