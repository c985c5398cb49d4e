// Stand-in for the Welririx application framework (not part of this module): the query "operatives"
// that callers put in a DBOperativeCollection to filter (WHERE), select, sort or name the table of a
// query. Columns are named by common id: a group ("CDR.Building", not used) and a dotted path whose
// first segment is a component class and whose further segments are its mapped properties.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;

namespace Welririx.Core.Data
{
    public enum ComparisonOperator
    {
        Equal,
        Equals = Equal,
        Eq = Equal,
        NotEqual,
        /// <summary>Contains (LIKE '%value%', ignoring case).</summary>
        Co,
        IsNull,
        IsNotNull,
        In,
        NotIn,
        GreaterThan,
        GreaterThanOrEqual,
        LessThan,
        LessThanOrEqual,
        LessThanOrEqualTo = LessThanOrEqual,
        StartsWithIgnoreCase
    }

    public enum Concatinator { And, Or, NoConcatinator }

    /// <summary>The base of every operative.</summary>
    public abstract class DBOperative
    {
        /// <summary>The SQL condition, or null when the operative adds none.</summary>
        internal abstract string ToSql(SqlQuery query);
    }

    /// <summary>An ordered list of operatives: a WHERE list (items ANDed), a select list, an
    /// order-by list or a FROM list.</summary>
    public class DBOperativeCollection : IEnumerable<DBOperative>
    {
        readonly List<DBOperative> items = new List<DBOperative>();

        public int Count { get { return items.Count; } }

        public DBOperative this[int index] { get { return items[index]; } }

        public int Add(DBOperative operative)
        {
            if (operative == null) return -1;
            items.Add(operative);
            return items.Count - 1;
        }

        /// <summary>Adds a predicate over a business interface or class, e.g.
        /// <c>Add&lt;IReview&gt;(x =&gt; x.BuildingApplication.ExpireDateTime == null)</c>; member chains
        /// become common-id paths of the [Table] class that implements T.</summary>
        public int Add<T>(Expression<Func<T, bool>> predicate)
        {
            return Add(ExpressionTranslator.Translate(predicate));
        }

        public void Remove(DBOperative operative) { items.Remove(operative); }

        public void Clear() { items.Clear(); }

        public IEnumerator<DBOperative> GetEnumerator() { return items.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        /// <summary>The items joined by the concatinator (NoConcatinator joins with AND); null when none adds a condition.</summary>
        internal string ToSql(SqlQuery query, Concatinator joiner)
        {
            StringBuilder sb = new StringBuilder();
            int n = 0;
            foreach (DBOperative op in items)
            {
                string s = op.ToSql(query);
                if (string.IsNullOrEmpty(s)) continue;
                if (n++ > 0) sb.Append(joiner == Concatinator.Or ? " OR " : " AND ");
                sb.Append(s);
            }
            return n == 0 ? null : n == 1 ? sb.ToString() : "(" + sb + ")";
        }
    }

    /// <summary>A column named by common id; with an operator it is a condition, without one a
    /// select or order-by column.</summary>
    public class IDOperativeByCommonID : DBOperative
    {
        public IDOperativeByCommonID(string group, string path)
        {
            Group = group;
            Path = path;
        }

        public IDOperativeByCommonID(string group, string path, ComparisonOperator op)
            : this(group, path)
        {
            Operator = op;
            HasCondition = true;
        }

        public IDOperativeByCommonID(string group, string path, ComparisonOperator op, object value)
            : this(group, path, op)
        {
            Value = value;
        }

        public string Group { get; private set; }
        public string Path { get; private set; }
        public ComparisonOperator Operator { get; private set; }
        public object Value { get; private set; }
        public bool HasCondition { get; private set; }

        /// <summary>Sorts descending when used in an order-by list.</summary>
        public bool Descending { get; set; }

        /// <summary>The class the path starts at, when known (set by LINQ translation).</summary>
        internal Type RootType { get; set; }

        internal override string ToSql(SqlQuery query)
        {
            if (!HasCondition) return null;
            ColumnRef col = query.Resolve(this, false);
            return query.Condition(col, Operator, Value);
        }

        public override string ToString()
        {
            return Path + (HasCondition ? " " + Operator + " " + Convert.ToString(Value) : "");
        }
    }

    /// <summary>Names a physical table (the FROM list of a collection's Load(from, where)).</summary>
    public class IDOperative : DBOperative
    {
        public IDOperative(string group, string tableName)
        {
            Group = group;
            TableName = tableName;
        }

        public string Group { get; private set; }
        public string TableName { get; private set; }

        internal override string ToSql(SqlQuery query) { return null; }
    }

    /// <summary>A raw SQL condition (the caller escapes its values); tables are named physically.</summary>
    public class IDOpFreeForm : DBOperative
    {
        public IDOpFreeForm(string sql) { Sql = sql; }

        public string Sql { get; private set; }

        internal override string ToSql(SqlQuery query)
        {
            return string.IsNullOrEmpty(Sql) || Sql.Trim().Length == 0 ? null : "(" + Sql.Trim() + ")";
        }
    }

    /// <summary>A parenthesised group of operatives. Its members are joined by the first
    /// concatinator; the group itself is always ANDed with its neighbours (the callers pass the
    /// second concatinator both ways, so it is kept but not used).</summary>
    public class IDOpNestCollection : DBOperative
    {
        public IDOpNestCollection(DBOperativeCollection members, Concatinator membersJoin, Concatinator joinToNeighbours)
        {
            Members = members ?? new DBOperativeCollection();
            MembersJoin = membersJoin;
            JoinToNeighbours = joinToNeighbours;
        }

        public DBOperativeCollection Members { get; private set; }
        public Concatinator MembersJoin { get; private set; }
        public Concatinator JoinToNeighbours { get; private set; }

        internal override string ToSql(SqlQuery query)
        {
            string s = Members.ToSql(query, MembersJoin);
            if (s == null) return null;
            return s.StartsWith("(") && Members.Count > 1 ? s : "(" + s + ")";
        }
    }

    /// <summary>A condition that is always true or always false (from a constant LINQ predicate).</summary>
    internal sealed class IDOpConstant : DBOperative
    {
        public IDOpConstant(bool value) { Value = value; }
        public bool Value { get; private set; }
        internal override string ToSql(SqlQuery query) { return Value ? "(1=1)" : "(1=0)"; }
    }
}
