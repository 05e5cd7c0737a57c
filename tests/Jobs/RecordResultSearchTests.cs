using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Planning.Tests
{
	/// <summary>Find reviews awaiting a result and record them (menu 5, PlanReviewRecordResultSearchApplet on
	/// Portal/Search.aspx with PlanReviewRecordResultSearch.ascx). Seed: PLANNER1 waits on reviews 3, 4 (PA-2024-001),
	/// 5 (PA-2024-002) and 7 (PA-2023-017); 6 waits on REVIEWER2; 2 has a result. Menu 12 hands reviews picked on the map
	/// to the applet's OnRecordResultFromGIS.</summary>
	public class RecordResultSearchTests : IClassFixture<Portal>
	{
		const string Grid = "uccSearch_c_gPlanReviews", Search = "uccSearch_c_button1", RecordResults = "uccSearch_c_button2";
		const string ApplNo = "uccSearch_c_ebApplNo";
		readonly Portal portal;
		public RecordResultSearchTests(Portal portal) { this.portal = portal; }

		/// <summary>The review numbers of the search grid's rows, in order.</summary>
		List<int> Rows()
		{
			return Regex.Matches(portal.Page, Regex.Escape(Grid) + "\\$sel\" value=\"\\d+\"[^>]*/></td><td>(\\d+)</td>")
				.Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToList();
		}

		/// <summary>The grid row number of a review.</summary>
		string Select(int review)
		{
			return Grid + "$sel=" + Rows().IndexOf(review);
		}

		[Fact]
		public void SearchNarrowsAndRecordResultsOpensTheResultOrGroupPage()
		{
			portal.Launch(5);
			Assert.Contains("/Portal/Search.aspx?id=", portal.LastUrl);
			Assert.Equal(new[] { 3, 4, 5, 7 }, Rows());

			// The application number picker (PlanApplicationsPopupApplet) fills the box; the search narrows to it.
			portal.Post(ApplNo);
			Assert.Contains("/Portal/Search.aspx?id=Welririx.CDR.Planning.PlanApplicationsPopupApplet", portal.LastUrl);
			portal.Post("btSelect", "uccSearch_c_gPlanApplications$sel=0");
			Assert.Contains("value=\"PA-2024-001\"", portal.Page);
			portal.Post(Search);
			Assert.Equal(new[] { 3, 4 }, Rows());

			portal.Post(RecordResults);
			Assert.Contains("No reviews are selected in the grid.", portal.Page);
			Assert.Contains("/Portal/Search.aspx?id=", portal.LastUrl);

			portal.Post(RecordResults, Select(3), Select(4));
			Assert.Contains("/PlanReviewRecordResultGroup.aspx?id=", portal.LastUrl);
			Assert.Contains("PA-2024-001", portal.Page);

			// One review: its result page; after Save & Close the search runs again without it.
			portal.Launch(5);
			portal.Post(RecordResults, Select(5));
			Assert.Contains("/PlanReviewRecordResult.aspx?id=", portal.LastUrl);
			Assert.Contains("PA-2024-002", portal.Page);
			portal.Post("btnSaveClose", "tpgResults_c_ebReviewResult=APPR");
			Assert.Equal("APPR", portal.Scalar("SELECT RESULT FROM PLANREVIEW WHERE APPLANREVIEWKEY = 5"));
			Assert.Contains("/Portal/Search.aspx?id=", portal.LastUrl);
			Assert.Equal(new[] { 3, 4, 7 }, Rows());
		}

		[Fact]
		public void MapSelectionOpensTheResultPageForOneReviewAndTheGroupPageForTwo()
		{
			// Menu 12 stands in for the map: it hands the reviews typed in to OnRecordResultFromGIS.
			portal.Launch(12, "3");
			Assert.Contains("/PlanReviewRecordResult.aspx?id=", portal.LastUrl);
			Assert.Contains("PA-2024-001", portal.Page);
			portal.Launch(12, "3,4");
			Assert.Contains("/PlanReviewRecordResultGroup.aspx?id=", portal.LastUrl);
		}
	}
}
