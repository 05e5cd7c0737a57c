/*
 * Maps an entry of a review's log to PLANREVIEWLOG through Table and Column attributes, holding
 * which review it belongs to, when and by whom it was written, and its text.
 */
using System;
using System.Collections.Generic;
using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	/// <summary>An entry of a review's log (PLANREVIEWLOG).</summary>
	public interface IReviewLog : IComponent
	{
	}

	public interface IReviewLogCollection : IComponentCollection, IEnumerable<IReviewLog>
	{
	}

	[Table("PLANREVIEWLOG")]
	public class ReviewLog : Component, IReviewLog
	{
		[Column("REVIEWLOGKEY", PrimaryKey = true)]
		public int ReviewLogKey { get; set; }

		/// <summary>
		/// Holds the review as a plain int key in APPLANREVIEWKEY, not as an IReview reference.
		/// </summary>
		[Column("APPLANREVIEWKEY")]
		public int ReviewKey { get; set; }

		[Column("LOGDTTM")]
		public DateTime LogDateTime { get; set; }

		/// <summary>Employee ID of who made the change.</summary>
		[Column("LOGBY")]
		public string LoggedBy { get; set; }

		[Column("LOGTEXT")]
		public string Text { get; set; }
	}

	public class ReviewLogCollection : ComponentCollection<IReviewLog>, IReviewLogCollection
	{
	}
}
