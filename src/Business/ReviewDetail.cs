using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	public interface IReviewDetailBase
	{
		IReview Review { get; set; }
		IReviewDetailType ReviewDetailType { get; set; }
	}

	/// <summary>A detail recorded on a review (PLANREVIEWDETAIL); changes are logged in PLANREVIEWDETAILLOG.</summary>
	public interface IReviewDetail : IReviewDetailBase, IComponent
	{
		int ReviewDetailKey { get; set; }
		Result AddReviewDetail();
		Result UpdateReviewDetail();
		Result RemoveAgencyChildren();
	}

	public interface IReviewDetailCollection : IComponentCollection, IEnumerable<IReviewDetail>
	{
		Result Add(IReviewDetail item);
	}

	[Table("PLANREVIEWDETAIL")]
	public class ReviewDetail : Component, IReviewDetail
	{
		[Column("REVIEWDETAILKEY", PrimaryKey = true)]
		public int ReviewDetailKey { get; set; }

		[Column("APPLANREVIEWKEY")]
		public IReview Review { get; set; }

		[Column("REVDETAILTYPEKEY")]
		public IReviewDetailType ReviewDetailType { get; set; }

		[Column("DETAILCOMMENTS")]
		public string Comments { get; set; }

		/// <summary>Inserts the detail of ReviewDetailType on Review, loads it back and logs it.</summary>
		public Result AddReviewDetail()
		{
			if (Review.ReviewKey <= 1 || ReviewDetailType.ReviewDetailTypeKey <= 1)
				return new Result(3485005, ResultSeverity.Error, "A review detail needs a review and a detail type.");
			Result result = Insert();
			if (result.IsSuccess)
				result += LoadByKey();
			if (result.IsSuccess)
				result += ReviewDetailLog.Add(this, "Added");
			return result;
		}

		/// <summary>Saves the detail and logs the change with its comments.</summary>
		public Result UpdateReviewDetail()
		{
			Result result = Update();
			if (result.IsSuccess)
				result += ReviewDetailLog.Add(this, "Updated");
			return result;
		}

		/// <summary>
		/// Drops agency extension data held for this detail before the viewer moves to another
		/// one. Planning keeps no extension data of its own, so there is nothing to drop.
		/// </summary>
		public Result RemoveAgencyChildren()
		{
			return Result.Success;
		}
	}

	public class ReviewDetailCollection : ComponentCollection<IReviewDetail>, IReviewDetailCollection
	{
	}
}
