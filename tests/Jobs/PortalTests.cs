using Xunit;

namespace Planning.Tests
{
	/// <summary>The home page: menu, the reviewer's to-do list and its Record Results action; the pages nothing opens.</summary>
	public class PortalTests : IClassFixture<Portal>
	{
		readonly Portal portal;
		public PortalTests(Portal portal) { this.portal = portal; }

		[Fact]
		public void ToDoListShowsOnlyOpenReviewsOfTheReviewerAndRecordsOne()
		{
			string home = portal.Get("/Portal.axd");
			Assert.Contains("planner (PLANNER1)", home);
			Assert.Contains("Create a plan review", home);
			// Reviews 3, 4 (PA-2024-001) and 5 (PA-2024-002) are open and assigned to PLANNER1; review 7 is on an expired application.
			Assert.Contains("PA-2024-001", home);
			Assert.Contains("PA-2024-002", home);
			Assert.DoesNotContain("PA-2023-017", home);
			Assert.DoesNotContain("ZONE", home);
			// The Address column shows the compact address of the application (reviews 3 and 4 share theirs).
			Assert.Contains("221 High Street, Ashby", home);
			Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(home, "12 Harbour Road, Welton").Count);

			portal.Post("ToDo1|cmd|OnRecordResult", "ToDo1$sel=0");
			Assert.Contains("PlanReviewRecordResult.aspx?id=", portal.LastUrl);
		}

		[Fact]
		public void PagesWithNoAppletOpenFromTheirUrl()
		{
			Assert.Contains("tbPlanDeleteConfirm", portal.Get("/PlanReviewDeleteConfirm.aspx"));
			Assert.Contains("ddiCheckedIn", portal.Get("/PlanPlanCopyReviewerCheckOut.aspx"));
		}
	}
}
