using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	/// <summary>An entry of a review detail's log (PLANREVIEWDETAILLOG).</summary>
	public interface IReviewDetailLog : IComponent
	{
	}

	public interface IReviewDetailLogCollection : IComponentCollection, IEnumerable<IReviewDetailLog>
	{
		/// <summary>Filter: the key of the review detail whose log Load() reads.</summary>
		int ReviewDetail { get; set; }
	}

	[Table("PLANREVIEWDETAILLOG")]
	public class ReviewDetailLog : Component, IReviewDetailLog
	{
		[Column("DETAILLOGKEY", PrimaryKey = true)]
		public int DetailLogKey { get; set; }

		[Column("REVIEWDETAILKEY")]
		public int ReviewDetailKey { get; set; }

		[Column("LOGDTTM")]
		public DateTime LogDateTime { get; set; }

		/// <summary>Employee ID of who made the change.</summary>
		[Column("LOGBY")]
		public string LoggedBy { get; set; }

		[Column("LOGACTION")]
		public string Action { get; set; }

		[Column("LOGCOMMENTS")]
		public string Comments { get; set; }

		/// <summary>Logs an action on a detail, with the detail's comments at that moment.</summary>
		internal static Result Add(ReviewDetail detail, string action)
		{
			ReviewDetailLog entry = new ReviewDetailLog();
			entry.ReviewDetailKey = detail.ReviewDetailKey;
			entry.LogDateTime = ServerApplication.GetDateNow();
			entry.LoggedBy = PlanningUtil.EmployeeOf(detail.User);
			entry.Action = action;
			entry.Comments = detail.Comments;
			return entry.Insert();
		}
	}

	public class ReviewDetailLogCollection : ComponentCollection<IReviewDetailLog>, IReviewDetailLogCollection
	{
		[Column("REVIEWDETAILKEY")]
		public int ReviewDetail { get; set; }
	}
}
