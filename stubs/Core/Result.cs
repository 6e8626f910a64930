// Stand-in for the framework: the result type that every framework and module call returns.
namespace Welririx.Core
{
    using System;

    public enum ResultSeverity
    {
        Success = 0,
        Information = 1,
        Warning = 2,
        Error = 3,
        Severe = 4,
        Critical = 5,
        Fatal = 6
    }

    /// <summary>
    /// Outcome of a call: a code, a severity and a description. Adding two results keeps the more
    /// severe one; NoDataFound is a successful result with its own code.
    /// </summary>
    public class Result
    {
        public const long SuccessCode = 0L;
        public const long NoDataFoundCode = 1L;

        /// <summary>Shared instances: callers may recognise them by reference.</summary>
        public static readonly Result Success = new Result(SuccessCode, ResultSeverity.Success, "Success");
        public static readonly Result NoDataFound = new Result(NoDataFoundCode, ResultSeverity.Information, "No data found");

        public Result(long code, ResultSeverity severity, string description)
            : this(code, severity, description, null)
        {
        }

        public Result(long code, ResultSeverity severity, string description, Exception exception)
        {
            Code = code;
            Severity = severity;
            Description = description;
            Exception = exception;
        }

        public long Code { get; private set; }
        public ResultSeverity Severity { get; private set; }
        public string Description { get; private set; }
        public Exception Exception { get; private set; }

        public bool IsSuccess { get { return Severity < ResultSeverity.Error; } }
        public bool HasFailed { get { return !IsSuccess; } }
        public bool IsNoDataFound { get { return Code == NoDataFoundCode && Severity == ResultSeverity.Information; } }

        public static Result operator +(Result left, Result right)
        {
            if (left == null) return right;
            if (right == null) return left;
            return right.Severity >= left.Severity ? right : left;
        }

        public static bool operator ==(Result left, Result right)
        {
            if (ReferenceEquals(left, right)) return true;
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null)) return false;
            return left.Code == right.Code && left.Severity == right.Severity;
        }

        public static bool operator !=(Result left, Result right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return this == obj as Result;
        }

        public override int GetHashCode()
        {
            return Code.GetHashCode() ^ Severity.GetHashCode();
        }

        public override string ToString()
        {
            return Description;
        }
    }

    /// <summary>An exception that carries a failed Result.</summary>
    public class ResultException : Exception
    {
        public ResultException(string message, Result result)
            : base(message)
        {
            Result = result;
        }

        public Result Result { get; private set; }
    }
}
