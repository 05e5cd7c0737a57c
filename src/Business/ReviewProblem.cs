/*
 * Maps a problem found by a review to PLANREVIEWPROBLEM and lets a whole collection of problems be
 * saved together. Each property is bound to one column by its Column attribute. The collection's
 * ManageBulkUpdateReviewProblems opens a database transaction and updates each problem in turn. It
 * commits only if every update succeeds; otherwise it rolls back.
 */
using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.CDR.Planning
{
	/// <summary>A problem (code violation) found by a review (PLANREVIEWPROBLEM); open while its resolution code is blank.</summary>
	public interface IReviewProblem : IComponent
	{
		int ReviewProblemKey { get; set; }
		int ReviewKey { get; set; }
		ICodeViolation CodeViolation { get; set; }
		DateTime RecordedDate { get; set; }
		IEmployee RecordedBy { get; set; }
		string RecordedVersion { get; set; }
		/// <summary>The resolution; its code is " " while the problem is open.</summary>
		IProblemResolution Resolution { get; set; }
		DateTime ResolutionDate { get; set; }
		IEmployee ResolvedBy { get; set; }
		string ResolutionVersion { get; set; }
		string Comments { get; set; }
	}

	public interface IReviewProblemCollection : IComponentCollection, IEnumerable<IReviewProblem>
	{
		Result Add(IReviewProblem item);
		Result ManageBulkUpdateReviewProblems();
	}

	[Table("PLANREVIEWPROBLEM")]
	public class ReviewProblem : Component, IReviewProblem
	{
		[Column("REVIEWPROBLEMKEY", PrimaryKey = true)]
		public int ReviewProblemKey { get; set; }

		[Column("APPLANREVIEWKEY")]
		public int ReviewKey { get; set; }

		[Column("CODEVIOL")]
		public ICodeViolation CodeViolation { get; set; }

		[Column("RECORDEDDT")]
		public DateTime RecordedDate { get; set; }

		[Column("RECORDEDBY")]
		public IEmployee RecordedBy { get; set; }

		[Column("RECORDEDVER")]
		public string RecordedVersion { get; set; }

		[Column("RESCODE")]
		public IProblemResolution Resolution { get; set; }

		[Column("RESOLUTIONDT")]
		public DateTime ResolutionDate { get; set; }

		[Column("RESOLVEDBY")]
		public IEmployee ResolvedBy { get; set; }

		[Column("RESOLUTIONVER")]
		public string ResolutionVersion { get; set; }

		[Column("PROBCOMMENTS")]
		public string Comments { get; set; }
	}

	public class ReviewProblemCollection : ComponentCollection<IReviewProblem>, IReviewProblemCollection
	{
		/// <summary>Saves every problem of the collection in one transaction: all or none.</summary>
		public Result ManageBulkUpdateReviewProblems()
		{
			// A failed begin returns at once, before any update and without a rollback.
			Result result = Database.BeginTransaction();
			if (result.HasFailed)
				return result;
			try
			{
				foreach (IReviewProblem problem in this)
				{
					// Results accumulate with +=, so one failed update marks the total as failed
					// and the loop stops at that problem.
					result += problem.Update();
					if (result.HasFailed)
						break;
				}
				if (result.IsSuccess)
					return result + Database.CommitTransaction();
			}
			catch (Exception e)
			{
				// An exception replaces the accumulated result with one carrying the exception's
				// message, then falls through to the rollback.
				result = new Result(-1, ResultSeverity.Error, e.Message, e);
			}
			// Reached on a failed update or an exception; a successful run has already returned
			// after the commit.
			Database.RollBackTransaction();
			return result;
		}
	}
}
