using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Adds or changes a problem of the shared review of the group record-result page, on the
	/// PlanBulkRecordReviewProblems page: the code violation search picks the violated code, the
	/// violated-code fields edit the problem held as "ReviewProblem". A change closes with the
	/// edited problem; an add puts the new problem into the shared review's problems and closes
	/// with true.
	/// </summary>
	public class PlanReviewProblemGroupApplet : ChildVisualApplet
	{
		private const string m_Review = "Review";
		private const string m_ReviewProblem = "ReviewProblem";
		private const string ISADD = "IsAdd";
		private const string UNKNOWNCODE = "Choose a code violation from the list or type its whole code.";

		protected override string PageUrl
		{
			get { return PagePath + "/PlanBulkRecordReviewProblems.aspx"; }
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue(ISADD);
		}

		/// <summary>
		/// Change: edits the copy of a problem of the shared review.
		/// </summary>
		public Result InitView(IReview review, IReviewProblem problem)
		{
			Result result = Result.Success;
			try
			{
				CompList.Add(review, m_Review);
				CompList.Add(problem, m_ReviewProblem);
				SaveStateValue(ISADD, false);
				result = OpenModalWindow(PageUrl, 800, 536, "Change Problem");
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return result;
		}

		/// <summary>
		/// Add: a new problem keyed by the caller's next grid value, recorded now by the signed-in
		/// user.
		/// </summary>
		public Result InitView(IReview review, int nextVal)
		{
			Result result = Result.Success;
			try
			{
				IReviewProblem problem = (IReviewProblem)NewComponent("Welririx.CDR.Planning.ReviewProblem");
				if (problem != null)
				{
					problem.ReviewProblemKey = nextVal;
					problem.ReviewKey = review.ReviewKey;
					problem.RecordedDate = ServerApplication.GetDateNow();
					problem.RecordedBy.EmployeeID = CurrentUser.Employee.EmployeeID;
					CompList.Add(review, m_Review);
					CompList.Add(problem, m_ReviewProblem);
					SaveStateValue(ISADD, true);
					result = OpenModalWindow(PageUrl, 800, 536, "Add Problem");
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return result;
		}

		/// <summary>
		/// Lists the code violations that match the problem's code on the first showing.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			if (result.IsSuccess)
				result = OnCodeViolationSearch();
			return result;
		}

		/// <summary>
		/// Search: the code violations whose code and description start with the texts typed.
		/// </summary>
		public Result OnCodeViolationSearch()
		{
			Result result = Result.Success;
			try
			{
				GridState grid = GetControlValueContaining("gdSearch") as GridState;
				if (grid == null)
					return result;

				DBOperativeCollection outputs = new DBOperativeCollection();
				outputs.Add(new IDOperativeByCommonID("CDR.Planning", "CodeViolation.Code"));
				outputs.Add(new IDOperativeByCommonID("CDR.Planning", "CodeViolation.Description"));
				outputs.Add(new IDOperativeByCommonID("CDR.Planning", "CodeViolation.CodeText"));

				DBOperativeCollection wheres = new DBOperativeCollection();
				string code = Converter.CastToString(GetControlValueContaining("ebCodeViol")).Trim();
				string description = Converter.CastToString(GetControlValueContaining("ebDescription")).Trim();
				if (code.Length > 0)
					wheres.Add(new IDOperativeByCommonID("CDR.Planning", "CodeViolation.Code", ComparisonOperator.Like, code));
				if (description.Length > 0)
					wheres.Add(new IDOperativeByCommonID("CDR.Planning", "CodeViolation.Description", ComparisonOperator.Like, description));

				CDBSchema schema = null;
				SchemaLoader loader = ServerApplication.GetSchemaLoader(CurrentUser.GetProvider());
				result = loader.GenerateSchemaByCommonID("CDR.Planning", "CodeViolation.Code", ref schema);
				DataSource dataSource = new DataSource();
				if (result.IsSuccess)
					result = dataSource.Init(schema, CurrentUser.GetProvider());
				DataSetPager pager = null;
				if (result.IsSuccess)
					result = dataSource.Select_AsSingleTable(outputs, wheres, null, ref pager);
				if (result.IsSuccess)
					result = grid.AddData(pager.Tables[0]);
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return result;
		}

		/// <summary>
		/// Save: the code chosen in the search grid (else the code typed) becomes the problem's
		/// violated code, loaded with its description and text. A change closes with the problem;
		/// an add adds it to the shared review's problems and closes with true.
		/// </summary>
		public Result OnSaveProblem()
		{
			Result result = Result.Success;
			try
			{
				if (!ValidatePageControls())
					return result;

				IReview review = (IReview)CompList.GetByID(m_Review);
				IReviewProblem problem = (IReviewProblem)CompList.GetByID(m_ReviewProblem);
				if (review == null || problem == null)
					return result;

				GridState grid = GetControlValueContaining("gdSearch") as GridState;
				if (grid != null && grid.SelectedKey != null)
					problem.CodeViolation.Code = Converter.CastToString(grid.SelectedKey);
				problem.CodeViolation.Code = problem.CodeViolation.Code.Trim();

				result = problem.CodeViolation.LoadByKey();
				if (result.IsSuccess && result.IsNoDataFound)
					return SetValidationMessage(GetDecoratedName("ebCodeViol"), UNKNOWNCODE);
				if (!result.IsSuccess)
					return result;

				if ((bool)GetStateValue(ISADD))
				{
					result = review.ReviewProblems.Add(problem);
					if (result.IsSuccess)
						result = CloseModalView(true);
				}
				else
				{
					result = CloseModalView(problem);
				}
			}
			catch (Exception exc)
			{
				OpenErrorBox(exc);
			}
			return result;
		}

		/// <summary>
		/// Close: nothing is handed back, so the caller changes nothing.
		/// </summary>
		public Result OnCloseProblem()
		{
			return CloseModalView();
		}
	}
}
