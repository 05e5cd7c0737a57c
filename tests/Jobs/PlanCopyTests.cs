using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Planning.Tests
{
	/// <summary>Plan copies (menu 6-9): assign a copy by number, check one out to the review's reviewer, change the
	/// review's copy, check it in, the copy's log, and check out another copy over the review's.</summary>
	public class PlanCopyTests : IClassFixture<Portal>
	{
		readonly Portal portal;
		public PlanCopyTests(Portal portal) { this.portal = portal; }

		long Count(string sql, params object[] values) { return Convert.ToInt64(portal.Scalar(sql, values)); }

		[Fact]
		public void AssignsACopyByItsNumberAndRefusesAnUnknownOne()
		{
			// Review 5 (PA-2024-002) has no copy; the application's copy 1 has the key 5.
			portal.Launch(6, "5");
			Assert.Contains("PlanPlanCopyAssign.aspx", portal.LastUrl);

			portal.Post("btOK", "ebCopyNo=9");
			Assert.Contains("Invalid Copy Number", portal.Page);
			Assert.Contains("PlanPlanCopyAssign.aspx", portal.LastUrl);
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM PLANCOPYREVIEW WHERE APPLANREVIEWKEY = 5"));

			// The picker puts the chosen copy's number into the box.
			portal.Post("ebCopyNo");
			Assert.Contains("PlanPlanCopyPopup.aspx", portal.LastUrl);
			portal.Post("btSelect", "PlanCopyGrid$sel=0");
			Assert.Contains("PlanPlanCopyAssign.aspx", portal.LastUrl);
			Assert.Contains("name=\"ebCopyNo\" id=\"ebCopyNo\" value=\"1\"", portal.Page);

			portal.Post("btOK");
			Assert.Contains("/Portal.axd", portal.LastUrl);
			Assert.Equal(5L, Count("SELECT PLANCOPYKEY FROM PLANCOPYREVIEW WHERE APPLANREVIEWKEY = 5"));
		}

		[Fact]
		public void ChecksOutChangesChecksInAndLogsACopy()
		{
			// Review 4 (PA-2024-001, PLANNER1) has no copy; checked-in copies 2 and 3 have the keys 3 and 4.
			portal.Launch(7, "4");
			Assert.Contains("PlanPlanCopyReviewerAssignCheckOut.aspx", portal.LastUrl);
			portal.Post("button1", "gPlanCopy$sel=0", "ebLocation=FRONT", "ebStatusDate=2024-05-01 09:00", "htmlComments=For the fire review");
			Assert.Contains("/Portal.axd", portal.LastUrl);
			Assert.Equal(3L, Count("SELECT PLANCOPYKEY FROM PLANCOPYREVIEW WHERE APPLANREVIEWKEY = 4"));
			Assert.Equal(1L, Count("SELECT COUNT(*) FROM PLANCOPY WHERE PLANCOPYKEY = 3 AND COPYSTATUS = 2 AND REVIEWER = 'PLANNER1' AND LOCATION = 'FRONT'"));
			Assert.Equal(1L, Count("SELECT COUNT(*) FROM PLANCOPYLOG WHERE PLANCOPYKEY = 3 AND COPYSTATUS = 2 AND LOCATION = 'FRONT' AND REVIEWER = 'PLANNER1' AND LOGCOMMENTS = @p0 AND LOGDTTM = '2024-05-01 09:00:00'", "For the fire review"));

			// Reviews 3 and 4 now hold copies 1 and 2: the picker offers the one checked-in copy left, copy 3, once.
			portal.Launch(6, "2");
			portal.Post("ebCopyNo");
			Assert.Single(Regex.Matches(portal.Page, "name=\"PlanCopyGrid\\$sel\""));
			Assert.Contains("></td><td>3</td>", portal.Page);

			// Change: every other copy of the application is offered (keys 2 and 4); the second is taken.
			portal.Launch(8, "4");
			Assert.Contains("PlanPlanCopyReassign.aspx", portal.LastUrl);
			portal.Post("btSave", "gPlanCopy$sel=1");
			Assert.Contains("/Portal.axd", portal.LastUrl);
			Assert.Equal(4L, Count("SELECT PLANCOPYKEY FROM PLANCOPYREVIEW WHERE APPLANREVIEWKEY = 4"));

			portal.Launch(9, "4", "3");
			Assert.Contains("PlanPlanCopyReviewerCheckIn.aspx", portal.LastUrl);
			portal.Post("button1", "ebLocation=PLANROOM", "ebStatusDate=2024-05-02 14:30", "htmlComments=Returned");
			Assert.Contains("/Portal.axd", portal.LastUrl);
			Assert.Equal(1L, Count("SELECT COUNT(*) FROM PLANCOPY WHERE PLANCOPYKEY = 3 AND COPYSTATUS = 1 AND LOCATION = 'PLANROOM' AND COPYSTATUSDTTM = '2024-05-02 14:30:00'"));
			Assert.Equal(1L, Count("SELECT COUNT(*) FROM PLANCOPYLOG WHERE PLANCOPYKEY = 3 AND COPYSTATUS = 1 AND LOCATION = 'PLANROOM' AND LOGCOMMENTS = 'Returned' AND LOGDTTM = '2024-05-02 14:30:00'"));

			// The log of copy key 3 (now the only checked-in copy offered to review 4), newest entry first.
			portal.Launch(7, "4");
			portal.Post("gPlanCopy|row|0");
			Assert.Contains("PlanPlanCopyLog.aspx", portal.LastUrl);
			int checkIn = portal.Page.IndexOf("Returned"), checkOut = portal.Page.IndexOf("For the fire review");
			Assert.True(checkIn > 0 && checkOut > checkIn, portal.Page);
			portal.Post("btClose");
			Assert.Contains("PlanPlanCopyReviewerAssignCheckOut.aspx", portal.LastUrl);

			// Review 3's copy (key 2, out to PLANNER1) is checked in where and when the other copy (key 4) is checked out.
			portal.Launch(7, "3");
			portal.Post("button1", "gPlanCopy$sel=1", "ebLocation=ARCHIVE", "ebStatusDate=2024-04-02 10:30");
			Assert.Contains("/Portal.axd", portal.LastUrl);
			Assert.Equal(1L, Count("SELECT COUNT(*) FROM PLANCOPY WHERE PLANCOPYKEY = 4 AND COPYSTATUS = 2 AND LOCATION = 'ARCHIVE'"));
			Assert.Equal(1L, Count("SELECT COUNT(*) FROM PLANCOPY WHERE PLANCOPYKEY = 2 AND COPYSTATUS = 1 AND LOCATION = 'ARCHIVE' AND COPYSTATUSDTTM = '2024-04-02 10:30:00'"));
			Assert.Equal(1L, Count("SELECT COUNT(*) FROM PLANCOPYLOG WHERE PLANCOPYKEY = 2 AND COPYSTATUS = 1 AND LOCATION = 'ARCHIVE' AND LOGDTTM = '2024-04-02 10:30:00'"));
		}
	}
}
