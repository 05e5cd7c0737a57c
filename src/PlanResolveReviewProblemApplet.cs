using System;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Asks for the resolution of the review problems selected on the group record-result page,
	/// on the PlanReviewResolveInfo page bound to its own "ReviewProblem" holder. OK closes with
	/// the five values the caller reads: resolution date, resolution code, resolved-by employee,
	/// resolution version and comments; NullDefault stands for a value the page has no box for or
	/// that was left blank.
	/// </summary>
	public class PlanResolveReviewProblemApplet : ChildVisualApplet
	{
		private const string m_ReviewProblem = "ReviewProblem";

		protected override string PageUrl
		{
			get { return PagePath + "/PlanReviewResolveInfo.aspx"; }
		}

		/// <summary>
		/// Registers the resolution holder; its date starts at now, as when no date is asked for.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			try
			{
				result = base.SetDefaultValues();
				IReviewProblem problem = (IReviewProblem)NewComponent("Welririx.CDR.Planning.ReviewProblem");
				if (result.IsSuccess && problem != null)
				{
					problem.ResolutionDate = ServerApplication.GetDateNow();
					CompList.Add(problem, m_ReviewProblem);
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return result;
		}

		/// <summary>
		/// Opens the resolution page.
		/// </summary>
		public override Result InitView()
		{
			Result result = Result.Success;
			try
			{
				result = OpenModalWindow(PageUrl, 500, 336, "Resolve Information");
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return result;
		}

		/// <summary>
		/// OK: closes with date, code, resolved-by, version and comments. The page shows only the
		/// code and the date, so the other three are NullDefault and the caller keeps the problems'
		/// own values for them.
		/// </summary>
		public Result OnResolveOkay()
		{
			Result result = Result.Success;
			try
			{
				if (ValidatePageControls())
				{
					IReviewProblem problem = (IReviewProblem)CompList.GetByID(m_ReviewProblem);
					if (problem != null)
					{
						DateTime resolutionDate = problem.ResolutionDate == default(DateTime) ? NullDefault.DateTimeDefault : problem.ResolutionDate;
						string resolutionCode = problem.Resolution.Code.Trim().Length == 0 ? NullDefault.StringDefault : problem.Resolution.Code.Trim();
						result = CloseModalView(resolutionDate, resolutionCode, NullDefault.StringDefault, NullDefault.StringDefault, NullDefault.StringDefault);
					}
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return result;
		}

		/// <summary>
		/// Cancel: closes with no values, so the caller changes nothing.
		/// </summary>
		public Result OnCancelClick()
		{
			return CloseModalView();
		}
	}
}
