using System;
using Xunit;

namespace Planning.Tests
{
	/// <summary>Review details: the detail viewer (menu 10) with its comments, save rights, and the detail log (menu 11).</summary>
	public class ReviewDetailTests : IClassFixture<Portal>
	{
		readonly Portal portal;
		public ReviewDetailTests(Portal portal) { this.portal = portal; }

		[Fact]
		public void DetailShowsItsFieldsAndCommentsAndSaveAndCloseStoresThemWithALogEntry()
		{
			portal.Get("/Portal.axd?signin=planner");
			// Seeded detail 2: a structural detail of review 3.
			string page = portal.Launch(10, "2");
			Assert.Contains("PlanReviewViewerDetail.aspx?id=", portal.LastUrl);
			Assert.Contains("value=\"Structural details\"", page);
			Assert.Contains("id=\"ebReviewNo\" value=\"3\"", page);
			Assert.DoesNotContain("disabled=\"disabled\">Save", page);

			page = portal.Post("tpViewerDetail|tbComment");
			Assert.Contains("Beam sizes to be confirmed by the engineer.</textarea>", page);

			portal.Post("btnSaveClose", "tbComment_c_hcComments=Beam sizes confirmed.");
			Assert.Equal("/Portal.axd", portal.LastUrl);
			Assert.Contains("The record was saved.", portal.Page);
			Assert.Equal("Beam sizes confirmed.", portal.Scalar("SELECT DETAILCOMMENTS FROM PLANREVIEWDETAIL WHERE REVIEWDETAILKEY = @p0", 2));
			Assert.Equal("PLANNER1", portal.Scalar("SELECT LOGBY FROM PLANREVIEWDETAILLOG WHERE REVIEWDETAILKEY = @p0 AND LOGACTION = @p1 AND LOGCOMMENTS = @p2",
				2, "Updated", "Beam sizes confirmed."));
		}

		[Fact]
		public void WithoutUpdateTheSaveButtonsAreDisabledAndWithoutViewTheCommentsAreHidden()
		{
			// The seeded viewer may view details but has no Update right on the status side.
			portal.Get("/Portal.axd?signin=viewer");
			string page = portal.Launch(10, "2");
			Assert.Contains("value=\"btnSave\" class=\"wx-button\" disabled=\"disabled\"", page);
			Assert.Contains("value=\"btnSaveClose\" class=\"wx-button\" disabled=\"disabled\"", page);
			Assert.Contains("tbComment_c_hcComments", portal.Post("tpViewerDetail|tbComment"));

			// No seeded user lacks View: take the viewer's status-side View grant away in this test's database.
			portal.Scalar("DELETE FROM USERGRANT WHERE USERID = @p0 AND PATH = @p1", "viewer", "CDR/Planning/Status Codes/Review/Review Detail/View");
			portal.Get("/Portal.axd?signin=viewer");
			page = portal.Launch(10, "2");
			Assert.Contains("disabled=\"disabled\">Save &amp; Close", page);
			page = portal.Post("tpViewerDetail|tbComment");
			Assert.Contains("id=\"tbComment\"", page);
			Assert.DoesNotContain("hcComments", page);
		}

		[Fact]
		public void DetailLogListsTheEntriesOfThatDetailOnly()
		{
			// A second detail (fire protection, on review 4) with a log entry of its own.
			portal.Scalar("INSERT INTO PLANREVIEWDETAIL (REVIEWDETAILKEY, APPLANREVIEWKEY, REVDETAILTYPEKEY, DETAILCOMMENTS) VALUES (@p0, @p1, @p2, @p3)",
				30, 4, 3, "Sprinklers in the stairwell.");
			portal.Scalar("INSERT INTO PLANREVIEWDETAILLOG (DETAILLOGKEY, REVIEWDETAILKEY, LOGDTTM, LOGBY, LOGACTION, LOGCOMMENTS) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
				30, 30, "2024-03-14 09:00:00", "INSPECTOR3", "Added", "Sprinklers in the stairwell.");

			string page = portal.Launch(11, "2");
			Assert.Contains("PlanReviewDetailLog.aspx?id=", portal.LastUrl);
			Assert.Contains("value=\"Structural details\"", page);
			Assert.Contains("<td>2024-03-12 10:30</td>", page);
			Assert.DoesNotContain("Sprinklers", page);
			Assert.DoesNotContain("INSPECTOR3", page);

			page = portal.Launch(11, "30");
			Assert.Contains("value=\"Fire protection details\"", page);
			Assert.Contains("<td>INSPECTOR3</td>", page);
			Assert.DoesNotContain("2024-03-12 10:30", page);

			portal.Post("btClose");
			Assert.Equal("/Portal.axd", portal.LastUrl);
		}
	}
}
