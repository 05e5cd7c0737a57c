using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Planning
{
	/// <summary>A review result code (PLANREVIEWRESULT) and what recording it does.</summary>
	public interface IReviewResult : IComponent
	{
		string Code { get; set; }
		string Description { get; set; }
		PlanningReviewResultAction ResultAction { get; set; }
		/// <summary>The resolution code given to open problems by a Resolve result (blank: ask the user).</summary>
		IProblemResolution AutoResolveProblem { get; set; }
	}

	public interface IReviewResultCollection : IComponentCollection, IEnumerable<IReviewResult>
	{
		Result Add(IReviewResult item);
		Result Load(DBOperativeCollection tables, DBOperativeCollection wheres, DBOperativeCollection joins);
		Result FindByKey(object key, ref IReviewResult item);
	}

	[Table("PLANREVIEWRESULT")]
	public class ReviewResult : Component, IReviewResult
	{
		private PlanningReviewResultAction resultAction;
		private IProblemResolution autoResolveProblem;
		/// <summary>The code whose row ResultAction and AutoResolveProblem hold.</summary>
		private string actionCode = "";

		[Column("RESULT", PrimaryKey = true)]
		public string Code { get; set; }

		[Column("RESULTDESC")]
		public string Description { get; set; }

		/// <summary>
		/// Pages bind only the code, and callers read the action right after a post back, so the
		/// action and the auto-resolve code follow the code: they are read again when it changed.
		/// </summary>
		[Column("RESULTACTION")]
		public PlanningReviewResultAction ResultAction
		{
			get { FollowCode(); return resultAction; }
			set { resultAction = value; actionCode = Code; }
		}

		[Column("RESCODE")]
		public IProblemResolution AutoResolveProblem
		{
			get { FollowCode(); return autoResolveProblem; }
			set { autoResolveProblem = value; }
		}

		[Column("RESULTEFFDT")]
		public DateTime? EffectiveDate { get; set; }

		[Column("RESULTEXPDT")]
		public DateTime? ExpireDate { get; set; }

		private void FollowCode()
		{
			if (PlanningUtil.IsBlank(Code) || Code == actionCode || autoResolveProblem == null)
				return;
			actionCode = Code;
			ReviewResult row = new ReviewResult();
			row.Code = Code;
			row.actionCode = Code;
			Result result = row.LoadByKey();
			bool found = result.IsSuccess && !result.IsNoDataFound;
			resultAction = found ? row.resultAction : PlanningReviewResultAction.None;
			autoResolveProblem.Code = found ? row.autoResolveProblem.Code : "";
		}
	}

	public class ReviewResultCollection : ComponentCollection<IReviewResult>, IReviewResultCollection
	{
	}
}
