using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Resources
{
    /// <summary>The employee reference that reviews, problems and logs carry.</summary>
    public interface IEmployeeBase : IComponent
    {
        string EmployeeID { get; set; }
        string EmployeeDisplayName { get; }
        Result Clear();
    }

    /// <summary>An employee of the resources module; blank EmployeeID (" ") means nobody.</summary>
    [Table("EMPLOYEE", "EMPLOYEEID")]
    public class Employee : BusinessComponent, IEmployeeBase
    {
        public Employee() { EmployeeID = " "; }

        [Column("EMPLOYEEID")] public string EmployeeID { get; set; }
        [Column("EMPLOYEEDISPLAYNAME")] public string EmployeeDisplayName { get; set; }
    }

    /// <summary>A department that a review can be assigned to.</summary>
    [Table("DEPARTMENT", "DEPARTMENTKEY", IdColumn = "CODE")]
    public class Department : BusinessComponent
    {
        [Column("DEPARTMENTKEY")] public int DepartmentKey { get; set; }
        [Column("CODE")] public string Code { get; set; }
        [Column("DESCRIPTION")] public string Description { get; set; }
    }

    public class EmployeeCollection : BusinessCollection<Employee> { }
}
