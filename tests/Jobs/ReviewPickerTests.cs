using Xunit;

namespace Planning.Tests
{
	/// <summary>The group page's review picker (PlanReviewPopupApplet on Portal/Search.aspx with SearchPlanReview.ascx),
	/// opened by the group page's "Find a review" box (OnPlanReviewPopup).</summary>
	public class ReviewPickerTests : IClassFixture<Portal>
	{
		readonly Portal portal;
		public ReviewPickerTests(Portal portal) { this.portal = portal; }

		[Fact]
		public void SearchesReviewsAndTheChosenRowFillsTheGroupPagesBox()
		{
			portal.Launch(4, "3,5");
			portal.Post("ebPlanReview");
			Assert.Contains("/Portal/Search.aspx?id=Welririx.CDR.Planning.PlanReviewPopupApplet", portal.LastUrl);

			// PA-2024-002 has reviews 5 (BLDG) and 6 (ZONE).
			portal.Post("uccSearch_c_button1", "uccSearch_c_ebApNumber=PA-2024-002");
			Assert.Contains("<td>6</td><td>PA-2024-002</td><td>ZONE</td>", portal.Page);
			Assert.DoesNotContain("PA-2024-001", portal.Page);

			portal.Post("btSelect", "uccSearch_c_gPlanReviews$sel=1");
			Assert.Contains("/PlanReviewRecordResultGroup.aspx?id=", portal.LastUrl);
			Assert.Contains("id=\"ebPlanReview\" value=\"6\"", portal.Page);
		}
	}
}
