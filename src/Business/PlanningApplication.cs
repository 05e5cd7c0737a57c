using System;
using System.Data;
using Welririx.AssetManagement;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Property;

namespace Welririx.CDR.Planning
{
	public interface IPlanningApplicationBase
	{
		IPlanApplicationStatus PlanApplicationStatus { get; set; }
	}

	/// <summary>A planning application (PLANAPPLICATION): its reviews, plan copies and details.</summary>
	public interface IPlanningApplication : IPlanningApplicationBase, IComponent
	{
		int PlanningApplicationKey { get; set; }
		string ApplicationNumber { get; set; }
		IApplicationType ApplicationType { get; set; }
		IProcessState ProcessState { get; set; }
		IAddress Address { get; set; }
		IParcel Parcel { get; set; }
		IProperty Property { get; set; }
		IAsset Asset { get; set; }
		double LinearFromFeet { get; set; }
		double LinearToFeet { get; set; }
		DateTime? ExpireDateTime { get; set; }
		IReviewCollection Reviews { get; }
		IPlanCopyCollection PlanCopies { get; }
		IApplicationDetailCollection ApplicationDetails { get; }
		Result AddReview(IReview review);
		Result ProcessNextState();
	}

	[Table("PLANAPPLICATION")]
	public class PlanningApplication : Component, IPlanningApplication
	{
		/// <summary>Result code of a save against an application that does not exist.</summary>
		public const long ApplicationNotFoundCode = 3485003;

		[Column("APPLANKEY", PrimaryKey = true)]
		public int PlanningApplicationKey { get; set; }

		[Column("APNO", NaturalKey = true)]
		public string ApplicationNumber { get; set; }

		[Column("APTYPEKEY")]
		public IApplicationType ApplicationType { get; set; }

		[Column("STATUS")]
		public IPlanApplicationStatus PlanApplicationStatus { get; set; }

		[Column("PROCSTATEKEY")]
		public IProcessState ProcessState { get; set; }

		[Column("ADDRKEY")]
		public IAddress Address { get; set; }

		[Column("PARCELKEY")]
		public IParcel Parcel { get; set; }

		[Column("PROPERTYKEY")]
		public IProperty Property { get; set; }

		[Column("ASSETKEY")]
		public IAsset Asset { get; set; }

		[Column("LINEARFROMFT")]
		public double LinearFromFeet { get; set; }

		[Column("LINEARTOFT")]
		public double LinearToFeet { get; set; }

		/// <summary>Null when the application does not expire.</summary>
		[Column("EXPDTTM")]
		public DateTime? ExpireDateTime { get; set; }

		#region Values shown on the viewer's site and information tabs

		[Column("APLOC")]
		public string Location { get; set; }

		[Column("CALCVAL")]
		public decimal CalculatedValuation { get; set; }

		[Column("DECLVAL")]
		public decimal DeclaredValuation { get; set; }

		[Column("PLANAREA")]
		public double PlanningArea { get; set; }

		[Column("WORKTYPE")]
		public string WorkType { get; set; }

		[Column("NOOFPLANS")]
		public int NumberOfPlans { get; set; }

		[Column("NOOFPAGES")]
		public int NumberOfPages { get; set; }

		[Column("PRIORITY")]
		public string Priority { get; set; }

		[Column("OCCTYPE")]
		public string OccupancyType { get; set; }

		[Column("APCOMMENTS")]
		public string Comments { get; set; }

		#endregion

		[Children("APPLANKEY")]
		public IReviewCollection Reviews { get { return Children<IReviewCollection>("Reviews"); } }

		[Children("APPLANKEY")]
		public IPlanCopyCollection PlanCopies { get { return Children<IPlanCopyCollection>("PlanCopies"); } }

		[Children("APPLANKEY")]
		public IApplicationDetailCollection ApplicationDetails { get { return Children<IApplicationDetailCollection>("ApplicationDetails"); } }

		/// <summary>
		/// Adds a new review to this application: checks that its review type is valid for the
		/// application's type (fails with ReviewType.InvalidReviewTypeCode otherwise), gives it the
		/// next type number for that review type on this application and its issue date, and
		/// inserts it with its result, result-by and scheduled-by. The review gets its key.
		/// </summary>
		public Result AddReview(IReview review)
		{
			Result result = EnsureLoaded();
			if (result.HasFailed)
				return result;

			review.ReviewType.ApplicationType.ApplicationTypeKey = ApplicationType.ApplicationTypeKey;
			result = review.ReviewType.ValidateReviewType();
			if (result.HasFailed)
				return result;

			review.PlanningApplication = this;
			DataTable numbers = Query("SELECT IFNULL(MAX(TYPENO), 0) + 1 FROM PLANREVIEW WHERE APPLANKEY = @p0 AND REVIEWTYPEKEY = @p1",
				PlanningApplicationKey, review.ReviewType.ReviewTypeKey);
			review.ReviewTypeNumber = Convert.ToInt32(numbers.Rows[0][0]);

			DateTime now = ServerApplication.GetDateNow();
			if (review.IssuedDateTime == default(DateTime))
				review.IssuedDateTime = now;
			if (!PlanningUtil.IsBlank(review.ReviewResult.Code) && review.ResultDateTime == default(DateTime))
				review.ResultDateTime = now;

			result = review.Insert();
			if (result.IsSuccess)
				result += ((Review)review).AddLog("Review added.");
			return result;
		}

		/// <summary>
		/// Moves the application to the process state that follows its current one (by Sequence);
		/// an application at the last state stays there.
		/// </summary>
		public Result ProcessNextState()
		{
			Result result = EnsureLoaded();
			if (result.HasFailed)
				return result;

			ProcessStateCollection states = new ProcessStateCollection();
			result = states.Load();
			if (result.HasFailed)
				return result;

			int current = ProcessState.ProcessStateKey > 1 ? ProcessState.Sequence : int.MinValue;
			IProcessState next = null;
			foreach (IProcessState state in states)
			{
				if (state.Sequence > current && (next == null || state.Sequence < next.Sequence))
					next = state;
			}
			if (next == null)
				return Result.Success;

			ProcessState = next;
			return Update();
		}

		/// <summary>Loads the application by key, or by its number when it has no key yet.</summary>
		private Result EnsureLoaded()
		{
			if (IsLoaded)
				return Result.Success;

			Result result = PlanningApplicationKey > 1 ? LoadByKey() : LoadByID();
			if (result.IsNoDataFound)
				result = new Result(ApplicationNotFoundCode, ResultSeverity.Error, "Planning application " + ApplicationNumber + " was not found.");
			return result;
		}
	}
}
