// Stand-in of the suite's portal (Welririx.Core): the result of every call, combined with +.
using System;

namespace Welririx.Core
{
	public enum ResultSeverity { Success, Information, Warning, Error, Critical }

	public class Result
	{
		public const long NoDataFoundCode = 1;

		public long Code { get; private set; }
		public ResultSeverity Severity { get; private set; }
		public string Description { get; private set; }
		public Exception Exception { get; private set; }

		public static Result Success { get { return new Result(0, ResultSeverity.Success, ""); } }
		public static Result NoDataFound { get { return new Result(NoDataFoundCode, ResultSeverity.Information, "No data found."); } }

		public Result(long code, ResultSeverity severity, string description)
		{
			Code = code;
			Severity = severity;
			Description = description ?? "";
		}

		public Result(object source, long code, ResultSeverity severity, string description) : this(code, severity, description) { }

		public Result(long code, ResultSeverity severity, string description, Exception e) : this(code, severity, description)
		{
			Exception = e;
		}

		public bool IsSuccess { get { return Severity < ResultSeverity.Error; } }
		public bool HasFailed { get { return !IsSuccess; } }
		public bool IsNoDataFound { get { return Code == NoDataFoundCode && IsSuccess; } }

		/// <summary>The worse of the two wins; of two successes, "no data found" is kept only when both say so.</summary>
		public static Result operator +(Result a, Result b)
		{
			if (a == null) return b;
			if (b == null) return a;
			if (a.HasFailed) return a;
			if (b.HasFailed) return b;
			if (a.IsNoDataFound && b.IsNoDataFound) return a;
			return a.IsNoDataFound ? b : (b.IsNoDataFound ? a : (a.Severity >= b.Severity ? a : b));
		}

		public override string ToString() { return Description; }
	}
}
