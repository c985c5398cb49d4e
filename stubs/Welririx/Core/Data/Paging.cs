// Stand-in for the Welririx application framework (not part of this module): the table and table set
// that flat selects (DataSource, SqlBuilder) return.
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Welririx.Core.Data.Paging
{
    /// <summary>A result table; its columns are named by physical column name.</summary>
    public class DataTablePager : DataTable
    {
        public DataTablePager() { }
        public DataTablePager(string tableName) : base(tableName) { }
    }

    public class DataSetPager
    {
        readonly DataTablePagerCollection tables = new DataTablePagerCollection();

        public DataTablePagerCollection Tables { get { return tables; } }
    }

    public class DataTablePagerCollection : IEnumerable<DataTablePager>
    {
        readonly List<DataTablePager> list = new List<DataTablePager>();

        public int Count { get { return list.Count; } }
        public DataTablePager this[int index] { get { return list[index]; } }

        public void Add(DataTablePager table) { list.Add(table); }
        public void Clear() { list.Clear(); }

        public IEnumerator<DataTablePager> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
