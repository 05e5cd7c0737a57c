using Xunit;

namespace Planning.Tests
{
	/// <summary>Viewing a plan review (PlanReviewViewer.aspx): header, tabs by the user's rights, attachments, the site tab
	/// without the asset licence, next, review details, edit and save, Record Results from the history tab, the application link.</summary>
	public class PlanReviewViewerTests : IClassFixture<Portal>
	{
		readonly Portal portal;
		public PlanReviewViewerTests(Portal portal) { this.portal = portal; }

		/// <summary>Signs the session in as the user and opens review 3 (BLDG #2 of PA-2024-001) from the menu.</summary>
		string OpenReview3As(string user)
		{
			portal.Get("/Portal.axd?signin=" + user);
			portal.Launch(2, "3");
			Assert.Contains("PlanReviewViewer.aspx?id=", portal.LastUrl);
			return portal.LastUrl;
		}

		static string Box(string id, string value)
		{
			return "id=\"" + id + "\" value=\"" + value + "\"";
		}

		[Fact]
		public void HeaderShowsTheReviewAndOnlyTheTabsTheUserMaySee()
		{
			OpenReview3As("planner");
			Assert.Contains(Box("ebReviewNo", "3"), portal.Page);
			Assert.Contains(Box("ebReviewType", "BLDG"), portal.Page);
			Assert.Contains(Box("ebReviewTypeNo", "2"), portal.Page);
			Assert.Contains("tpApplInfo|tpgPlanTracking", portal.Page);
			Assert.Contains("tpApplInfo|tabHistory", portal.Page);
			Assert.Contains("value=\"mcPlanRecordResults\"", portal.Page);

			// The viewer has no Plan Copy tab right and no Action Menu right.
			OpenReview3As("viewer");
			Assert.Contains(Box("ebReviewNo", "3"), portal.Page);
			Assert.DoesNotContain("tpApplInfo|tpgPlanTracking", portal.Page);
			Assert.Contains("tpApplInfo|tabHistory", portal.Page);
			Assert.DoesNotContain("value=\"mcPlanRecordResults\"", portal.Page);
		}

		[Fact]
		public void AttachmentsShowTheirFilesAndNothingOpensTheAssetViewerWithoutTheLicence()
		{
			OpenReview3As("planner");
			portal.Post("tpApplInfo|tabPage6");
			Assert.Contains("site-plan.pdf - Site plan, revision B", portal.Page);

			// Review 5's application is on asset RD-017; the licence stand-in refuses, so the Site tab offers no way to it.
			portal.Launch(2, "5");
			portal.Post("tpApplInfo|tabPage3");
			Assert.Contains("tabPage3_c_tbAddress", portal.Page);
			Assert.DoesNotContain("Asset", portal.Page, System.StringComparison.OrdinalIgnoreCase);
		}

		[Fact]
		public void NextShowsTheNextReviewOfTheToDoList()
		{
			portal.Get("/Portal.axd?signin=planner");
			// The to-do list is sorted by due date: reviews 5, 3, 4.
			portal.Post("ToDo1|zoom|0|0");
			Assert.Contains(Box("ebReviewNo", "5"), portal.Page);
			portal.Post("btNext");
			Assert.Contains(Box("ebReviewNo", "3"), portal.Page);
			Assert.Contains(Box("ebReviewType", "BLDG"), portal.Page);
		}

		[Fact]
		public void ReviewDetailIsAddedThroughThePopupAndDeletedAndAnEditIsSaved()
		{
			// The planner may not delete structural (access item 10) nor heritage (21) details; PA-2024-001 gets a heritage detail.
			portal.Scalar("UPDATE ACCESSITEM SET PATH = 'CDR/Locked/' || PATH WHERE ACCESSID IN (10, 21)");
			portal.Scalar("INSERT INTO PLANAPDETAIL (APDETAILKEY, APPLANKEY, APDETAILTYPEKEY, APDETAILCOMMENTS) VALUES (30, 2, 3, 'Listed facade.')");
			OpenReview3As("planner");
			portal.Post("tpApplInfo|tpgReviewDetailsPage");
			portal.Post("tpgReviewDetailsPage_c_gridReviewDetails|add");
			Assert.Contains("PlanReviewDetailsPopup.aspx", portal.LastUrl);
			portal.Post("button1", "ReviewDetailTypeGrid$sel=1");
			Assert.Contains("PlanReviewViewer.aspx", portal.LastUrl);
			Assert.Contains("Fire protection details", portal.Page);
			Assert.Equal(1L, portal.Scalar("SELECT COUNT(*) FROM PLANREVIEWDETAIL WHERE APPLANREVIEWKEY = @p0 AND REVDETAILTYPEKEY = @p1", 3, 3));
			Assert.Equal(1L, portal.Scalar("SELECT COUNT(*) FROM PLANREVIEWDETAILLOG L JOIN PLANREVIEWDETAIL D ON D.REVIEWDETAILKEY = L.REVIEWDETAILKEY WHERE D.REVDETAILTYPEKEY = 3 AND L.LOGACTION = 'Added' AND L.LOGBY = 'PLANNER1'"));

			// Of the two rows chosen, only the fire protection detail may be deleted.
			portal.Post("tpgReviewDetailsPage_c_gridReviewDetails|delete", "tpgReviewDetailsPage_c_gridReviewDetails$sel=0", "tpgReviewDetailsPage_c_gridReviewDetails$sel=1");
			Assert.DoesNotContain("<td>Fire protection details", portal.Page);
			Assert.Contains("User does not have access to delete Structural details inspection details.", portal.Page);
			Assert.Equal(0L, portal.Scalar("SELECT COUNT(*) FROM PLANREVIEWDETAIL WHERE APPLANREVIEWKEY = @p0 AND REVDETAILTYPEKEY = @p1", 3, 3));
			Assert.Equal(1L, portal.Scalar("SELECT COUNT(*) FROM PLANREVIEWDETAIL WHERE REVIEWDETAILKEY = 2"));

			// Likewise the application's zoning detail goes and its heritage detail stays.
			portal.Post("tpApplInfo|tpgApplDetailsPage");
			portal.Post("tpgApplDetailsPage_c_gridApplicationDetails|delete", "tpgApplDetailsPage_c_gridApplicationDetails$sel=0", "tpgApplDetailsPage_c_gridApplicationDetails$sel=1");
			Assert.Contains("User does not have access to delete Heritage information application details.", portal.Page);
			Assert.Equal("30", portal.Scalar("SELECT GROUP_CONCAT(APDETAILKEY) FROM PLANAPDETAIL WHERE APPLANKEY = 2"));

			portal.Post("tpApplInfo|tabPage1");
			portal.Post("btEdit");
			portal.Post("btSave", "tabPage1_c_ebReviewComments=Checked against revision C.");
			Assert.Contains("The record was saved.", portal.Page);
			Assert.Equal("Checked against revision C.", portal.Scalar("SELECT COMMENTS FROM PLANREVIEW WHERE APPLANREVIEWKEY = @p0", 3));
		}

		[Fact]
		public void HistoryRecordsResultsOfOneOrSeveralReviewsAndTheApplicationLinkOpensTheApplication()
		{
			string viewer = OpenReview3As("planner");
			// The history lists the reviews of PA-2024-001: 2, 3, 4.
			portal.Post("tpApplInfo|tabHistory");
			portal.Post("tabHistory_c_recordResultsLink", "tabHistory_c_historyGrid$sel=2");
			Assert.Contains("PlanReviewRecordResult.aspx", portal.LastUrl);
			Assert.Contains("FIRE", portal.Page);

			portal.Get(viewer);
			portal.Post("tabHistory_c_recordResultsLink", "tabHistory_c_historyGrid$sel=1", "tabHistory_c_historyGrid$sel=2");
			Assert.Contains("PlanReviewRecordResultGroup.aspx", portal.LastUrl);

			portal.Get(viewer);
			portal.Post("tpApplInfo|tabPage2");
			portal.Post("tabPage2_c_tbApplication");
			Assert.Contains("PlanApplicationViewer.aspx", portal.LastUrl);
			Assert.Contains("PA-2024-001", portal.Page);
		}
	}
}
