// Stand-in for the Welririx application framework and the product's sign-in service (neither is
// part of this module): the signed-in user is the employee named by the "CurrentEmployee" setting,
// and the access rights are the paths granted to that employee in the ACCESSRIGHT table. A path
// grants itself and everything below it. No server licence is bought.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Core.AccessControl
{
    public class AccessEmployee
    {
        public string EmployeeID { get; set; }
        public string EmployeeDisplayName { get; set; }
    }

    public interface IAccessUser
    {
        AccessEmployee Employee { get; }
        bool HasAccess(params string[] nodes);
        bool HasAccess(IList<string> nodes);
        bool HaveAccRight(params string[] paths);
        Result GetAccPath(int accessId, ref string path);
        Result GetAccessPath(int accessId, out IList<string> nodes);
        int GetAccessId(string[] nodes, out Result result);
        IDBProvider GetProvider();
        bool HasPurchasedServerLicense(string name);
    }

    public class AccessUser : BusinessComponent, IAccessUser
    {
        List<string> granted;

        /// <summary>The signed-in user of this request.</summary>
        public static AccessUser Current
        {
            get
            {
                HttpContext ctx = HttpContext.Current;
                AccessUser user = ctx == null ? null : ctx.Items["Welririx.CurrentUser"] as AccessUser;
                if (user == null)
                {
                    user = new AccessUser(ConfigurationManager.AppSettings["CurrentEmployee"] ?? " ");
                    if (ctx != null) ctx.Items["Welririx.CurrentUser"] = user;
                }
                return user;
            }
        }

        public AccessUser(string employeeId)
        {
            UserInfo = new UserInfo(this);
            DataTable t = Db.Query("SELECT EMPLOYEEID, EMPLOYEEDISPLAYNAME FROM EMPLOYEE WHERE EMPLOYEEID = @id", Db.P("@id", employeeId));
            Employee = t.Rows.Count == 0
                ? new AccessEmployee { EmployeeID = " ", EmployeeDisplayName = "" }
                : new AccessEmployee { EmployeeID = (string)t.Rows[0][0], EmployeeDisplayName = Convert.ToString(t.Rows[0][1]) };
        }

        public AccessEmployee Employee { get; private set; }

        List<string> Granted
        {
            get
            {
                if (granted == null)
                    granted = Db.Query("SELECT PATH FROM ACCESSRIGHT WHERE EMPLOYEEID = @id", Db.P("@id", Employee.EmployeeID))
                        .Rows.Cast<DataRow>().Select(r => (string)r[0]).ToList();
                return granted;
            }
        }

        static bool Covers(string grant, string path)
        {
            return string.Equals(grant, path, StringComparison.OrdinalIgnoreCase)
                || path.StartsWith(grant + "/", StringComparison.OrdinalIgnoreCase);
        }

        public bool HasAccess(params string[] nodes) { return HasAccess((IList<string>)nodes); }

        public bool HasAccess(IList<string> nodes)
        {
            string path = string.Join("/", nodes);
            return Granted.Any(g => Covers(g, path));
        }

        /// <summary>True when every path is granted.</summary>
        public bool HaveAccRight(params string[] paths)
        {
            return paths.All(p => Granted.Any(g => Covers(g, p)));
        }

        public Result GetAccPath(int accessId, ref string path)
        {
            object p = Db.Scalar("SELECT PATH FROM ACCESSITEM WHERE ACCESSID = @id", Db.P("@id", accessId));
            if (p == null || p is DBNull) return Result.NoDataFound;
            path = (string)p;
            return Result.Success;
        }

        public Result GetAccessPath(int accessId, out IList<string> nodes)
        {
            string path = null;
            Result r = GetAccPath(accessId, ref path);
            nodes = path == null ? new List<string>() : path.Split('/').ToList();
            return r;
        }

        /// <summary>The access item registered for the path, or for the nearest path above it.</summary>
        public int GetAccessId(string[] nodes, out Result result)
        {
            string path = string.Join("/", nodes);
            foreach (DataRow r in Db.Query("SELECT ACCESSID, PATH FROM ACCESSITEM ORDER BY LENGTH(PATH) DESC").Rows)
                if (Covers((string)r[1], path))
                {
                    result = Result.Success;
                    return Convert.ToInt32(r[0]);
                }
            result = new Result(-1, ResultSeverity.Error, "No access item is registered for " + path);
            return 0;
        }

        public IDBProvider GetProvider() { return DBProvider.Default; }

        /// <summary>Licences are sold by the product's maker; this stand-in knows of none bought.</summary>
        public bool HasPurchasedServerLicense(string name) { return false; }
    }
}

namespace Welririx.Core.AccessControl
{
    /// <summary>A registered access path, by its id.</summary>
    [Table("ACCESSITEM", "ACCESSID")]
    public class AccessItem : BusinessComponent
    {
        [Column("ACCESSID")] public int AccessId { get; set; }
        [Column("PATH")] public string Path { get; set; }
    }
}
