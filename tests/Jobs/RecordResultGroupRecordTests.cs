using Xunit;

namespace Planning.Tests
{
	/// <summary>Record one result for several reviews (menu 4), on its own database: what is recorded with the result
	/// on each review (recorder, follow-up, added problems, auto-resolution).</summary>
	public class RecordResultGroupRecordTests : IClassFixture<Portal>
	{
		readonly Portal portal;
		public RecordResultGroupRecordTests(Portal portal) { this.portal = portal; }

		long Count(string sql) { return System.Convert.ToInt64(portal.Scalar(sql)); }

		[Fact]
		public void RecordsTheRecorderTheAddedProblemsAndTheAutoResolution()
		{
			// Reviews 3 and 5 have open problems (3, 4 and 6); the open problems grid has no row to open.
			portal.Launch(4, "3,4,5");
			Assert.Contains("IBC-1004", portal.Page);
			Assert.DoesNotContain("|row|", portal.Page);
			portal.Post("nbAddedProblems");
			portal.Post("uccSwap_c_gRevCodeViols|add");
			portal.Post("btSave", "ebCodeViol=NFPA-13");
			portal.Post("nbSave", "ebRevResult=REV");
			portal.Post("btOkay", "ebAssignedTo=REVIEWER2", "ebDueDate=2030-01-01");
			Assert.Equal(3L, Count("SELECT COUNT(*) FROM PLANREVIEW WHERE APPLANREVIEWKEY IN (3, 4, 5) AND RESULT = 'REV' AND RESULTBY = 'PLANNER1'"));
			Assert.Equal(3L, Count("SELECT COUNT(*) FROM PLANREVIEW WHERE APPLANREVIEWKEY > 7 AND SCHEDBY = 'PLANNER1' AND ASSIGNEDTO = 'REVIEWER2'"));
			Assert.Equal(3L, Count("SELECT COUNT(*) FROM PLANREVIEWPROBLEM WHERE APPLANREVIEWKEY IN (3, 4, 5) AND CODEVIOL = 'NFPA-13' AND TRIM(RESCODE) = ''"));

			// RESOLV carries its own resolution code, AUTO: every open problem of the reviews takes it.
			portal.Launch(4, "3,5");
			portal.Post("nbSave", "ebRevResult=RESOLV");
			Assert.Equal(5L, Count("SELECT COUNT(*) FROM PLANREVIEWPROBLEM WHERE APPLANREVIEWKEY IN (3, 5) AND RESCODE = 'AUTO' AND RESOLVEDBY = 'PLANNER1'"));
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM PLANREVIEWPROBLEM WHERE APPLANREVIEWKEY IN (3, 5) AND TRIM(RESCODE) = ''"));
		}
	}
}
