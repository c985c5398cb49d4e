// Stand-in for the Welririx application framework (not part of this module): the SQLite connection.
// The connection string is the appSetting "ConnectionString" (|DataDirectory| is the web app's
// App_Data folder); a missing database file is made from App_Data/schema.sql and App_Data/seed.sql.
// Every data call on a thread shares one connection while a component transaction is open.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using Mono.Data.Sqlite;

namespace Welririx.Core.Data
{
    public static class Db
    {
        const string DefaultConnectionString = "Data Source=|DataDirectory|/building.db";

        static readonly object createLock = new object();
        static string connectionString;
        static string dataDirectory;

        [ThreadStatic] static DbSession current;

        /// <summary>Overrides the appSetting "ConnectionString" (null goes back to it).</summary>
        public static string ConnectionString
        {
            get
            {
                if (connectionString != null) return connectionString;
                string cs = null;
                try { cs = ConfigurationManager.AppSettings["ConnectionString"]; } catch (Exception) { }
                return string.IsNullOrEmpty(cs) ? DefaultConnectionString : cs;
            }
            set { connectionString = value; }
        }

        /// <summary>The folder of |DataDirectory|, schema.sql and seed.sql: the web app's App_Data,
        /// else the AppDomain's "DataDirectory", else App_Data under the current directory.</summary>
        public static string DataDirectory
        {
            get
            {
                if (dataDirectory != null) return dataDirectory;
                string app = null;
                try { app = System.Web.HttpRuntime.AppDomainAppPath; } catch (Exception) { }
                if (!string.IsNullOrEmpty(app)) return Path.Combine(app, "App_Data");
                string d = AppDomain.CurrentDomain.GetData("DataDirectory") as string;
                if (!string.IsNullOrEmpty(d)) return d;
                return Path.Combine(Environment.CurrentDirectory, "App_Data");
            }
            set { dataDirectory = value; }
        }

        /// <summary>The connection string with |DataDirectory| replaced.</summary>
        public static string ResolvedConnectionString
        {
            get { return ConnectionString.Replace("|DataDirectory|", DataDirectory.TrimEnd('/', '\\')); }
        }

        /// <summary>The database file the connection string names (null for an in-memory one).</summary>
        public static string DatabaseFile
        {
            get
            {
                foreach (string part in ResolvedConnectionString.Split(';'))
                {
                    int eq = part.IndexOf('=');
                    if (eq < 0) continue;
                    string key = part.Substring(0, eq).Trim().Replace(" ", "");
                    string value = part.Substring(eq + 1).Trim();
                    if (key.Equals("DataSource", StringComparison.OrdinalIgnoreCase)
                        || key.Equals("uri", StringComparison.OrdinalIgnoreCase))
                    {
                        if (value.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) value = value.Substring(5);
                        return value.Length == 0 || value == ":memory:" ? null : value;
                    }
                }
                return null;
            }
        }

        /// <summary>Makes the database file from schema.sql and seed.sql when it does not exist.</summary>
        public static void EnsureDatabase()
        {
            string file = DatabaseFile;
            if (file == null || File.Exists(file)) return;
            lock (createLock)
            {
                if (File.Exists(file)) return;
                string dir = Path.GetDirectoryName(Path.GetFullPath(file));
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                string schema = Path.Combine(DataDirectory, "schema.sql");
                string seed = Path.Combine(DataDirectory, "seed.sql");
                try
                {
                    using (SqliteConnection c = new SqliteConnection(ResolvedConnectionString))
                    {
                        c.Open();
                        using (SqliteTransaction tx = c.BeginTransaction())
                        {
                            foreach (string script in new[] { schema, seed })
                            {
                                if (!File.Exists(script)) continue;
                                using (SqliteCommand cmd = c.CreateCommand())
                                {
                                    cmd.Transaction = tx;
                                    cmd.CommandText = File.ReadAllText(script);
                                    cmd.ExecuteNonQuery();
                                }
                            }
                            tx.Commit();
                        }
                    }
                }
                catch (Exception)
                {
                    // A half-made database would never be made again; remove it.
                    SqliteConnection.ClearAllPools();
                    try { File.Delete(file); } catch (Exception) { }
                    throw;
                }
            }
        }

        /// <summary>Opens a new connection of its own (the caller disposes it); it does not take part
        /// in the thread's transaction.</summary>
        public static SqliteConnection OpenConnection()
        {
            EnsureDatabase();
            SqliteConnection c = new SqliteConnection(ResolvedConnectionString);
            c.Open();
            using (SqliteCommand cmd = c.CreateCommand())
            {
                cmd.CommandText = "PRAGMA busy_timeout = 10000";
                cmd.ExecuteNonQuery();
            }
            return c;
        }

        /// <summary>A parameter for Query/Execute: Db.P("@id", 5).</summary>
        public static KeyValuePair<string, object> P(string name, object value)
        {
            return new KeyValuePair<string, object>(name, value);
        }

        /// <summary>Runs a query; the table's columns carry the values as stored.</summary>
        public static DataTable Query(string sql, params KeyValuePair<string, object>[] parameters)
        {
            using (DbScope scope = Open())
            using (SqliteCommand cmd = scope.Command(sql, parameters))
            using (SqliteDataReader r = cmd.ExecuteReader())
                return ReadTable(r, new DataTable());
        }

        public static DataTable Query(string sql, IDictionary<string, object> parameters)
        {
            return Query(sql, ToArray(parameters));
        }

        /// <summary>Runs a statement; returns the number of rows changed.</summary>
        public static int Execute(string sql, params KeyValuePair<string, object>[] parameters)
        {
            using (DbScope scope = Open())
            using (SqliteCommand cmd = scope.Command(sql, parameters))
                return cmd.ExecuteNonQuery();
        }

        public static int Execute(string sql, IDictionary<string, object> parameters)
        {
            return Execute(sql, ToArray(parameters));
        }

        /// <summary>The first column of the first row, or null.</summary>
        public static object Scalar(string sql, params KeyValuePair<string, object>[] parameters)
        {
            using (DbScope scope = Open())
            using (SqliteCommand cmd = scope.Command(sql, parameters))
            {
                object o = cmd.ExecuteScalar();
                return o is DBNull ? null : o;
            }
        }

        static KeyValuePair<string, object>[] ToArray(IDictionary<string, object> parameters)
        {
            List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>();
            if (parameters != null) list.AddRange(parameters);
            return list.ToArray();
        }

        /// <summary>True while a component transaction is open on this thread.</summary>
        public static bool InTransaction
        {
            get { DbSession s = Current(); return s != null && s.Transaction != null; }
        }

        /// <summary>Shares the thread's connection (opening one when there is none) until disposed.</summary>
        internal static DbScope Open()
        {
            DbSession s = Current();
            if (s == null)
            {
                s = new DbSession(OpenConnection());
                current = s;
            }
            s.Depth++;
            return new DbScope(s);
        }

        static DbSession Current()
        {
            DbSession s = current;
            // A session left open by an earlier web request on this pooled thread is dropped.
            if (s != null && s.HttpContext != null && !ReferenceEquals(s.HttpContext, System.Web.HttpContext.Current))
            {
                s.Abandon();
                current = null;
                return null;
            }
            return s;
        }

        internal static void Release(DbSession s)
        {
            s.Depth--;
            if (s.Depth <= 0 && s.Transaction == null)
            {
                s.Connection.Dispose();
                if (ReferenceEquals(current, s)) current = null;
            }
        }

        internal static Result BeginTransaction(string name)
        {
            DbScope scope = null;
            try
            {
                scope = Open();
                DbSession s = scope.Session;
                if (s.Transaction == null)
                {
                    s.Transaction = s.Connection.BeginTransaction();
                }
                else
                {
                    string sp = "sp" + s.Savepoints.Count.ToString(CultureInfo.InvariantCulture);
                    using (SqliteCommand cmd = scope.Command("SAVEPOINT " + sp)) cmd.ExecuteNonQuery();
                }
                s.Savepoints.Add(name ?? "");
                return Result.Success;
            }
            catch (Exception e)
            {
                if (scope != null) scope.Dispose();
                return new Result(-1, ResultSeverity.Error, "Could not begin the transaction: " + e.Message, e);
            }
        }

        internal static Result EndTransaction(string name, bool commit)
        {
            DbSession s = Current();
            if (s == null || s.Transaction == null || s.Savepoints.Count == 0) return Result.Success;
            try
            {
                int level = s.Savepoints.Count - 1;
                s.Savepoints.RemoveAt(level);
                if (level > 0)
                {
                    string sp = "sp" + level.ToString(CultureInfo.InvariantCulture);
                    using (SqliteCommand cmd = new DbScope(s, false).Command(commit ? "RELEASE " + sp : "ROLLBACK TO " + sp + "; RELEASE " + sp))
                        cmd.ExecuteNonQuery();
                }
                else
                {
                    SqliteTransaction tx = s.Transaction;
                    s.Transaction = null;
                    if (commit) tx.Commit(); else tx.Rollback();
                    tx.Dispose();
                }
                return Result.Success;
            }
            catch (Exception e)
            {
                return new Result(-1, ResultSeverity.Error, (commit ? "Could not commit: " : "Could not roll back: ") + e.Message, e);
            }
            finally
            {
                Release(s);
            }
        }

        /// <summary>Reads every row into the table, typing each column by the values it holds.</summary>
        internal static DataTable ReadTable(SqliteDataReader r, DataTable table)
        {
            int n = r.FieldCount;
            List<object[]> rows = new List<object[]>();
            while (r.Read())
            {
                object[] row = new object[n];
                for (int i = 0; i < n; i++) row[i] = ReadValue(r, i);
                rows.Add(row);
            }
            int[] index = new int[n];
            for (int i = 0; i < n; i++)
            {
                string name = r.GetName(i);
                if (table.Columns.Contains(name)) { index[i] = -1; continue; }
                Type t = null;
                foreach (object[] row in rows)
                {
                    object v = row[i];
                    if (v is DBNull) continue;
                    if (t == null) t = v.GetType();
                    else if (t != v.GetType()) { t = typeof(object); break; }
                }
                table.Columns.Add(name, t ?? typeof(string));
                index[i] = table.Columns.Count - 1;
            }
            table.BeginLoadData();
            foreach (object[] row in rows)
            {
                DataRow dr = table.NewRow();
                for (int i = 0; i < n; i++) if (index[i] >= 0) dr[index[i]] = row[i];
                table.Rows.Add(dr);
            }
            table.EndLoadData();
            return table;
        }

        /// <summary>The value of a column; a value the declared column type cannot hold is read as text.</summary>
        internal static object ReadValue(SqliteDataReader r, int i)
        {
            try { return r.GetValue(i) ?? DBNull.Value; }
            catch (Exception)
            {
                try { return r.GetString(i); } catch (Exception) { return DBNull.Value; }
            }
        }
    }

    /// <summary>The connection (and transaction) shared by the data calls of one thread.</summary>
    internal sealed class DbSession
    {
        public DbSession(SqliteConnection connection)
        {
            Connection = connection;
            HttpContext = System.Web.HttpContext.Current;
        }

        public readonly SqliteConnection Connection;
        public SqliteTransaction Transaction;
        public readonly List<string> Savepoints = new List<string>();
        public readonly object HttpContext;
        public int Depth;

        public void Abandon()
        {
            try { if (Transaction != null) Transaction.Rollback(); } catch (Exception) { }
            try { Connection.Dispose(); } catch (Exception) { }
        }
    }

    internal sealed class DbScope : IDisposable
    {
        readonly bool owns;
        bool disposed;

        public DbScope(DbSession session) : this(session, true) { }

        public DbScope(DbSession session, bool owns)
        {
            Session = session;
            this.owns = owns;
        }

        public DbSession Session { get; private set; }

        public SqliteCommand Command(string sql, IEnumerable<KeyValuePair<string, object>> parameters = null)
        {
            SqliteCommand cmd = Session.Connection.CreateCommand();
            cmd.CommandText = sql;
            if (Session.Transaction != null) cmd.Transaction = Session.Transaction;
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> p in parameters)
                {
                    string name = p.Key.StartsWith("@") || p.Key.StartsWith(":") || p.Key.StartsWith("$") ? p.Key : "@" + p.Key;
                    cmd.Parameters.Add(new SqliteParameter(name, DbValue.ToDb(p.Value)));
                }
            }
            return cmd;
        }

        /// <summary>Reads rows as column-name → stored value maps.</summary>
        public List<Dictionary<string, object>> ReadRows(string sql, List<KeyValuePair<string, object>> parameters)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            using (SqliteCommand cmd = Command(sql, parameters))
            using (SqliteDataReader r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < r.FieldCount; i++)
                    {
                        string name = r.GetName(i);
                        if (!row.ContainsKey(name)) row[name] = Db.ReadValue(r, i);
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }

        public int Execute(string sql, List<KeyValuePair<string, object>> parameters)
        {
            using (SqliteCommand cmd = Command(sql, parameters)) return cmd.ExecuteNonQuery();
        }

        public object Scalar(string sql)
        {
            using (SqliteCommand cmd = Command(sql)) return cmd.ExecuteScalar();
        }

        public void Dispose()
        {
            if (disposed || !owns) return;
            disposed = true;
            Db.Release(Session);
        }
    }
}
