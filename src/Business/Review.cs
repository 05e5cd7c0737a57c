using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.CDR.Planning
{
	public interface IReviewBase
	{
		int ReviewKey { get; set; }
		IEmployee AssignedTo { get; set; }
		IPlanningApplication PlanningApplication { get; set; }
	}

	/// <summary>A plan review (PLANREVIEW) of a planning application.</summary>
	public interface IReview : IReviewBase, IComponent
	{
		IReviewType ReviewType { get; set; }
		/// <summary>The review's number among the reviews of its type on its application.</summary>
		int ReviewTypeNumber { get; set; }
		/// <summary>The result; its code is " " when no result was recorded.</summary>
		IReviewResult ReviewResult { get; set; }
		IEmployee ResultBy { get; set; }
		DateTime ResultDateTime { get; set; }
		IEmployee ScheduledBy { get; set; }
		bool IsAssigned { get; set; }
		string Department { get; set; }
		DateTime IssuedDateTime { get; set; }
		DateTime DueDate { get; set; }
		DateTime StartDateTime { get; set; }
		DateTime CompletedDateTime { get; set; }
		decimal ActualTime { get; set; }
		string Comments { get; set; }
		DateTime LastModifiedDateTime { get; set; }
		IReviewProblemCollection ReviewProblems { get; }
		IReviewDetailCollection ReviewDetails { get; }
		IReviewAttachmentCollection ReviewAttachments { get; }
		IReviewLogCollection Log { get; }
		Result RecordReviewResult();
		Result RecordReviewResult(IReview reReview, IReviewProblem resolution);
		Result RecordReviewResult(IReview resultSource, IReviewProblem resolution, IReview reReview, bool bResolve, bool bReschedule);
		int GetOpenProblemCount();
		Result RollBackTransaction();
	}

	public interface IReviewCollection : IComponentCollection, IEnumerable<IReview>
	{
		/// <summary>Filter: the key of the planning application whose reviews Load() reads.</summary>
		int PlanningApplication { get; set; }
		Result Add(IReview item);
		Result Load(DBOperativeCollection tables, DBOperativeCollection wheres);
	}

	[Table("PLANREVIEW")]
	public class Review : Component, IReview
	{
		[Column("APPLANREVIEWKEY", PrimaryKey = true)]
		public int ReviewKey { get; set; }

		[Column("APPLANKEY")]
		public IPlanningApplication PlanningApplication { get; set; }

		[Column("REVIEWTYPEKEY")]
		public IReviewType ReviewType { get; set; }

		[Column("TYPENO")]
		public int ReviewTypeNumber { get; set; }

		[Column("RESULT")]
		public IReviewResult ReviewResult { get; set; }

		[Column("RESULTBY")]
		public IEmployee ResultBy { get; set; }

		[Column("RESULTDTTM")]
		public DateTime ResultDateTime { get; set; }

		[Column("SCHEDBY")]
		public IEmployee ScheduledBy { get; set; }

		[Column("ASSIGNEDTO")]
		public IEmployee AssignedTo { get; set; }

		[Column("ISASSIGNED")]
		public bool IsAssigned { get; set; }

		[Column("DEPT")]
		public string Department { get; set; }

		[Column("ISSDTTM")]
		public DateTime IssuedDateTime { get; set; }

		[Column("SUSPDT")]
		public DateTime DueDate { get; set; }

		[Column("STARTDTTM")]
		public DateTime StartDateTime { get; set; }

		[Column("COMPDTTM")]
		public DateTime CompletedDateTime { get; set; }

		[Column("ACTUALTIME")]
		public decimal ActualTime { get; set; }

		[Column("COMMENTS")]
		public string Comments { get; set; }

		[Column("LASTMODDTTM")]
		public DateTime LastModifiedDateTime { get; set; }

		[Children("APPLANREVIEWKEY")]
		public IReviewProblemCollection ReviewProblems { get { return Children<IReviewProblemCollection>("ReviewProblems"); } }

		[Children("APPLANREVIEWKEY")]
		public IReviewDetailCollection ReviewDetails { get { return Children<IReviewDetailCollection>("ReviewDetails"); } }

		[Children("APPLANREVIEWKEY")]
		public IReviewAttachmentCollection ReviewAttachments { get { return Children<IReviewAttachmentCollection>("ReviewAttachments"); } }

		[Children("APPLANREVIEWKEY")]
		public IReviewLogCollection Log { get { return Children<IReviewLogCollection>("Log"); } }

		/// <summary>A review has no business ID of its own: it loads by its key when it has one.</summary>
		public override Result LoadByID()
		{
			return ReviewKey > 1 ? LoadByKey() : Result.NoDataFound;
		}

		public override Result Insert()
		{
			PrepareSave();
			return base.Insert();
		}

		public override Result Update()
		{
			PrepareSave();
			return base.Update();
		}

		/// <summary>Records the result set on the review (code, result-by, result date).</summary>
		public Result RecordReviewResult()
		{
			return Record(null, null, null);
		}

		/// <summary>
		/// Records the result; schedules a follow-up review from the reReview holder when something
		/// was entered on it (assignee, dates, comments), and resolves the open problems with the
		/// resolution holder when it carries a resolution code. Empty holders do nothing.
		/// </summary>
		public Result RecordReviewResult(IReview reReview, IReviewProblem resolution)
		{
			return Record(reReview != null && IsFilledIn(reReview) ? reReview : null, resolution, null);
		}

		/// <summary>
		/// Group form: copies the result entered on the shared resultSource onto this review, then
		/// records it with the problems added on resultSource, resolving open problems when bResolve
		/// (or with the result's own auto-resolve code for a Resolve result) and scheduling a
		/// follow-up review when bReschedule.
		/// </summary>
		public Result RecordReviewResult(IReview resultSource, IReviewProblem resolution, IReview reReview, bool bResolve, bool bReschedule)
		{
			if (resultSource != null && resultSource != this)
			{
				ReviewResult.Code = resultSource.ReviewResult.Code;
				if (!PlanningUtil.IsBlank(resultSource.ResultBy.EmployeeID))
					ResultBy.EmployeeID = resultSource.ResultBy.EmployeeID;
				if (resultSource.ResultDateTime != default(DateTime))
					ResultDateTime = resultSource.ResultDateTime;
				if (resultSource.StartDateTime != default(DateTime))
					StartDateTime = resultSource.StartDateTime;
				if (resultSource.CompletedDateTime != default(DateTime))
					CompletedDateTime = resultSource.CompletedDateTime;
				if (resultSource.ActualTime > 0)
					ActualTime = resultSource.ActualTime;
				if (!PlanningUtil.IsBlank(resultSource.Comments))
					Comments = resultSource.Comments;
			}
			if (!bResolve && ReviewResult.ResultAction == PlanningReviewResultAction.Resolve && !PlanningUtil.IsBlank(ReviewResult.AutoResolveProblem.Code))
			{
				resolution = new ReviewProblem();
				resolution.Resolution.Code = ReviewResult.AutoResolveProblem.Code;
				bResolve = true;
			}
			return Record(bReschedule ? reReview : null, bResolve ? resolution : null, resultSource != null && resultSource != this ? resultSource.ReviewProblems : null);
		}

		/// <summary>The number of this review's problems that have no resolution code.</summary>
		public int GetOpenProblemCount()
		{
			int count = 0;
			foreach (IReviewProblem problem in ReviewProblems)
			{
				if (PlanningUtil.IsBlank(problem.Resolution.Code))
					count++;
			}
			return count;
		}

		/// <summary>Adds an entry to the review's log.</summary>
		internal Result AddLog(string text)
		{
			ReviewLog entry = new ReviewLog();
			entry.ReviewKey = ReviewKey;
			entry.LogDateTime = ServerApplication.GetDateNow();
			entry.LoggedBy = PlanningUtil.IsBlank(ResultBy.EmployeeID) ? PlanningUtil.EmployeeOf(User) : ResultBy.EmployeeID;
			entry.Text = text;
			return entry.Insert();
		}

		/// <summary>Saves the result (a blank result-by is the signed-in user's employee), the follow-up review, the
		/// resolutions and copies of the added problems in one transaction.</summary>
		private Result Record(IReview reReview, IReviewProblem resolution, IReviewProblemCollection addedProblems)
		{
			Result result = BeginTransaction();
			if (result.HasFailed)
				return result;
			try
			{
				if (ResultDateTime == default(DateTime))
					ResultDateTime = ServerApplication.GetDateNow();
				if (PlanningUtil.IsBlank(ResultBy.EmployeeID))
					ResultBy.EmployeeID = PlanningUtil.EmployeeOf(User);
				result = Update();
				if (result.IsSuccess && reReview != null)
					result += ScheduleReReview(reReview);
				if (result.IsSuccess && resolution != null && !PlanningUtil.IsBlank(resolution.Resolution.Code))
					result += ResolveOpenProblems(resolution);
				if (result.IsSuccess && addedProblems != null)
					result += AddProblems(addedProblems);
				if (result.IsSuccess)
					result += AddLog("Result " + ReviewResult.Code.Trim() + " recorded.");
				if (result.IsSuccess)
					return result + CommitTransaction();
			}
			catch (Exception e)
			{
				result = new Result(-1, ResultSeverity.Error, e.Message, e);
			}
			RollBackTransaction();
			return result;
		}

		/// <summary>Adds the follow-up review (same type, on the same application) that the holder describes.</summary>
		private Result ScheduleReReview(IReview holder)
		{
			Review next = new Review();
			next.User = User;
			next.ReviewType.ReviewTypeKey = ReviewType.ReviewTypeKey;
			next.ReviewType.Code = ReviewType.Code;
			next.AssignedTo.EmployeeID = holder.AssignedTo.EmployeeID;
			next.IsAssigned = !PlanningUtil.IsBlank(holder.AssignedTo.EmployeeID);
			next.ScheduledBy.EmployeeID = PlanningUtil.IsBlank(holder.ScheduledBy.EmployeeID) ? ResultBy.EmployeeID : holder.ScheduledBy.EmployeeID;
			next.Department = holder.Department;
			next.IssuedDateTime = holder.IssuedDateTime;
			next.DueDate = holder.DueDate;
			next.StartDateTime = holder.StartDateTime;
			next.Comments = holder.Comments;
			return PlanningApplication.AddReview(next);
		}

		/// <summary>Gives every open problem of the review the resolution the holder carries.</summary>
		private Result ResolveOpenProblems(IReviewProblem info)
		{
			IReviewProblemCollection problems = ReviewProblems;
			Result result = problems.Load();
			foreach (IReviewProblem problem in problems)
			{
				if (result.HasFailed)
					break;
				if (!PlanningUtil.IsBlank(problem.Resolution.Code))
					continue;
				problem.Resolution.Code = info.Resolution.Code;
				problem.ResolutionDate = info.ResolutionDate == default(DateTime) ? ServerApplication.GetDateNow() : info.ResolutionDate;
				problem.ResolvedBy.EmployeeID = PlanningUtil.IsBlank(info.ResolvedBy.EmployeeID) ? ResultBy.EmployeeID : info.ResolvedBy.EmployeeID;
				problem.ResolutionVersion = info.ResolutionVersion;
				if (!PlanningUtil.IsBlank(info.Comments))
					problem.Comments = PlanningUtil.IsBlank(problem.Comments) ? info.Comments : problem.Comments + "<br><br>" + info.Comments;
				result += problem.Update();
			}
			return result;
		}

		/// <summary>Adds a copy of each problem to this review.</summary>
		private Result AddProblems(IReviewProblemCollection added)
		{
			Result result = Result.Success;
			foreach (IReviewProblem problem in added)
			{
				ReviewProblem copy = new ReviewProblem();
				copy.ReviewKey = ReviewKey;
				copy.CodeViolation.Code = problem.CodeViolation.Code;
				copy.RecordedDate = problem.RecordedDate == default(DateTime) ? ServerApplication.GetDateNow() : problem.RecordedDate;
				copy.RecordedBy.EmployeeID = PlanningUtil.IsBlank(problem.RecordedBy.EmployeeID) ? ResultBy.EmployeeID : problem.RecordedBy.EmployeeID;
				copy.RecordedVersion = problem.RecordedVersion;
				copy.Resolution.Code = problem.Resolution.Code;
				copy.Comments = problem.Comments;
				result += copy.Insert();
				if (result.HasFailed)
					break;
			}
			return result;
		}

		/// <summary>True when something was entered on the re-review form.</summary>
		private static bool IsFilledIn(IReview holder)
		{
			return !PlanningUtil.IsBlank(holder.AssignedTo.EmployeeID) || holder.DueDate != default(DateTime)
				|| holder.IssuedDateTime != default(DateTime) || !PlanningUtil.IsBlank(holder.Comments);
		}

		private void PrepareSave()
		{
			LastModifiedDateTime = ServerApplication.GetDateNow();
		}
	}

	public class ReviewCollection : ComponentCollection<IReview>, IReviewCollection
	{
		[Column("APPLANKEY")]
		public int PlanningApplication { get; set; }
	}
}
