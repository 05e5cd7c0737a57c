using System.Text.RegularExpressions;
using Xunit;

namespace Planning.Tests
{
	/// <summary>Record one review's result (PlanReviewRecordResult.aspx, its re-review and resolution pages).</summary>
	public class RecordResultTests : IClassFixture<Portal>
	{
		const string ResultBox = "tpgResults_c_ebReviewResult";
		readonly Portal portal;
		public RecordResultTests(Portal portal) { this.portal = portal; }

		object Result(int review) { return portal.Scalar("SELECT RESULT FROM PLANREVIEW WHERE APPLANREVIEWKEY = @p0", review); }

		/// <summary>The to-do grid row (its number) of a review, -1 when the list does not show it.</summary>
		static int ToDoRow(string home, int review)
		{
			Match m = Regex.Match(home, "value=\"ToDo1\\|zoom\\|(\\d+)\\|0\"[^>]*>" + review + "</button>");
			return m.Success ? int.Parse(m.Groups[1].Value) : -1;
		}

		[Fact]
		public void PlainResultIsRecordedFromTheToDoListAndAnInvalidOneIsRefused()
		{
			// Review 4 is a FIRE review: its filter group allows APPR, REV and CLOSE only.
			int row = ToDoRow(portal.Get("/Portal.axd"), 4);
			Assert.True(row >= 0);
			portal.Post("ToDo1|cmd|OnRecordResult", "ToDo1$sel=" + row);
			Assert.Contains("/PlanReviewRecordResult.aspx?id=", portal.LastUrl);
			Assert.Contains("FIRE", portal.Page);

			portal.Post("btnSaveClose", ResultBox + "=DENY");
			Assert.Contains("Invalid Review Result", portal.Page);
			Assert.Contains("/PlanReviewRecordResult.aspx?id=", portal.LastUrl);
			Assert.Equal(" ", Result(4));

			portal.Post("btnSaveClose", ResultBox + "=APPR");
			Assert.Contains("/Portal.axd", portal.LastUrl);
			Assert.Equal("APPR", Result(4));
			Assert.Equal("PLANNER1", portal.Scalar("SELECT RESULTBY FROM PLANREVIEW WHERE APPLANREVIEWKEY = 4"));
			Assert.IsType<string>(portal.Scalar("SELECT RESULTDTTM FROM PLANREVIEW WHERE APPLANREVIEWKEY = 4"));
			Assert.Equal(-1, ToDoRow(portal.Page, 4));
		}

		[Fact]
		public void ReReviewResultSchedulesTheFollowUpReview()
		{
			// Review 5: BLDG on commercial PA-2024-002 (no filter group, so every code is allowed).
			portal.Launch(3, "5");
			portal.Post("btnAssignReview", ResultBox + "=REV");
			Assert.Contains("/PlanReReview.aspx?id=", portal.LastUrl);

			portal.Post("btOkay", "ebAssignedTo=REVIEWER2", "ebDueDate=2024-05-01");
			Assert.Contains("/PlanReviewRecordResult.aspx?id=", portal.LastUrl);
			Assert.Equal("REV", Result(5));
			Assert.Equal(1L, portal.Scalar("SELECT COUNT(*) FROM PLANREVIEW WHERE APPLANKEY = 3 AND REVIEWTYPEKEY = 4 AND TYPENO = 2 AND ASSIGNEDTO = 'REVIEWER2' AND SUSPDT LIKE '2024-05-01%'"));
		}

		[Fact]
		public void ResolveResultResolvesTheOpenProblems()
		{
			// Review 3 has two open problems; CLOSE resolves them with the resolution asked for.
			portal.Launch(3, "3");
			portal.Post("btnAssignReview", ResultBox + "=CLOSE");
			Assert.Contains("/PlanReviewResolveInfo.aspx?id=", portal.LastUrl);

			portal.Post("btnOK", "EBResolution=FIXED");
			Assert.Contains("/PlanReviewRecordResult.aspx?id=", portal.LastUrl);
			Assert.Equal("CLOSE", Result(3));
			Assert.Equal(0L, portal.Scalar("SELECT COUNT(*) FROM PLANREVIEWPROBLEM WHERE APPLANREVIEWKEY = 3 AND TRIM(RESCODE) = ''"));
			Assert.Equal(2L, portal.Scalar("SELECT COUNT(*) FROM PLANREVIEWPROBLEM WHERE APPLANREVIEWKEY = 3 AND RESCODE = 'FIXED' AND RESOLVEDBY = 'PLANNER1'"));
		}

		[Fact]
		public void UnknownCodeAndReReviewWithoutDueDateAreRefused()
		{
			// Review 6: ZONE, a type with no filter group.
			portal.Launch(3, "6");
			portal.Post("btnAssignReview", ResultBox + "=ZZZ");
			Assert.Contains("Invalid Review Result", portal.Page);
			portal.Post("btnAssignReview", ResultBox + "=REV");
			portal.Post("btOkay", "ebAssignedTo=REVIEWER2", "ebDueDate=");
			Assert.Contains("Due date is required.", portal.Page);
			Assert.Equal(" ", Result(6));
		}

		[Fact]
		public void DeletesOnlyTheDetailsTheUserMayDelete()
		{
			// Review 6 and its application get a structural and a fire detail, a zoning and a heritage detail; the planner
			// may not delete structural (access item 10) nor heritage (21) details.
			portal.Scalar("INSERT INTO PLANREVIEWDETAIL (REVIEWDETAILKEY, APPLANREVIEWKEY, REVDETAILTYPEKEY, DETAILCOMMENTS) VALUES (31, 6, 2, ''), (32, 6, 3, '')");
			portal.Scalar("INSERT INTO PLANAPDETAIL (APDETAILKEY, APPLANKEY, APDETAILTYPEKEY, APDETAILCOMMENTS) VALUES (31, 3, 2, ''), (32, 3, 3, '')");
			portal.Scalar("UPDATE ACCESSITEM SET PATH = 'CDR/Locked/' || PATH WHERE ACCESSID IN (10, 21)");
			portal.Launch(3, "6");
			portal.Post("tpResultInfo|tpgReviewDetailsPage");
			portal.Post("tpgReviewDetailsPage_c_gridReviewDetails|delete", "tpgReviewDetailsPage_c_gridReviewDetails$sel=0", "tpgReviewDetailsPage_c_gridReviewDetails$sel=1");
			Assert.Equal("31", portal.Scalar("SELECT GROUP_CONCAT(REVIEWDETAILKEY) FROM PLANREVIEWDETAIL WHERE APPLANREVIEWKEY = 6"));
			portal.Post("tpResultInfo|tpgApplDetailsPage");
			portal.Post("tpgApplDetailsPage_c_gridApplicationDetails|delete", "tpgApplDetailsPage_c_gridApplicationDetails$sel=0", "tpgApplDetailsPage_c_gridApplicationDetails$sel=1");
			Assert.Contains("User does not have access to delete Heritage information application details.", portal.Page);
			Assert.Equal("32", portal.Scalar("SELECT GROUP_CONCAT(APDETAILKEY) FROM PLANAPDETAIL WHERE APPLANKEY = 3"));
		}

		[Fact]
		public void CancelClosesWithoutSaving()
		{
			portal.Launch(3, "6");
			portal.Post("btnClose", ResultBox + "=APPR");
			Assert.Contains("/Portal.axd", portal.LastUrl);
			Assert.Equal(" ", Result(6));
		}
	}
}
