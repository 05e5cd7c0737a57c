using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	/// <summary>The plan copy a review works from (PLANCOPYREVIEW); a review has one such link.</summary>
	public interface IPlanCopyReview : IComponent
	{
		IPlanCopy PlanCopy { get; set; }
		IReview Review { get; set; }
		Result AssignReview();
		Result ReassignReviewer();
		Result ReassignReviewPlanCopy(IPlanCopy current, IPlanCopy target, IPlanCopyLocation location);
	}

	public interface IPlanCopyReviewCollection : IComponentCollection, IEnumerable<IPlanCopyReview>
	{
		/// <summary>Filter: a review key.</summary>
		int Review { get; set; }
		/// <summary>Filter: a plan copy key.</summary>
		int PlanCopy { get; set; }
		IPlanCopyReview this[int index] { get; }
		Result Add(IPlanCopyReview item);
	}

	[Table("PLANCOPYREVIEW")]
	public class PlanCopyReview : Component, IPlanCopyReview
	{
		[Column("COPYREVIEWKEY", PrimaryKey = true)]
		public int PlanCopyReviewKey { get; set; }

		[Column("PLANCOPYKEY")]
		public IPlanCopy PlanCopy { get; set; }

		[Column("APPLANREVIEWKEY")]
		public IReview Review { get; set; }

		/// <summary>Links Review to PlanCopy; a link the review already has is moved to PlanCopy.</summary>
		public Result AssignReview()
		{
			if (PlanCopy.PlanCopyKey <= 1 || Review.ReviewKey <= 1)
				return new Result(3485007, ResultSeverity.Error, "A plan copy and a review are needed to assign the review.");
			PlanCopyReviewCollection links = new PlanCopyReviewCollection();
			links.Review = Review.ReviewKey;
			Result result = links.Load();
			if (result.HasFailed || result.IsNoDataFound)
				return Insert();
			links[0].PlanCopy = PlanCopy;
			return links[0].Update();
		}

		/// <summary>Saves the link after its PlanCopy was changed to the copy the review now works from.</summary>
		public Result ReassignReviewer()
		{
			Result result = PlanCopy.LoadByKey();
			if (result.IsSuccess && !result.IsNoDataFound)
				result = Update();
			else if (result.IsSuccess)
				result = new Result(3485007, ResultSeverity.Error, "The plan copy was not found.");
			return result;
		}

		/// <summary>Checks the current copy in at the location (when it is out) and moves the review to the target copy.</summary>
		public Result ReassignReviewPlanCopy(IPlanCopy current, IPlanCopy target, IPlanCopyLocation location)
		{
			Result result = Result.Success;
			if (current != null && current.PlanCopyKey > 1 && current.CopyStatus == CopyStatus.CheckedOut)
			{
				current.CurrentLocation.Code = location.Code;
				result = current.CheckInCopy();
			}
			if (result.IsSuccess)
			{
				PlanCopy = target;
				result = AssignReview();
			}
			return result;
		}
	}

	public class PlanCopyReviewCollection : ComponentCollection<IPlanCopyReview>, IPlanCopyReviewCollection
	{
		[Column("APPLANREVIEWKEY")]
		public int Review { get; set; }

		[Column("PLANCOPYKEY")]
		public int PlanCopy { get; set; }
	}
}
