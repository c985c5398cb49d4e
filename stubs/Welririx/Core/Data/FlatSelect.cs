// Stand-in for the Welririx application framework (not part of this module): flat selects over the
// mapped tables (SchemaLoader/CDBSchema/DataSource, SqlBuilder). The result columns are named by the
// physical column name (APBLDGREVIEWKEY, SUSPDT, APNO ...); when a name repeats the first is kept.
// Values come back typed by the mapped property (dates as DateTime, flags as bool, keys as int).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using Welririx.Core.Data.Paging;

namespace Welririx.Core.Data
{
    /// <summary>The tables (common-id paths) a DataSource selects over.</summary>
    public class CDBSchema
    {
        readonly List<string> paths = new List<string>();

        public CDBSchema() { }

        public CDBSchema(string group, string path)
        {
            Group = group;
            AddPath(path);
        }

        public string Group { get; set; }

        public IList<string> Paths { get { return paths.AsReadOnly(); } }

        public void AddPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return;
            foreach (string p in paths) if (EntityMap.Same(p, path)) return;
            paths.Add(path);
        }
    }

    /// <summary>Builds schemas from common-id paths; obtained from ServerApplication.GetSchemaLoader.</summary>
    public class SchemaLoader
    {
        public SchemaLoader() : this(null) { }

        public SchemaLoader(IDBProvider provider) { Provider = provider ?? DBProvider.Default; }

        public IDBProvider Provider { get; private set; }

        /// <summary>Makes a new schema holding the tables along the path.</summary>
        public Result GenerateSchemaByCommonID(string group, string path, ref CDBSchema schema)
        {
            schema = new CDBSchema { Group = group };
            return AddToSchemaByCommonID(group, path, ref schema);
        }

        /// <summary>Adds the tables along the path (the schema is made when null).</summary>
        public Result AddToSchemaByCommonID(string group, string path, ref CDBSchema schema)
        {
            if (schema == null) schema = new CDBSchema { Group = group };
            try
            {
                SqlQuery check = new SqlQuery(null);
                if (schema.Paths.Count > 0) check.AddTable(schema.Paths[0]);
                check.AddTable(path);
            }
            catch (QueryException e)
            {
                return Result.Fail(e.Message);
            }
            schema.AddPath(path);
            return Result.Success;
        }
    }

    /// <summary>Selects columns over a schema as one flat table.</summary>
    public class DataSource
    {
        CDBSchema schema;

        public IDBProvider Provider { get; private set; }

        public Result Init(CDBSchema schema, IDBProvider provider)
        {
            this.schema = schema;
            Provider = provider ?? DBProvider.Default;
            return Result.Success;
        }

        /// <summary>SELECT the columns over the schema's joins, filtered and sorted (orderBy may be null).</summary>
        public Result Select_AsSingleTable(DBOperativeCollection selectColumns, DBOperativeCollection where,
            DBOperativeCollection orderBy, ref DataSetPager result)
        {
            DataTablePager table;
            Result r = FlatSelect.Run(schema == null ? null : schema.Paths, selectColumns, where, orderBy, false, out table);
            result = new DataSetPager();
            if (table != null) result.Tables.Add(table);
            return r;
        }
    }

    /// <summary>Builds a flat select step by step: tables, columns, filters, order.</summary>
    public class SqlBuilder
    {
        readonly List<string> tables = new List<string>();
        readonly DBOperativeCollection columns = new DBOperativeCollection();
        readonly DBOperativeCollection order = new DBOperativeCollection();
        DBOperativeCollection where;

        public SqlBuilder(IDBProvider provider) { Provider = provider ?? DBProvider.Default; }

        public IDBProvider Provider { get; private set; }

        public void InitializeQuery()
        {
            tables.Clear();
            columns.Clear();
            order.Clear();
            where = null;
        }

        /// <summary>Replaces the whole WHERE list.</summary>
        public void SetAllWhereOperatives(DBOperativeCollection where) { this.where = where; }

        public void AddTableToQuery(string group, string path) { tables.Add(path); }

        public void AddSelectColumn(string group, string path) { columns.Add(new IDOperativeByCommonID(group, path)); }

        public void AddOrderBy(string group, string path) { order.Add(new IDOperativeByCommonID(group, path)); }

        public void AddOrderBy(string group, string path, bool descending)
        {
            order.Add(new IDOperativeByCommonID(group, path) { Descending = descending });
        }

        public Result ExecuteSql(out DataSetPager result)
        {
            DataTablePager table;
            Result r = FlatSelect.Run(tables, columns, where, order, false, out table);
            result = new DataSetPager();
            if (table != null) result.Tables.Add(table);
            return r;
        }
    }

    /// <summary>Flat selects by common id, for other stand-in code (search lists, grids).</summary>
    public static class CommonIdQuery
    {
        /// <summary>Selects the paths; result columns are named by the path itself when nameByPath,
        /// else by the physical column name.</summary>
        public static Result Select(IEnumerable<string> paths, DBOperativeCollection where, DBOperativeCollection orderBy,
            bool nameByPath, out DataTablePager table)
        {
            DBOperativeCollection cols = new DBOperativeCollection();
            foreach (string p in paths) cols.Add(new IDOperativeByCommonID("CDR.Building", p));
            return FlatSelect.Run(null, cols, where, orderBy, nameByPath, out table);
        }
    }

    internal static class FlatSelect
    {
        public static Result Run(IEnumerable<string> tablePaths, DBOperativeCollection selectColumns, DBOperativeCollection where,
            DBOperativeCollection orderBy, bool nameByPath, out DataTablePager table)
        {
            table = null;
            SqlQuery q = new SqlQuery(null);
            List<ColumnRef> cols = new List<ColumnRef>();
            List<string> names = new List<string>();
            string sql = null;
            try
            {
                if (tablePaths != null) foreach (string p in tablePaths) q.AddTable(p);
                if (selectColumns != null)
                {
                    foreach (DBOperative op in selectColumns)
                    {
                        IDOperativeByCommonID c = op as IDOperativeByCommonID;
                        if (c == null) continue;
                        ColumnRef col = q.Resolve(c, false);
                        string name = nameByPath ? c.Path : col.Name;
                        if (names.Exists(n => EntityMap.Same(n, name))) continue;
                        names.Add(name);
                        cols.Add(col);
                    }
                }
                if (cols.Count == 0) return Result.Fail("The select names no column.");
                string whereSql = q.Where(where);
                string orderSql = q.OrderBy(orderBy);
                StringBuilder sb = new StringBuilder("SELECT ");
                for (int i = 0; i < cols.Count; i++)
                {
                    if (i > 0) sb.Append(", ");
                    sb.Append('+').Append(cols[i].Sql).Append(" AS \"c").Append(i.ToString(CultureInfo.InvariantCulture)).Append('"');
                }
                sb.Append(q.FromClause());
                if (whereSql != null) sb.Append(" WHERE ").Append(whereSql);
                sb.Append(orderSql);
                sql = sb.ToString();

                DataTablePager t = new DataTablePager();
                for (int i = 0; i < cols.Count; i++) t.Columns.Add(names[i], ColumnType(cols[i].ValueType));
                using (DbScope scope = Db.Open())
                {
                    foreach (Dictionary<string, object> row in scope.ReadRows(sql, q.Parameters))
                    {
                        DataRow dr = t.NewRow();
                        for (int i = 0; i < cols.Count; i++)
                        {
                            object v = row["c" + i.ToString(CultureInfo.InvariantCulture)];
                            dr[i] = Typed(v, cols[i].ValueType, t.Columns[i].DataType);
                        }
                        t.Rows.Add(dr);
                    }
                }
                table = t;
                return t.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
            }
            catch (Exception e)
            {
                return new Result(-1, ResultSeverity.Error, e.Message + (sql == null ? "" : " [" + sql + "]"), e);
            }
        }

        static Type ColumnType(Type propType)
        {
            if (propType == null) return typeof(object);
            Type t = Nullable.GetUnderlyingType(propType) ?? propType;
            if (t.IsEnum) return typeof(int);
            if (t == typeof(string) || t == typeof(int) || t == typeof(long) || t == typeof(decimal) || t == typeof(double)
                || t == typeof(bool) || t == typeof(DateTime) || t == typeof(short) || t == typeof(float))
                return t;
            return typeof(object);
        }

        static object Typed(object v, Type propType, Type columnType)
        {
            if (v == null || v is DBNull) return DBNull.Value;
            if (columnType == typeof(object)) return v;
            Type prop = Nullable.GetUnderlyingType(propType) ?? propType;
            object o = DbValue.FromDb(v, prop.IsEnum ? typeof(int?) : NullableOf(columnType));
            if (o == null) return DBNull.Value;
            if (o is DateTime && (DateTime)o == DateTime.MinValue) return DBNull.Value;
            return o;
        }

        static Type NullableOf(Type t)
        {
            return t.IsValueType ? typeof(Nullable<>).MakeGenericType(t) : t;
        }
    }
}
