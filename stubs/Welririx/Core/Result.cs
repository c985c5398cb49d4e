// Stand-in for the Welririx application framework (not part of this module): the result value
// that every framework and business call returns, and the tolerant converters.
using System;

namespace Welririx.Core
{
    public enum ResultSeverity { Success, Information, Warning, Error, Critical }

    public class Result
    {
        public Result() : this(0, ResultSeverity.Success, "") { }

        public Result(long code, ResultSeverity severity, string description)
        {
            Code = code;
            Severity = severity;
            Description = description ?? "";
        }

        public Result(long code, ResultSeverity severity, string description, Exception ex) : this(code, severity, description)
        {
            Exception = ex;
        }

        public Result(object source, long code, ResultSeverity severity, string description) : this(code, severity, description)
        {
            Source = source;
        }

        public static Result Success { get { return new Result(); } }
        public static Result NoDataFound { get { Result r = new Result(); r.IsNoDataFound = true; return r; } }

        public long Code { get; private set; }
        public ResultSeverity Severity { get; private set; }
        public string Description { get; private set; }
        public Exception Exception { get; private set; }
        public object Source { get; private set; }
        public bool IsNoDataFound { get; private set; }
        public bool IsSuccess { get { return Severity < ResultSeverity.Error; } }
        public bool HasFailed { get { return !IsSuccess; } }

        /// <summary>The first failure wins; when both succeed the right side's no-data flag is carried.</summary>
        public static Result operator +(Result a, Result b)
        {
            if (a == null) return b ?? new Result();
            if (b == null) return a;
            if (a.HasFailed) return a;
            return b;
        }

        public static Result Fail(string description)
        {
            return new Result(-1, ResultSeverity.Error, description);
        }

        public override string ToString() { return Description; }
    }

    public static class NullDefault
    {
        public const string StringDefault = "";
        public static readonly DateTime DateTimeDefault = DateTime.MinValue;
    }

    public static class Converter
    {
        public static int CastToInt(object o)
        {
            if (o == null || o is DBNull) return 0;
            if (o is int) return (int)o;
            if (o is Enum) return Convert.ToInt32(o);
            int i;
            if (o is string) return int.TryParse(((string)o).Trim(), out i) ? i : 0;
            try { return Convert.ToInt32(o); } catch (Exception) { return 0; }
        }

        public static string CastToString(object o)
        {
            if (o == null || o is DBNull) return NullDefault.StringDefault;
            return o.ToString();
        }
    }
}
