// Stand-in for the Welririx application framework (not part of this module): loads, saves and clears
// business components from their [Table]/[Column]/[Reference]/[Children] mapping.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
    internal static class Persistence
    {
        [ThreadStatic] static HashSet<Type> makingTemplate;
        static readonly Dictionary<Type, object> templates = new Dictionary<Type, object>();

        // ------------------------------------------------------------------ creation and clearing

        /// <summary>Creates the null reference components (when asked) and the null child
        /// collections, and ties every child collection to its owner.</summary>
        public static void CreateNested(BusinessComponent c, bool references)
        {
            EntityMap m = c.Map;
            foreach (FieldMap f in m.Fields)
            {
                if (f.Kind == FieldKind.Column || !f.Prop.CanRead) continue;
                if (f.Kind == FieldKind.Reference && !references) continue;
                object v = f.Get(c);
                if (v == null && f.Prop.CanWrite)
                {
                    Type t = f.ConcreteType;
                    if (t == null || t.GetConstructor(Type.EmptyTypes) == null) continue;
                    v = Activator.CreateInstance(t);
                    f.Set(c, v);
                }
                if (f.Kind == FieldKind.Children) Attach(c, f, v);
            }
        }

        static IChildCollection Attach(BusinessComponent owner, FieldMap f, object collection)
        {
            IChildCollection cc = collection as IChildCollection;
            if (cc != null) cc.AttachParent(owner, f.Column);
            return cc;
        }

        /// <summary>The child collection of the field (created when null), tied to its owner.</summary>
        static IChildCollection Collection(BusinessComponent owner, FieldMap f)
        {
            object v = f.Get(owner);
            if (v == null && f.Prop.CanWrite)
            {
                Type t = f.ConcreteType;
                if (t != null && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    v = Activator.CreateInstance(t);
                    f.Set(owner, v);
                }
            }
            return Attach(owner, f, v);
        }

        /// <summary>A fresh instance of the class, whose scalar values are the defaults Clear restores.</summary>
        static object Template(Type t)
        {
            lock (templates)
            {
                object o;
                if (templates.TryGetValue(t, out o)) return o;
            }
            if (makingTemplate == null) makingTemplate = new HashSet<Type>();
            if (makingTemplate.Contains(t) || t.GetConstructor(Type.EmptyTypes) == null) return null;
            makingTemplate.Add(t);
            try
            {
                object o = BusinessComponent.CreateAt(t, BusinessComponent.ConstructDepth);
                lock (templates) templates[t] = o;
                return o;
            }
            catch (Exception) { return null; }
            finally { makingTemplate.Remove(t); }
        }

        static object DefaultOf(Type t)
        {
            if (t == typeof(string)) return "";
            if (t == typeof(DateTime)) return DateTime.MinValue;
            return t.IsValueType && Nullable.GetUnderlyingType(t) == null ? Activator.CreateInstance(t) : null;
        }

        public static void Clear(BusinessComponent c, HashSet<object> visited)
        {
            if (!visited.Add(c)) return;
            EntityMap m = c.Map;
            object template = Template(c.GetType());
            foreach (FieldMap f in m.Fields)
            {
                switch (f.Kind)
                {
                    case FieldKind.Column:
                        if (f.Prop.CanWrite)
                        {
                            object v = template != null ? f.Get(template) : null;
                            f.Set(c, v ?? DefaultOf(f.PropType));
                        }
                        break;
                    case FieldKind.Reference:
                        {
                            object target = f.Get(c);
                            BusinessComponent bc = target as BusinessComponent;
                            if (bc != null) Clear(bc, visited);
                            else if (target is IReadOnlyComponent) ((IReadOnlyComponent)target).Clear();
                            break;
                        }
                    case FieldKind.Children:
                        {
                            IChildCollection cc = Collection(c, f);
                            if (cc != null) cc.Clear();
                            break;
                        }
                }
            }
            c.StoredKey = null;
            c.ForeignKeys.Clear();
            c.IsLoaded = false;
        }

        /// <summary>True for null, blank strings, zero numbers and enums, false, DateTime.MinValue,
        /// or the value of a fresh instance.</summary>
        public static bool IsDefault(object v, object templateValue)
        {
            if (v == null || v is DBNull) return true;
            string s = v as string;
            if (s != null) return s.Trim().Length == 0 || s == templateValue as string;
            if (v is bool) return !(bool)v || v.Equals(templateValue);
            if (v is DateTime) return (DateTime)v == DateTime.MinValue || v.Equals(templateValue);
            if (v is Enum || v is int || v is long || v is short || v is decimal || v is double || v is float)
                return Convert.ToDecimal(v, CultureInfo.InvariantCulture) == 0 || v.Equals(templateValue);
            return v.Equals(templateValue);
        }

        // ------------------------------------------------------------------ loading

        public static Result LoadByKey(BusinessComponent c)
        {
            EntityMap m = c.Map;
            if (!m.IsMapped) return Result.Fail(c.GetType().Name + " has no [Table] mapping.");
            object key = c.PrimaryKey;
            if (key == null || (key is string && ((string)key).Length == 0) || (IsNumber(key) && Convert.ToDecimal(key, CultureInfo.InvariantCulture) <= 0))
            {
                c.IsLoaded = false;
                return Result.NoDataFound;
            }
            return LoadFirst(c, ByColumns(m, new[] { new KeyValuePair<string, object>(m.KeyColumn, key) }), null);
        }

        public static Result LoadByID(BusinessComponent c)
        {
            EntityMap m = c.Map;
            if (!m.IsMapped) return Result.Fail(c.GetType().Name + " has no [Table] mapping.");
            if (m.Id == null) return Result.Fail(c.GetType().Name + " names no IdColumn mapped by a [Column] property.");
            object id = m.Id.Get(c);
            if (IsDefault(id, null)) { c.IsLoaded = false; return Result.NoDataFound; }
            return LoadFirst(c, ByColumns(m, new[] { new KeyValuePair<string, object>(m.IdColumn, id) }), null);
        }

        public static Result LoadBySetFields(BusinessComponent c)
        {
            EntityMap m = c.Map;
            if (!m.IsMapped) return Result.Fail(c.GetType().Name + " has no [Table] mapping.");
            object template = Template(c.GetType());
            List<KeyValuePair<string, object>> set = new List<KeyValuePair<string, object>>();
            foreach (FieldMap f in m.Fields)
            {
                if (f.Kind == FieldKind.Column)
                {
                    object v = f.Get(c);
                    if (!IsDefault(v, template == null ? null : f.Get(template))) Put(set, f.Column, v);
                }
                else if (f.Kind == FieldKind.Reference)
                {
                    object v = ReferenceValue(c, f, false);
                    if (!IsDefault(v, null)) Put(set, f.Column, v);
                }
            }
            if (set.Count == 0) { c.IsLoaded = false; return Result.NoDataFound; }
            return LoadFirst(c, ByColumns(m, set), null);
        }

        static void Put(List<KeyValuePair<string, object>> list, string column, object value)
        {
            if (!list.Any(p => EntityMap.Same(p.Key, column))) list.Add(new KeyValuePair<string, object>(column, value));
        }

        public static Result LoadWhere(BusinessComponent c, DBOperativeCollection where)
        {
            EntityMap m = c.Map;
            if (!m.IsMapped) return Result.Fail(c.GetType().Name + " has no [Table] mapping.");
            return LoadFirst(c, where, null);
        }

        /// <summary>A WHERE list of column = value conditions on the class's own table.</summary>
        static DBOperativeCollection ByColumns(EntityMap m, IEnumerable<KeyValuePair<string, object>> columns)
        {
            DBOperativeCollection where = new DBOperativeCollection();
            foreach (KeyValuePair<string, object> p in columns) where.Add(new ColumnEquals(m, p.Key, p.Value));
            return where;
        }

        /// <summary>column = value on the root table, typed by the mapped property.</summary>
        sealed class ColumnEquals : DBOperative
        {
            readonly EntityMap map;
            readonly string column;
            readonly object value;

            public ColumnEquals(EntityMap map, string column, object value)
            {
                this.map = map;
                this.column = column;
                this.value = value;
            }

            internal override string ToSql(SqlQuery query)
            {
                FieldMap f = map.FindColumn(column);
                Type t = f == null ? null : f.Kind == FieldKind.Column ? f.PropType
                    : f.TargetField == null ? null : f.TargetField.PropType;
                return query.Condition(new ColumnRef(query.RootAlias + "." + column, column, t), ComparisonOperator.Equal, value);
            }
        }

        static Result LoadFirst(BusinessComponent c, DBOperativeCollection where, DBOperativeCollection orderBy)
        {
            string sql = null;
            try
            {
                using (DbScope scope = Db.Open())
                {
                    SqlQuery q;
                    sql = SelectSql(c.Map, where, orderBy, out q);
                    List<Dictionary<string, object>> rows = scope.ReadRows(sql + " LIMIT 1", q.Parameters);
                    if (rows.Count == 0)
                    {
                        c.IsLoaded = false;
                        return Result.NoDataFound;
                    }
                    Fill(c, rows[0], 0, true);
                    return Result.Success;
                }
            }
            catch (Exception e)
            {
                return Failure(e, sql);
            }
        }

        static Result Failure(Exception e, string sql)
        {
            return new Result(-1, ResultSeverity.Error, e.Message + (sql == null ? "" : " [" + sql + "]"), e);
        }

        /// <summary>SELECT of the class's columns (read as stored, without type conversion).</summary>
        static string SelectSql(EntityMap m, DBOperativeCollection where, DBOperativeCollection orderBy, out SqlQuery q)
        {
            q = new SqlQuery(m);
            string whereSql = q.Where(where);
            string orderSql = q.OrderBy(orderBy);
            if (orderSql.Length == 0 && m.KeyColumn != null) orderSql = " ORDER BY " + m.Table + "." + m.KeyColumn;
            StringBuilder sb = new StringBuilder("SELECT ");
            if (q.HasChildrenJoin) sb.Append("DISTINCT ");
            bool first = true;
            foreach (string col in m.StoredColumns())
            {
                if (!first) sb.Append(", ");
                first = false;
                sb.Append('+').Append(m.Table).Append('.').Append(col).Append(" AS \"").Append(col).Append('"');
            }
            sb.Append(q.FromClause());
            if (whereSql != null) sb.Append(" WHERE ").Append(whereSql);
            sb.Append(orderSql);
            return sb.ToString();
        }

        /// <summary>Loads the elements of a collection (replacing its list): by a WHERE list, or by
        /// column = value filters on the element table.</summary>
        public static Result LoadCollection(IChildCollection coll, Type elementType, DBOperativeCollection where,
            DBOperativeCollection orderBy, List<KeyValuePair<string, object>> columnFilters, int level)
        {
            EntityMap m = EntityMap.For(elementType);
            if (!m.IsMapped)
            {
                coll.ReplaceItems(new IComponent[0]);
                return Result.Fail(elementType.Name + " has no [Table] mapping.");
            }
            if (columnFilters != null && columnFilters.Count > 0) where = ByColumns(m, columnFilters);
            string sql = null;
            try
            {
                List<IComponent> loaded = new List<IComponent>();
                using (DbScope scope = Db.Open())
                {
                    SqlQuery q;
                    sql = SelectSql(m, where, orderBy, out q);
                    foreach (Dictionary<string, object> row in scope.ReadRows(sql, q.Parameters))
                    {
                        BusinessComponent e = (BusinessComponent)BusinessComponent.CreateAt(elementType, level);
                        Fill(e, row, level, false);
                        loaded.Add(e);
                    }
                }
                coll.ReplaceItems(loaded);
                return loaded.Count == 0 ? Result.NoDataFound : Result.Success;
            }
            catch (Exception e)
            {
                coll.ReplaceItems(new IComponent[0]);
                return Failure(e, sql);
            }
        }

        /// <summary>Sets the component from a row, fills its references down to LoadDepth, and loads
        /// its child collections when top (else they load on first use).</summary>
        static void Fill(BusinessComponent c, Dictionary<string, object> row, int level, bool top)
        {
            EntityMap m = c.Map;
            object v;
            foreach (FieldMap f in m.Fields)
            {
                if (f.Kind == FieldKind.Column)
                {
                    if (f.Prop.CanWrite && row.TryGetValue(f.Column, out v)) f.Set(c, DbValue.FromDb(v, f.PropType));
                }
            }
            if (m.Key == null && m.KeyColumn != null && row.TryGetValue(m.KeyColumn, out v)) c.StoredKey = Narrow(v);
            c.IsLoaded = true;
            foreach (FieldMap f in m.Fields)
            {
                if (f.Kind == FieldKind.Reference)
                {
                    if (!row.TryGetValue(f.Column, out v)) continue;
                    c.ForeignKeys[f.Column] = v;
                    FillReference(c, f, v, level + 1);
                }
            }
            foreach (FieldMap f in m.Fields)
            {
                if (f.Kind != FieldKind.Children) continue;
                IChildCollection cc = Collection(c, f);
                if (cc == null) continue;
                if (top) cc.LoadForParent(level + 1);
                else cc.MarkPending(level + 1);
            }
        }

        static object Narrow(object v)
        {
            if (v is long && (long)v >= int.MinValue && (long)v <= int.MaxValue) return (int)(long)v;
            return v is DBNull ? null : v;
        }

        /// <summary>Puts the FK into the target (its key, or its TargetColumn property) and loads the
        /// target's row when the FK names one and the level allows.</summary>
        static void FillReference(BusinessComponent owner, FieldMap f, object fk, int level)
        {
            object target = f.Get(owner);
            if (target == null)
            {
                Type t = f.ConcreteType;
                if (t == null || t.GetConstructor(Type.EmptyTypes) == null || !f.Prop.CanWrite) return;
                target = BusinessComponent.CreateAt(t, level);
                f.Set(owner, target);
            }
            BusinessComponent bc = target as BusinessComponent;
            if (bc == null)
            {
                IComponent ic = target as IComponent;
                if (ic == null) return;
                if (ic is IReadOnlyComponent) ((IReadOnlyComponent)ic).Clear();
                ic.PrimaryKey = Narrow(fk);
                if (!DbValue.IsNoRowKey(fk) && level <= BusinessComponent.LoadDepth) ic.LoadByKey();
                return;
            }
            EntityMap tm = bc.Map;
            Clear(bc, new HashSet<object>());
            FieldMap tf = f.TargetColumn == null ? tm.Key : tm.FindColumn(f.TargetColumn);
            string column = f.TargetColumn ?? tm.KeyColumn;
            if (tf != null) { if (tf.Prop.CanWrite) tf.Set(bc, DbValue.FromDb(fk, tf.PropType)); }
            else if (f.TargetColumn == null) bc.StoredKey = Narrow(fk);
            if (DbValue.IsNoRowKey(fk) || level > BusinessComponent.LoadDepth || !tm.IsMapped || column == null) return;

            SqlQuery q;
            string sql = SelectSql(tm, ByColumns(tm, new[] { new KeyValuePair<string, object>(column, fk) }), null, out q);
            using (DbScope scope = Db.Open())
            {
                List<Dictionary<string, object>> rows = scope.ReadRows(sql + " LIMIT 1", q.Parameters);
                if (rows.Count > 0) Fill(bc, rows[0], level, false);
            }
        }

        // ------------------------------------------------------------------ saving

        /// <summary>The value the FK column of a reference gets: the target's key (or TargetColumn
        /// property); a blank string FK is stored as " " when forSave.</summary>
        static object ReferenceValue(BusinessComponent c, FieldMap f, bool forSave)
        {
            object target = f.Get(c);
            object v = null;
            bool known = false;
            BusinessComponent bc = target as BusinessComponent;
            if (bc != null)
            {
                EntityMap tm = bc.Map;
                FieldMap tf = f.TargetColumn == null ? tm.Key : tm.FindColumn(f.TargetColumn);
                if (tf != null) { v = tf.Get(bc); known = true; }
                else if (f.TargetColumn == null) { v = bc.PrimaryKey; known = true; }
            }
            else if (target is IComponent)
            {
                v = ((IComponent)target).PrimaryKey;
                known = true;
            }
            if (!known) c.ForeignKeys.TryGetValue(f.Column, out v);
            if (forSave)
            {
                FieldMap tf = f.TargetField;
                Type t = tf == null ? null : Nullable.GetUnderlyingType(tf.PropType) ?? tf.PropType;
                if ((v == null || v is DBNull || (v is string && ((string)v).Length == 0)) && (t == null || t == typeof(string)))
                    v = " ";
            }
            return v;
        }

        /// <summary>The column values of the row, in mapping order; where a [Column] and a [Reference]
        /// share a column, the one holding a non-default value wins.</summary>
        static List<KeyValuePair<string, object>> RowValues(BusinessComponent c)
        {
            List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
            foreach (FieldMap f in c.Map.Fields)
            {
                object v;
                if (f.Kind == FieldKind.Column) v = f.Get(c);
                else if (f.Kind == FieldKind.Reference) v = ReferenceValue(c, f, true);
                else continue;
                int i = values.FindIndex(p => EntityMap.Same(p.Key, f.Column));
                if (i < 0) values.Add(new KeyValuePair<string, object>(f.Column, v));
                else if (IsDefault(values[i].Value, null) && !IsDefault(v, null)) values[i] = new KeyValuePair<string, object>(f.Column, v);
            }
            return values;
        }

        static bool IsNumber(object v)
        {
            return v is int || v is long || v is short || v is decimal || v is double;
        }

        static bool NeedsNewKey(EntityMap m, object key)
        {
            return m.AutoKey && (key == null || Convert.ToInt64(key, CultureInfo.InvariantCulture) <= 0);
        }

        public static Result Insert(BusinessComponent c)
        {
            return Save(c, true, null);
        }

        public static Result Update(BusinessComponent c)
        {
            return Save(c, false, null);
        }

        /// <summary>Inserts or updates the row; extra sets columns first (the parent FK of a child).</summary>
        static Result Save(BusinessComponent c, bool insert, KeyValuePair<string, object>? extra)
        {
            EntityMap m = c.Map;
            if (!m.IsMapped) return Result.Fail(c.GetType().Name + " has no [Table] mapping.");
            if (m.KeyColumn == null) return Result.Fail(c.GetType().Name + " has no key column.");
            if (extra.HasValue) SetColumn(c, extra.Value.Key, extra.Value.Value);
            bool cascade = c.ProcessCollectionsRecursively;
            bool ownTransaction = cascade && !Db.InTransaction;
            string sql = null;
            try
            {
                if (ownTransaction)
                {
                    Result b = Db.BeginTransaction("cascade");
                    if (b.HasFailed) return b;
                }
                Result result;
                using (DbScope scope = Db.Open())
                {
                    List<KeyValuePair<string, object>> values = RowValues(c);
                    if (extra.HasValue)
                    {
                        // The parent FK of a child is written even when no property maps it.
                        values.RemoveAll(p => EntityMap.Same(p.Key, extra.Value.Key));
                        values.Add(extra.Value);
                    }
                    object key = c.PrimaryKey;
                    List<KeyValuePair<string, object>> ps = new List<KeyValuePair<string, object>>();
                    if (insert)
                    {
                        bool newKey = NeedsNewKey(m, key);
                        List<string> cols = new List<string>();
                        List<string> names = new List<string>();
                        if (!newKey && !values.Any(p => EntityMap.Same(p.Key, m.KeyColumn)))
                            values.Insert(0, new KeyValuePair<string, object>(m.KeyColumn, key));
                        foreach (KeyValuePair<string, object> p in values)
                        {
                            if (newKey && EntityMap.Same(p.Key, m.KeyColumn)) continue;
                            string name = "@p" + ps.Count.ToString(CultureInfo.InvariantCulture);
                            cols.Add(p.Key);
                            names.Add(name);
                            ps.Add(new KeyValuePair<string, object>(name, p.Value));
                        }
                        sql = cols.Count == 0 ? "INSERT INTO " + m.Table + " DEFAULT VALUES"
                            : "INSERT INTO " + m.Table + " (" + string.Join(", ", cols) + ") VALUES (" + string.Join(", ", names) + ")";
                        scope.Execute(sql, ps);
                        if (newKey) c.PrimaryKey = Narrow(scope.Scalar("SELECT last_insert_rowid()"));
                        c.IsLoaded = true;
                        result = Result.Success;
                    }
                    else
                    {
                        List<string> sets = new List<string>();
                        foreach (KeyValuePair<string, object> p in values)
                        {
                            if (EntityMap.Same(p.Key, m.KeyColumn)) continue;
                            string name = "@p" + ps.Count.ToString(CultureInfo.InvariantCulture);
                            sets.Add(p.Key + " = " + name);
                            ps.Add(new KeyValuePair<string, object>(name, p.Value));
                        }
                        ps.Add(new KeyValuePair<string, object>("@key", key));
                        if (sets.Count == 0) sets.Add(m.KeyColumn + " = @key");
                        sql = "UPDATE " + m.Table + " SET " + string.Join(", ", sets) + " WHERE " + m.KeyColumn + " = @key";
                        result = scope.Execute(sql, ps) == 0 ? Result.NoDataFound : Result.Success;
                    }
                    sql = null;
                    if (cascade && result.IsSuccess) result += SaveChildren(c);
                }
                if (ownTransaction) result += Db.EndTransaction("cascade", result.IsSuccess);
                return result;
            }
            catch (Exception e)
            {
                if (ownTransaction) Db.EndTransaction("cascade", false);
                return Failure(e, sql);
            }
        }

        /// <summary>Saves the elements in memory of every child collection, pointing them at c.</summary>
        static Result SaveChildren(BusinessComponent c)
        {
            Result result = Result.Success;
            object key = c.PrimaryKey;
            foreach (FieldMap f in c.Map.Children)
            {
                IChildCollection cc = Collection(c, f);
                if (cc == null) continue;
                foreach (IComponent item in cc.Items.ToArray())
                {
                    BusinessComponent e = item as BusinessComponent;
                    if (e == null || !e.Map.IsMapped) continue;
                    bool insert = IsDefault(e.PrimaryKey, null) || NeedsNewKey(e.Map, e.PrimaryKey);
                    Result r = Save(e, insert, new KeyValuePair<string, object>(f.Column, key));
                    if (r.HasFailed) return r;
                    result += r;
                }
            }
            return result;
        }

        /// <summary>Sets the property stored in the column: a [Column] property, or a reference's key.</summary>
        static void SetColumn(BusinessComponent c, string column, object value)
        {
            foreach (FieldMap f in c.Map.Fields)
            {
                if (!EntityMap.Same(f.Column, column)) continue;
                if (f.Kind == FieldKind.Column && f.Prop.CanWrite) f.Set(c, DbValue.FromDb(value, f.PropType));
                else if (f.Kind == FieldKind.Reference)
                {
                    c.ForeignKeys[f.Column] = value;
                    BusinessComponent bc = f.Get(c) as BusinessComponent;
                    if (bc == null) continue;
                    FieldMap tf = f.TargetColumn == null ? bc.Map.Key : bc.Map.FindColumn(f.TargetColumn);
                    if (tf != null && tf.Prop.CanWrite) tf.Set(bc, DbValue.FromDb(value, tf.PropType));
                    else if (f.TargetColumn == null) bc.PrimaryKey = value;
                }
            }
        }

        public static Result Delete(BusinessComponent c)
        {
            EntityMap m = c.Map;
            if (!m.IsMapped) return Result.Fail(c.GetType().Name + " has no [Table] mapping.");
            string sql = null;
            try
            {
                using (DbScope scope = Db.Open())
                {
                    object key = c.PrimaryKey;
                    List<KeyValuePair<string, object>> ps = new List<KeyValuePair<string, object>>();
                    ps.Add(new KeyValuePair<string, object>("@key", key));
                    if (c.ProcessCollectionsRecursively)
                    {
                        foreach (FieldMap f in m.Children)
                        {
                            EntityMap em = f.Target;
                            if (em == null || !em.IsMapped) continue;
                            sql = "DELETE FROM " + em.Table + " WHERE " + f.Column + " = @key";
                            scope.Execute(sql, ps);
                        }
                    }
                    sql = "DELETE FROM " + m.Table + " WHERE " + m.KeyColumn + " = @key";
                    int n = scope.Execute(sql, ps);
                    c.IsLoaded = false;
                    return n == 0 ? Result.NoDataFound : Result.Success;
                }
            }
            catch (Exception e)
            {
                return Failure(e, sql);
            }
        }
    }
}
