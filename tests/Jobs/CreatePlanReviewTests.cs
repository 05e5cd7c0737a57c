using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Planning.Tests
{
	/// <summary>Creating a plan review from the portal menu (entry 1): type lookup, status screen, re-review, validation, type picker.</summary>
	public class CreatePlanReviewTests : IClassFixture<Portal>
	{
		readonly Portal portal;
		public CreatePlanReviewTests(Portal portal) { this.portal = portal; }

		long Count(string sql, params object[] values) { return Convert.ToInt64(portal.Scalar(sql, values)); }

		/// <summary>The review number the status screen shows.</summary>
		int CreatedReviewKey()
		{
			Assert.Contains("PlanningApplicationStatus.aspx?id=", portal.LastUrl);
			Match m = Regex.Match(portal.Page, "Successfully created Review #(\\d+)");
			Assert.True(m.Success, portal.Page);
			return int.Parse(m.Groups[1].Value);
		}

		[Fact]
		public void TypedCodeOfOneTypeSavesTheReviewAndShowsItsNumber()
		{
			portal.Launch(1);
			Assert.Contains("CreatePlanReview.aspx?id=", portal.LastUrl);
			portal.Post("btSave", "ebApplicationNumber=PA-2024-001", "ebReviewType=FIRE", "ebReviewActualTime=1.5");

			int key = CreatedReviewKey();
			// Review 4 is the application's first FIRE review, so this one is number 2.
			Assert.Equal(2L, Count("SELECT TYPENO FROM PLANREVIEW WHERE APPLANREVIEWKEY = @p0 AND APPLANKEY = 2 AND REVIEWTYPEKEY = 3", key));
			Assert.Equal(1L, Count("SELECT COUNT(*) FROM PLANREVIEW WHERE APPLANREVIEWKEY = @p0 AND ISSDTTM LIKE '2%' AND RESULT = ' '", key));

			// The status screen opens the viewer with the new review.
			portal.Post("btViewReview");
			Assert.Contains("PlanReviewViewer.aspx?id=", portal.LastUrl);
		}

		[Fact]
		public void ReReviewResultSchedulesTheFollowUpOnOkay()
		{
			portal.Launch(1);
			portal.Post("btSave", "ebApplicationNumber=PA-2024-001", "ebReviewType=BLDG", "ebReviewResult=REV");
			Assert.Contains("PlanReReview.aspx?id=", portal.LastUrl);

			// Cancel goes back to the form, where the looked-up description is filled in; nothing is saved.
			long before = Count("SELECT COUNT(*) FROM PLANREVIEW");
			portal.Post("btCancel");
			Assert.Contains("CreatePlanReview.aspx?id=", portal.LastUrl);
			Assert.Contains("id=\"ebReviewDescription\" value=\"Building plan review\"", portal.Page);
			Assert.Equal(before, Count("SELECT COUNT(*) FROM PLANREVIEW"));

			// Saving again opens the re-review page; its due date is required.
			portal.Post("btSave");
			Assert.Contains("PlanReReview.aspx?id=", portal.LastUrl);
			portal.Post("btOkay", "ebAssignedTo=REVIEWER2");
			Assert.Contains("Due date is required.", portal.Page);
			Assert.Equal(before, Count("SELECT COUNT(*) FROM PLANREVIEW"));

			portal.Post("btOkay", "ebAssignedTo=REVIEWER2", "ebDueDate=2030-05-01");
			int key = CreatedReviewKey();
			Assert.Equal(1L, Count("SELECT COUNT(*) FROM PLANREVIEW WHERE APPLANREVIEWKEY = @p0 AND RESULT = 'REV' AND RESULTBY = 'PLANNER1' AND SCHEDBY = 'PLANNER1' AND TYPENO = 3", key));
			// The follow-up: same type on the same application, the next number, assigned to the reviewer, due as entered.
			Assert.Equal(1L, Count("SELECT COUNT(*) FROM PLANREVIEW WHERE APPLANREVIEWKEY > @p0 AND APPLANKEY = 2 AND REVIEWTYPEKEY = 2 AND TYPENO = 4"
				+ " AND ASSIGNEDTO = 'REVIEWER2' AND ISASSIGNED = 1 AND SUSPDT LIKE '2030-05-01%' AND RESULT = ' '", key));
			// A result moves the application to its next process state.
			Assert.Equal(4L, Count("SELECT PROCSTATEKEY FROM PLANAPPLICATION WHERE APPLANKEY = 2"));
		}

		[Fact]
		public void TypedTypeChecksTheResultAgainstItsFilter()
		{
			long before = Count("SELECT COUNT(*) FROM PLANREVIEW");
			portal.Launch(1);
			// FIRE reviews may take APPR, REV and CLOSE only.
			portal.Post("btSave", "ebApplicationNumber=PA-2024-001", "ebReviewType=FIRE", "ebReviewResult=DENY");
			Assert.Contains("Invalid Review Result", portal.Page);
			// Commercial BLDG has no filter group, but ZZZ is no result at all.
			portal.Post("btSave", "ebApplicationNumber=PA-2024-002", "ebReviewType=BLDG", "ebReviewDescription=", "ebReviewResult=ZZZ");
			Assert.Contains("Invalid Review Result", portal.Page);
			Assert.Equal(before, Count("SELECT COUNT(*) FROM PLANREVIEW"));
		}

		[Fact]
		public void SaveAfterAFailedReReviewSaveIsValidatedAgain()
		{
			long before = Count("SELECT COUNT(*) FROM PLANREVIEW");
			portal.Launch(1);
			// OLDSTR expired: the review is refused only when it is added, after the re-review page.
			portal.Post("btSave", "ebApplicationNumber=PA-2024-001", "ebReviewType=OLDSTR", "ebReviewResult=REV");
			portal.Post("btOkay", "ebAssignedTo=REVIEWER2", "ebDueDate=2030-05-01");
			Assert.Contains("Invalid Review Type for this application.", portal.Page);
			portal.Post("btSave", "ebReviewType=FIRE", "ebReviewDescription=", "ebReviewResult=DENY");
			Assert.Contains("Invalid Review Result", portal.Page);
			Assert.Equal(before, Count("SELECT COUNT(*) FROM PLANREVIEW"));
		}

		[Fact]
		public void CorrectedApplicationNumberIsTheOneUsed()
		{
			portal.Launch(1);
			portal.Post("btSave", "ebApplicationNumber=PA-2024-001", "ebReviewType=XYZ");
			Assert.Contains("Invalid Review Type for this application.", portal.Page);
			portal.Post("btSave", "ebApplicationNumber=PA-2024-002", "ebReviewType=BLDG", "ebReviewDescription=");
			Assert.Equal(3L, Count("SELECT APPLANKEY FROM PLANREVIEW WHERE APPLANREVIEWKEY = @p0", CreatedReviewKey()));
		}

		[Fact]
		public void NegativeActualTimeIsRejectedAndNothingIsSaved()
		{
			long before = Count("SELECT COUNT(*) FROM PLANREVIEW");
			portal.Launch(1);
			portal.Post("btSave", "ebApplicationNumber=PA-2024-001", "ebReviewType=FIRE", "ebReviewActualTime=-2");
			Assert.Contains("CreatePlanReview.aspx?id=", portal.LastUrl);
			Assert.Contains("The actual time cannot be negative.", portal.Page);
			Assert.Equal(before, Count("SELECT COUNT(*) FROM PLANREVIEW"));
		}

		[Fact]
		public void CodeOfTwoTypesOpensThePickerAndTheChosenRowFillsTheCode()
		{
			portal.Launch(1);
			// PA-2024-002 is commercial: "*" matches its BLDG and ZONE types.
			portal.Post("btSave", "ebApplicationNumber=PA-2024-002", "ebReviewType=*");
			Assert.Contains("Portal/Search.aspx?id=", portal.LastUrl);
			Assert.Contains("Zoning review", portal.Page);
			Assert.DoesNotContain("Fire safety review", portal.Page);

			portal.Post("btSelect", "uccSearch_c_gReviewTypes$sel=1");
			Assert.Contains("CreatePlanReview.aspx?id=", portal.LastUrl);
			Assert.Contains("id=\"ebReviewType\" value=\"ZONE\"", portal.Page);
			Assert.Contains("id=\"ebReviewDescription\" value=\"Zoning review\"", portal.Page);

			// The application picker hands back the application number.
			portal.Post("ebApplicationNumber");
			Assert.Contains("Portal/Search.aspx?id=", portal.LastUrl);
			portal.Post("btSelect", "uccSearch_c_gPlanApplications$sel=0");
			Assert.Contains("id=\"ebApplicationNumber\" value=\"PA-2024-001\"", portal.Page);
		}
	}
}
