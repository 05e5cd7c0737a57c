using Welririx.Core;
using Welririx.Search;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// The group record-result page's review picker: searches plan reviews with the SearchPlanReview
	/// form; Select hands the grid state, keyed by the review number, back to the caller.
	/// </summary>
	public class PlanReviewPopupApplet : SearchApplet
	{
		public PlanReviewPopupApplet()
		{
			DefaultTitle = "Search Plan Reviews";
		}

		/// <summary>
		/// As a popup when modal is true.
		/// </summary>
		public Result InitView(bool modal)
		{
			return InitView(modal, false, PagePath + "/SearchPlanReview.ascx");
		}
	}
}
