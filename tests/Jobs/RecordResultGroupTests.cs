using System.Text.RegularExpressions;
using Xunit;

namespace Planning.Tests
{
	/// <summary>Record one result for several reviews (menu 4): the open problems of the group, the result code popup,
	/// resolving selected problems, the reviews the user may not record, the review picker.</summary>
	public class RecordResultGroupTests : IClassFixture<Portal>
	{
		readonly Portal portal;
		public RecordResultGroupTests(Portal portal) { this.portal = portal; }

		/// <summary>The row number of the grid row whose first column shows the text.</summary>
		string Row(string grid, string first)
		{
			Match m = Regex.Match(portal.Page, "name=\"" + Regex.Escape(grid) + "\\$sel\" value=\"(\\d+)\"[^>]*></td><td>" + Regex.Escape(first) + "</td>");
			Assert.True(m.Success, "no row " + first + " in " + grid + ": " + portal.Page);
			return grid + "$sel=" + m.Groups[1].Value;
		}

		string Result(int review) { return (string)portal.Scalar("SELECT RESULT FROM PLANREVIEW WHERE APPLANREVIEWKEY = @p0", review); }

		[Fact]
		public void ResolvesSelectedProblemsAndRecordsOneResultForTwoBuildingReviews()
		{
			portal.Get("/Portal.axd?signin=planner");
			// Reviews 3 (PA-2024-001) and 5 (PA-2024-002) are BLDG reviews; their open problems are 3, 4 and 6 (5 is waived).
			portal.Launch(4, "3,5");
			Assert.Contains("PlanReviewRecordResultGroup.aspx", portal.LastUrl);
			Assert.Contains("IBC-1004", portal.Page);
			Assert.Contains("IBC-1607", portal.Page);
			Assert.Contains("ZON-4.2", portal.Page);
			Assert.DoesNotContain("NFPA-13", portal.Page);

			// Resolve problems 3 and 4 through the resolve dialog.
			const string grid = "uccSwap_c_gReviewProblems";
			portal.Post("uccSwap_c_btResolveProblems", Row(grid, "3"), Row(grid, "4"));
			Assert.Contains("PlanReviewResolveInfo.aspx", portal.LastUrl);
			portal.Post("btnOK", "EBResolution=FIXED", "EBResolveDateTime=2024-05-02 10:00");
			Assert.Contains("PlanReviewRecordResultGroup.aspx", portal.LastUrl);
			Assert.Equal("FIXED", portal.Scalar("SELECT RESCODE FROM PLANREVIEWPROBLEM WHERE REVIEWPROBLEMKEY = 3"));
			Assert.Equal("2024-05-02 10:00:00", portal.Scalar("SELECT RESOLUTIONDT FROM PLANREVIEWPROBLEM WHERE REVIEWPROBLEMKEY = 4"));
			Assert.Equal(" ", portal.Scalar("SELECT RESCODE FROM PLANREVIEWPROBLEM WHERE REVIEWPROBLEMKEY = 6"));
			Assert.DoesNotContain("IBC-1004", portal.Page);
			Assert.Contains("ZON-4.2", portal.Page);

			// The popup offers the effective codes; REV is used by review 2, so it cannot be deleted, nor DENY along with it.
			portal.Post("ebRevResult");
			Assert.Contains("PlanReviewResultCodePopup.aspx", portal.LastUrl);
			Assert.Contains("Revisions required", portal.Page);
			Assert.DoesNotContain("OLDAPP", portal.Page);
			portal.Post("gReviewResult|delete", Row("gReviewResult", "DENY"), Row("gReviewResult", "REV"));
			Assert.Contains("The result code cannot be deleted because it is currently in use.", portal.Page);
			Assert.Equal(2L, portal.Scalar("SELECT COUNT(*) FROM PLANREVIEWRESULT WHERE RESULT IN ('DENY', 'REV')"));

			portal.Post("btSelect", Row("gReviewResult", "APPR"));
			Assert.Contains("PlanReviewRecordResultGroup.aspx", portal.LastUrl);
			Assert.Contains("value=\"APPR\"", portal.Page);
			portal.Post("nbSave");
			Assert.Contains("/Portal.axd", portal.LastUrl);
			Assert.Equal("APPR", Result(3));
			Assert.Equal("APPR", Result(5));
			Assert.Equal("PLANNER1", portal.Scalar("SELECT RESULTBY FROM PLANREVIEW WHERE APPLANREVIEWKEY = 5"));
		}

		[Fact]
		public void UnknownCodeAndReReviewWithoutDueDateAreRefused()
		{
			portal.Get("/Portal.axd?signin=planner");
			portal.Launch(4, "3,5");
			portal.Post("nbSave", "ebRevResult=ZZZ");
			Assert.Contains("do not allow result code (ZZZ)", portal.Page);
			Assert.Equal(0L, portal.Scalar("SELECT COUNT(*) FROM PLANREVIEW WHERE RESULT = 'ZZZ'"));

			portal.Launch(4, "7");
			portal.Post("nbSave", "ebRevResult=REV");
			portal.Post("btOkay", "ebAssignedTo=REVIEWER2", "ebDueDate=");
			Assert.Contains("Due date is required.", portal.Page);
			Assert.Equal(" ", Result(7));
		}

		[Fact]
		public void ReviewPickerSearchesReviewsAndTheChosenRowFillsTheBox()
		{
			portal.Get("/Portal.axd?signin=planner");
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

		[Fact]
		public void OffersOnlyTheTypesCodesAndSkipsAReviewTheUserMayNotRecord()
		{
			// Review 4 is the FIRE review: its filter group allows APPR, REV and CLOSE only.
			portal.Get("/Portal.axd?signin=planner");
			portal.Launch(4, "4");
			Assert.Contains("The selected reviews have no open problems.", portal.Page);
			portal.Post("ebRevResult");
			Assert.Contains("Closed, resolve problems", portal.Page);
			Assert.DoesNotContain("Denied", portal.Page);
			Assert.DoesNotContain("<td>RESOLV</td>", portal.Page);
			portal.Post("btClose");
			portal.Post("nbClose");
			Assert.Contains("/Portal.axd", portal.LastUrl);

			// A user who may record results for residential applications only: review 6 (commercial) is skipped.
			portal.Scalar("INSERT INTO USERS (USERID, EMPLOYEEID) VALUES ('resident', 'REVIEWER2')");
			portal.Scalar("INSERT INTO USERGRANT (USERID, PATH) VALUES ('resident', 'CDR/Planning/Application Types/RESIDENTIAL')");
			portal.Scalar("INSERT INTO USERGRANT (USERID, PATH) VALUES ('resident', 'CDR/Planning/Status Codes')");
			portal.Get("/Portal.axd?signin=resident");
			portal.Launch(4, "4,6");
			portal.Post("nbSave", "ebRevResult=APPR");
			Assert.Contains("/Portal.axd", portal.LastUrl);
			Assert.Contains("You do not have the rights to record results for review(s): 6", portal.Page);
			Assert.Equal("APPR", Result(4));
			Assert.Equal("REVIEWER2", portal.Scalar("SELECT RESULTBY FROM PLANREVIEW WHERE APPLANREVIEWKEY = 4"));
			Assert.Equal(" ", Result(6));
			portal.Get("/Portal.axd?signin=planner");
		}
	}
}
