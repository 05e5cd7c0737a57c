using Welririx.Core;
using Welririx.Search;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Searches plan reviews with the SearchPlanReview form. Started from the portal menu it is a
	/// plain search; as a popup (the group record-result page's review picker) Select hands the
	/// grid state, keyed by the review number, back to the caller.
	/// </summary>
	public class PlanReviewPopupApplet : SearchApplet
	{
		public PlanReviewPopupApplet()
		{
			DefaultTitle = "Search Plan Reviews";
		}

		/// <summary>
		/// From the menu: the search form in the portal's window; nothing is searched until asked.
		/// </summary>
		public override Result InitView()
		{
			return InitView(false);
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
