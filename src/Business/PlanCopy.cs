using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;

namespace Welririx.CDR.Planning
{
	/// <summary>A numbered paper copy of an application's plans (PLANCOPY), checked in at a location or out to a reviewer.</summary>
	public interface IPlanCopy : IComponent
	{
		int PlanCopyKey { get; set; }
		int CopyNumber { get; set; }
		CopyStatus CopyStatus { get; set; }
		DateTime CopyStatusDateTime { get; set; }
		IPlanCopyLocation CurrentLocation { get; set; }
		DateTime CurrentLocationDateTime { get; set; }
		IEmployee Reviewer { get; set; }
		/// <summary>Comments for the log entry of the next check-in or check-out (not stored on the copy).</summary>
		string LogComments { get; set; }
		Result CheckInCopy();
		Result ReassignAndCheckOutToReviewer(IEmployee reviewer);
	}

	public interface IPlanCopyCollection : IComponentCollection, IEnumerable<IPlanCopy>
	{
		Result Add(IPlanCopy item);
	}

	[Table("PLANCOPY")]
	public class PlanCopy : Component, IPlanCopy
	{
		private string logComments = "";

		[Column("PLANCOPYKEY", PrimaryKey = true)]
		public int PlanCopyKey { get; set; }

		[Column("APPLANKEY")]
		public int PlanningApplicationKey { get; set; }

		[Column("COPYNO")]
		public int CopyNumber { get; set; }

		[Column("COPYSTATUS")]
		public CopyStatus CopyStatus { get; set; }

		[Column("COPYSTATUSDTTM")]
		public DateTime CopyStatusDateTime { get; set; }

		[Column("LOCATION")]
		public IPlanCopyLocation CurrentLocation { get; set; }

		[Column("LOCDTTM")]
		public DateTime CurrentLocationDateTime { get; set; }

		[Column("REVIEWER")]
		public IEmployee Reviewer { get; set; }

		public string LogComments
		{
			get { return logComments; }
			set { logComments = value ?? ""; }
		}

		/// <summary>Checks the copy in at CurrentLocation and CurrentLocationDateTime and logs it with LogComments.</summary>
		public Result CheckInCopy()
		{
			CopyStatusDateTime = CurrentLocationDateTime;
			CopyStatus = CopyStatus.CheckedIn;
			return SaveAndLog();
		}

		/// <summary>Checks the copy out to the reviewer (at CurrentLocation) and logs it with LogComments.</summary>
		public Result ReassignAndCheckOutToReviewer(IEmployee reviewer)
		{
			if (reviewer == null || PlanningUtil.IsBlank(reviewer.EmployeeID))
				return new Result(3485006, ResultSeverity.Error, "A plan copy can only be checked out to a reviewer.");
			Reviewer.EmployeeID = reviewer.EmployeeID;
			CopyStatus = CopyStatus.CheckedOut;
			return SaveAndLog();
		}

		/// <summary>Saves the copy (times default to now) and appends an entry to its log.</summary>
		private Result SaveAndLog()
		{
			if (CurrentLocationDateTime == default(DateTime))
				CurrentLocationDateTime = ServerApplication.GetDateNow();
			if (CopyStatusDateTime == default(DateTime))
				CopyStatusDateTime = CurrentLocationDateTime;
			Result result = Update();
			if (result.IsSuccess)
			{
				PlanCopyLog entry = new PlanCopyLog();
				entry.PlanCopyKey = PlanCopyKey;
				entry.LogDateTime = CopyStatusDateTime;
				entry.CopyStatus = CopyStatus;
				entry.Location = CurrentLocation.Code;
				entry.Reviewer = Reviewer.EmployeeID;
				entry.Comments = LogComments;
				result += entry.Insert();
				if (result.IsSuccess)
					LogComments = "";
			}
			return result;
		}
	}

	public class PlanCopyCollection : ComponentCollection<IPlanCopy>, IPlanCopyCollection
	{
	}
}
