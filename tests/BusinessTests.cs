/*
 * Exercises the Planning business objects against the database that the Store holds. xUnit builds
 * a new instance of this class for each test, so each test gets its own Store, which Dispose
 * releases afterwards. Objects come from store.Load or store.New and are changed in memory before
 * the business call runs. The tests check the Result, then read the stored rows through the static
 * Store.Value and Store.Count. A failing call is expected to leave those counts unchanged.
 */
using System;
using System.Data;
using Welririx.CDR.Planning;
using Welririx.Core;
using Welririx.Resources;
using Xunit;

namespace Planning.Tests
{
	/// <summary>The rules of the Planning business components, each test on a fresh seeded database (seed: src/App_Data/seed.sql).</summary>
	public class BusinessTests : IDisposable
	{
		/// <summary>
		/// Only Load and New go through this instance; the static Value and Count helpers read the
		/// same data.
		/// </summary>
		readonly Store store = new Store();

		public void Dispose()
		{
			store.Dispose();
		}

		/// <summary>
		/// Converts the single value of a one-row query to a string, such as the RESULT code of a
		/// review.
		/// </summary>
		static string Text(string sql, params object[] values)
		{
			return Convert.ToString(Store.Value(sql, values));
		}

		/// <summary>
		/// Returns a long, so key and status columns compare with literals such as 4L whatever
		/// integer type the column reads back as.
		/// </summary>
		static long Number(string sql, params object[] values)
		{
			return Convert.ToInt64(Store.Value(sql, values));
		}

		/// <summary>
		/// Passes the Description as the assert message, so a failed call reports its own reason.
		/// </summary>
		static void Succeeds(Result result)
		{
			Assert.True(result.IsSuccess, result.Description);
		}

		#region Adding a review and moving the application on

		[Theory]
		[InlineData("ZONE")]   // a type of the commercial application type
		[InlineData("OLDSTR")] // a residential type that has expired
		public void AddReview_OfATypeNotValidForTheApplication_FailsWith3485004(string typeCode)
		{
			IPlanningApplication application = store.Load<IPlanningApplication>(2);
			IReview review = store.New<IReview>();
			review.ReviewType.Code = typeCode;

			// The count of 6 is the same total the result tests assert, so a refused type adds no
			// review row.
			Result result = application.AddReview(review);

			Assert.True(result.HasFailed);
			Assert.Equal(3485004L, result.Code);
			Assert.Equal(6L, Store.Count("FROM PLANREVIEW"));
		}

		[Fact]
		public void ProcessNextState_MovesToTheNextStateAndStaysAtTheLast()
		{
			IPlanningApplication application = store.Load<IPlanningApplication>(2);
			// Application 2 moves to state 4, then 5; the third call still succeeds but the state
			// stays at 5.
			foreach (long expected in new[] { 4L, 5L, 5L })
			{
				Succeeds(application.ProcessNextState());
				Assert.Equal(expected, Number("SELECT PROCSTATEKEY FROM PLANAPPLICATION WHERE APPLANKEY = 2"));
			}
		}

		#endregion

		#region Recording a result

		[Fact]
		public void RecordReviewResult_WithEmptyHolders_SchedulesAndResolvesNothing()
		{
			IReview review = store.Load<IReview>(3);
			review.ReviewResult.Code = "APPR";

			// Holders that are new and have no codes set: the result code is still written, but no
			// follow-up review is added and both problems of review 3 keep the blank resolution
			// code.
			Succeeds(review.RecordReviewResult(store.New<IReview>(), store.New<IReviewProblem>()));

			Assert.Equal("APPR", Text("SELECT RESULT FROM PLANREVIEW WHERE APPLANREVIEWKEY = 3"));
			Assert.Equal(6L, Store.Count("FROM PLANREVIEW"));
			Assert.Equal(2L, Store.Count("FROM PLANREVIEWPROBLEM WHERE APPLANREVIEWKEY = 3 AND RESCODE = ' '"));
		}

		[Fact]
		public void RecordReviewResult_GroupForm_CopiesTheSharedResultAndFollowsTheFlags()
		{
			IReview shared = store.New<IReview>();
			shared.ReviewResult.Code = "CLOSE";
			shared.ResultBy.EmployeeID = "REVIEWER2";
			shared.Comments = "Closed with the group.";
			IReviewProblem resolution = store.New<IReviewProblem>();
			resolution.Resolution.Code = "FIXED";
			IReview reReview = store.New<IReview>();
			reReview.AssignedTo.EmployeeID = "REVIEWER2";

			// With these flags both problems of review 3 get FIXED, but the total stays at 6, so
			// no row is added from the reReview holder.
			Succeeds(store.Load<IReview>(3).RecordReviewResult(shared, resolution, reReview, true, false));

			DataRow row = Welririx.Core.Data.Database.Query("SELECT RESULT, RESULTBY, COMMENTS FROM PLANREVIEW WHERE APPLANREVIEWKEY = 3").Rows[0];
			Assert.Equal("CLOSE", row["RESULT"]);
			Assert.Equal("REVIEWER2", row["RESULTBY"]);
			Assert.Equal("Closed with the group.", row["COMMENTS"]);
			Assert.Equal(2L, Store.Count("FROM PLANREVIEWPROBLEM WHERE APPLANREVIEWKEY = 3 AND RESCODE = 'FIXED'"));
			Assert.Equal(6L, Store.Count("FROM PLANREVIEW"));
		}

		#endregion

		#region Plan copies and their links to reviews

		[Fact]
		public void ReassignAndCheckOutToReviewer_WithoutAReviewer_Fails()
		{
			// The new employee has no ID: the copy keeps status 1 and no log row is written.
			Result result = store.Load<IPlanCopy>(3).ReassignAndCheckOutToReviewer(store.New<IEmployee>());

			Assert.True(result.HasFailed);
			Assert.Equal(1L, Number("SELECT COPYSTATUS FROM PLANCOPY WHERE PLANCOPYKEY = 3"));
			Assert.Equal(0L, Store.Count("FROM PLANCOPYLOG WHERE PLANCOPYKEY = 3"));
		}

		[Theory]
		[InlineData(3, 4)] // review 3 works from copy 2: its link moves
		public void AssignReview_LeavesTheReviewWithOneLinkToTheCopy(int reviewKey, int copyKey)
		{
			IPlanCopyReview link = store.New<IPlanCopyReview>();
			link.Review = store.Load<IReview>(reviewKey);
			link.PlanCopy = store.Load<IPlanCopy>(copyKey);

			Succeeds(link.AssignReview());

			// Checks the count before the key, so a duplicate link cannot pass by matching the
			// first row only.
			Assert.Equal(1L, Store.Count("FROM PLANCOPYREVIEW WHERE APPLANREVIEWKEY = @p0", reviewKey));
			Assert.Equal(copyKey, Number("SELECT PLANCOPYKEY FROM PLANCOPYREVIEW WHERE APPLANREVIEWKEY = @p0", reviewKey));
		}

		[Theory]
		[InlineData(99, false, 2)] // no such copy: the link stays
		public void ReassignReviewer_MovesTheLinkToTheCopyNowNamed(int copyKey, bool succeeds, int storedCopyKey)
		{
			IPlanCopyReviewCollection links = store.New<IPlanCopyReviewCollection>();
			links.Review = 3;
			Succeeds(links.Load());
			// Key 99 names no copy, so the reassign fails and the stored link still points at copy
			// 2.
			links[0].PlanCopy.PlanCopyKey = copyKey;

			Assert.Equal(succeeds, links[0].ReassignReviewer().IsSuccess);
			Assert.Equal(storedCopyKey, Number("SELECT PLANCOPYKEY FROM PLANCOPYREVIEW WHERE APPLANREVIEWKEY = 3"));
		}

		[Fact]
		public void ReassignReviewPlanCopy_ChecksTheCurrentCopyInAtTheLocationAndMovesTheLink()
		{
			IPlanCopyReviewCollection links = store.New<IPlanCopyReviewCollection>();
			links.Review = 3;
			Succeeds(links.Load());
			IPlanCopyLocation archive = store.New<IPlanCopyLocation>();
			archive.Code = "ARCHIVE";

			// Copy 2 is the current copy, copy 4 the new one, and ARCHIVE the location where copy
			// 2 is checked in.
			Succeeds(links[0].ReassignReviewPlanCopy(store.Load<IPlanCopy>(2), store.Load<IPlanCopy>(4), archive));

			Assert.Equal(1L, Store.Count("FROM PLANCOPY WHERE PLANCOPYKEY = 2 AND COPYSTATUS = 1 AND LOCATION = 'ARCHIVE'"));
			Assert.Equal(4L, Number("SELECT PLANCOPYKEY FROM PLANCOPYREVIEW WHERE APPLANREVIEWKEY = 3"));
		}

		#endregion

		#region Details

		[Fact]
		public void AddReviewDetail_WithoutADetailType_Fails()
		{
			IReviewDetail detail = store.New<IReviewDetail>();
			detail.Review.ReviewKey = 4;

			Assert.True(detail.AddReviewDetail().HasFailed);
			// The refused detail leaves the single stored detail row as it was.
			Assert.Equal(1L, Store.Count("FROM PLANREVIEWDETAIL"));
		}

		[Fact]
		public void AddApplicationDetail_AddsAndLoadsBackTheDetail()
		{
			IApplicationDetail detail = store.New<IApplicationDetail>();
			detail.PlanningApplication.PlanningApplicationKey = 2;
			detail.ApplicationDetailType.ApplicationDetailTypeKey = 3;

			Succeeds(detail.AddApplicationDetail());

			// The key and the type description are read back into the object by the add call
			// itself.
			Assert.True(detail.ApplicationDetailKey > 2);
			Assert.Equal("Heritage information", detail.ApplicationDetailType.Description);
			Assert.Equal(1L, Store.Count("FROM PLANAPDETAIL WHERE APPLANKEY = 2 AND APDETAILTYPEKEY = 3"));
		}

		#endregion

		#region Bulk problem update

		/// <summary>
		/// Sets version C in memory only, on problems 3 and 4 in that order; nothing is saved here.
		/// </summary>
		IReviewProblemCollection ProblemsWithVersionC()
		{
			IReviewProblemCollection problems = store.New<IReviewProblemCollection>();
			foreach (int key in new[] { 3, 4 })
			{
				IReviewProblem problem = store.Load<IReviewProblem>(key);
				problem.ResolutionVersion = "C";
				problems.Add(problem);
			}
			return problems;
		}

		[Fact]
		public void ManageBulkUpdateReviewProblems_WhenOneSaveFails_SavesNone()
		{
			// This SQLite trigger aborts any update to problem 4. No row with version C left
			// afterwards shows that the save of problem 3 was undone as well.
			Welririx.Core.Data.Database.Execute("CREATE TRIGGER REFUSE4 BEFORE UPDATE ON PLANREVIEWPROBLEM WHEN NEW.REVIEWPROBLEMKEY = 4 BEGIN SELECT RAISE(ABORT, 'refused'); END");

			Assert.True(ProblemsWithVersionC().ManageBulkUpdateReviewProblems().HasFailed);
			Assert.Equal(0L, Store.Count("FROM PLANREVIEWPROBLEM WHERE RESOLUTIONVER = 'C'"));
		}

		#endregion
	}
}
