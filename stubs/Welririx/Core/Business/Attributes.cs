// Stand-in for the Welririx application framework (not part of this module): the attributes that map
// a business component to its table. The mapping is declared once, on the component classes, and
// serves every query style (component loads and saves, common-id filters, flat selects).
using System;

namespace Welririx.Core.Business
{
    /// <summary>The table of a component class and its key column. The key is an integer
    /// (INTEGER PRIMARY KEY, given out on Add when it is 0 or less) or a string (e.g. a code).</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class TableAttribute : Attribute
    {
        public TableAttribute(string table, string keyColumn)
        {
            Table = table;
            KeyColumn = keyColumn;
        }

        public string Table { get; private set; }
        public string KeyColumn { get; private set; }

        /// <summary>The natural id column that LoadByID reads (e.g. the application number).</summary>
        public string IdColumn { get; set; }
    }

    /// <summary>A scalar property stored in a column of the component's table. On a collection
    /// class it is a parent-key filter: Load() filters the elements on that column when the
    /// property holds a non-default value.</summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class ColumnAttribute : Attribute
    {
        public ColumnAttribute(string column) { Column = column; }
        public string Column { get; private set; }
    }

    /// <summary>A property whose type is another component: the FK column of this table holds
    /// the target's key, or the target's TargetColumn when that is given.</summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class ReferenceAttribute : Attribute
    {
        public ReferenceAttribute(string fkColumn) { Column = fkColumn; }
        public string Column { get; private set; }

        /// <summary>The target's column that the FK holds when it is not the target's key.</summary>
        public string TargetColumn { get; set; }
    }

    /// <summary>A property whose type is a collection of components whose table has
    /// childFkColumn pointing at this component's key.</summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public sealed class ChildrenAttribute : Attribute
    {
        public ChildrenAttribute(string childFkColumn) { Column = childFkColumn; }
        public string Column { get; private set; }
    }
}
