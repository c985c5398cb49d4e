// Stand-in for the Welririx application framework (not part of this module): translates a LINQ
// predicate over a business interface (x => x.BuildingApplication.ExpireDateTime > today) into
// common-id operatives of the [Table] class that implements the interface.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace Welririx.Core.Data
{
    internal static class ExpressionTranslator
    {
        const string Group = "CDR.Building";

        public static DBOperative Translate<T>(Expression<Func<T, bool>> predicate)
        {
            if (predicate == null) throw new ArgumentNullException("predicate");
            Type root = TypeFinder.MappedClassFor(typeof(T));
            if (root == null) throw new QueryException("No class with a [Table] mapping implements " + typeof(T).Name + ".");
            return Visit(predicate.Body, predicate.Parameters[0], root);
        }

        static DBOperative Visit(Expression x, ParameterExpression p, Type root)
        {
            if (!Uses(x, p)) return new IDOpConstant(Convert.ToBoolean(Evaluate(x)));
            switch (x.NodeType)
            {
                case ExpressionType.AndAlso:
                case ExpressionType.And:
                case ExpressionType.OrElse:
                case ExpressionType.Or:
                    {
                        BinaryExpression b = (BinaryExpression)x;
                        DBOperativeCollection members = new DBOperativeCollection();
                        members.Add(Visit(b.Left, p, root));
                        members.Add(Visit(b.Right, p, root));
                        bool or = x.NodeType == ExpressionType.OrElse || x.NodeType == ExpressionType.Or;
                        return new IDOpNestCollection(members, or ? Concatinator.Or : Concatinator.And, Concatinator.And);
                    }
                case ExpressionType.Equal:
                case ExpressionType.NotEqual:
                case ExpressionType.GreaterThan:
                case ExpressionType.GreaterThanOrEqual:
                case ExpressionType.LessThan:
                case ExpressionType.LessThanOrEqual:
                    return Comparison((BinaryExpression)x, p, root);
                case ExpressionType.Not:
                    {
                        Expression operand = ((UnaryExpression)x).Operand;
                        string path = PathOf(operand, p, root);
                        if (path != null) return Op(root, path, ComparisonOperator.Equal, false);
                        break;
                    }
                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                    return Visit(((UnaryExpression)x).Operand, p, root);
                case ExpressionType.MemberAccess:
                    {
                        string path = PathOf(x, p, root);
                        if (path != null) return Op(root, path, ComparisonOperator.Equal, true);
                        break;
                    }
                case ExpressionType.Call:
                    return Call((MethodCallExpression)x, p, root);
            }
            throw new QueryException("The predicate part '" + x + "' cannot be translated to a query.");
        }

        static DBOperative Comparison(BinaryExpression b, ParameterExpression p, Type root)
        {
            string left = PathOf(b.Left, p, root);
            string right = PathOf(b.Right, p, root);
            ExpressionType type = b.NodeType;
            object value;
            string path;
            if (left != null && !Uses(b.Right, p)) { path = left; value = Evaluate(b.Right); }
            else if (right != null && !Uses(b.Left, p)) { path = right; value = Evaluate(b.Left); type = Swap(type); }
            else throw new QueryException("The comparison '" + b + "' must compare a member of the parameter with a value.");
            bool isNull = value == null;
            switch (type)
            {
                case ExpressionType.Equal:
                    return isNull ? Op(root, path, ComparisonOperator.IsNull, null) : Op(root, path, ComparisonOperator.Equal, value);
                case ExpressionType.NotEqual:
                    return isNull ? Op(root, path, ComparisonOperator.IsNotNull, null) : Op(root, path, ComparisonOperator.NotEqual, value);
                case ExpressionType.GreaterThan: return Op(root, path, ComparisonOperator.GreaterThan, value);
                case ExpressionType.GreaterThanOrEqual: return Op(root, path, ComparisonOperator.GreaterThanOrEqual, value);
                case ExpressionType.LessThan: return Op(root, path, ComparisonOperator.LessThan, value);
                default: return Op(root, path, ComparisonOperator.LessThanOrEqual, value);
            }
        }

        static DBOperative Call(MethodCallExpression c, ParameterExpression p, Type root)
        {
            MethodInfo m = c.Method;
            // x.Member.StartsWith("A") / x.Member.Contains("A")
            if (m.DeclaringType == typeof(string) && c.Object != null && c.Arguments.Count >= 1)
            {
                string path = PathOf(c.Object, p, root);
                if (path != null && !Uses(c.Arguments[0], p))
                {
                    object v = Evaluate(c.Arguments[0]);
                    if (m.Name == "StartsWith") return Op(root, path, ComparisonOperator.StartsWithIgnoreCase, v);
                    if (m.Name == "Contains") return Op(root, path, ComparisonOperator.Co, v);
                    if (m.Name == "Equals") return Op(root, path, ComparisonOperator.Equal, v);
                }
            }
            // list.Contains(x.Member) or Enumerable.Contains(list, x.Member)
            if (m.Name == "Contains")
            {
                Expression list = null, item = null;
                if (m.IsStatic && c.Arguments.Count == 2) { list = c.Arguments[0]; item = c.Arguments[1]; }
                else if (!m.IsStatic && c.Arguments.Count == 1) { list = c.Object; item = c.Arguments[0]; }
                string path = item == null ? null : PathOf(item, p, root);
                if (path != null && !Uses(list, p)) return Op(root, path, ComparisonOperator.In, Evaluate(list));
            }
            throw new QueryException("The call '" + c + "' cannot be translated to a query.");
        }

        static DBOperative Op(Type root, string path, ComparisonOperator op, object value)
        {
            IDOperativeByCommonID o = new IDOperativeByCommonID(Group, path, op, value);
            o.RootType = root;
            return o;
        }

        static ExpressionType Swap(ExpressionType t)
        {
            switch (t)
            {
                case ExpressionType.GreaterThan: return ExpressionType.LessThan;
                case ExpressionType.GreaterThanOrEqual: return ExpressionType.LessThanOrEqual;
                case ExpressionType.LessThan: return ExpressionType.GreaterThan;
                case ExpressionType.LessThanOrEqual: return ExpressionType.GreaterThanOrEqual;
                default: return t;
            }
        }

        /// <summary>"Root.A.B" for a member chain x.A.B (casts ignored); null for anything else.</summary>
        static string PathOf(Expression x, ParameterExpression p, Type root)
        {
            List<string> names = new List<string>();
            while (true)
            {
                while (x.NodeType == ExpressionType.Convert || x.NodeType == ExpressionType.ConvertChecked || x.NodeType == ExpressionType.TypeAs)
                    x = ((UnaryExpression)x).Operand;
                MemberExpression me = x as MemberExpression;
                if (me != null && me.Expression != null)
                {
                    names.Insert(0, me.Member.Name);
                    x = me.Expression;
                    continue;
                }
                break;
            }
            if (x != p || names.Count == 0) return null;
            return root.Name + "." + string.Join(".", names);
        }

        static bool Uses(Expression x, ParameterExpression p)
        {
            ParameterFinder f = new ParameterFinder(p);
            f.Visit(x);
            return f.Found;
        }

        static object Evaluate(Expression x)
        {
            ConstantExpression c = x as ConstantExpression;
            if (c != null) return c.Value;
            return Expression.Lambda(x).Compile().DynamicInvoke();
        }

        sealed class ParameterFinder : ExpressionVisitor
        {
            readonly ParameterExpression p;
            public ParameterFinder(ParameterExpression p) { this.p = p; }
            public bool Found;

            protected override Expression VisitParameter(ParameterExpression node)
            {
                if (node == p) Found = true;
                return node;
            }
        }
    }
}
