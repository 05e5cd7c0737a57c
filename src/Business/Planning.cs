using Welririx.Core.AccessControl;

namespace Welririx.CDR.Planning
{
	/// <summary>What recording a result code does next (PLANREVIEWRESULT.RESULTACTION).</summary>
	public enum PlanningReviewResultAction
	{
		/// <summary>The result is only recorded.</summary>
		None = 0,
		/// <summary>A follow-up review is scheduled (PlanReReview.aspx).</summary>
		ReReview = 1,
		/// <summary>The review's open problems are resolved.</summary>
		Resolve = 2
	}

	/// <summary>Where a plan copy is (PLANCOPY.COPYSTATUS).</summary>
	public enum CopyStatus
	{
		CheckedIn = 1,
		CheckedOut = 2
	}

	/// <summary>Small helpers shared by the Planning components.</summary>
	internal static class PlanningUtil
	{
		/// <summary>True when a code or employee ID is "" or blanks.</summary>
		public static bool IsBlank(string s)
		{
			return s == null || s.Trim().Length == 0;
		}

		/// <summary>The employee ID of the signed-in user a component was made for, " " when unknown.</summary>
		public static string EmployeeOf(object user)
		{
			IAccessUserBase accessUser = user as IAccessUserBase;
			if (accessUser != null && accessUser.Employee != null && !IsBlank(accessUser.Employee.EmployeeID))
				return accessUser.Employee.EmployeeID;
			return " ";
		}
	}
}
