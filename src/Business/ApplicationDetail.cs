/*
 * Records one detail of a given type against a planning application in PLANAPDETAIL, with optional
 * comments. AddApplicationDetail checks that both references are set, inserts the row and reloads
 * it by key, so the caller sees the stored values. The collection type holds the details as
 * children of an application.
 */
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	/// <summary>A detail recorded on a planning application (PLANAPDETAIL).</summary>
	public interface IApplicationDetail : IComponent
	{
		int ApplicationDetailKey { get; set; }
		IPlanningApplication PlanningApplication { get; set; }
		IApplicationDetailType ApplicationDetailType { get; set; }
		Result AddApplicationDetail();
	}

	public interface IApplicationDetailCollection : IComponentCollection, IEnumerable<IApplicationDetail>
	{
		Result Add(IApplicationDetail item);
	}

	[Table("PLANAPDETAIL")]
	public class ApplicationDetail : Component, IApplicationDetail
	{
		[Column("APDETAILKEY", PrimaryKey = true)]
		public int ApplicationDetailKey { get; set; }

		[Column("APPLANKEY")]
		public IPlanningApplication PlanningApplication { get; set; }

		[Column("APDETAILTYPEKEY")]
		public IApplicationDetailType ApplicationDetailType { get; set; }

		[Column("APDETAILCOMMENTS")]
		public string Comments { get; set; }

		/// <summary>Inserts the detail of ApplicationDetailType on PlanningApplication and loads it back.</summary>
		public Result AddApplicationDetail()
		{
			// A key of 1 or less counts as unset. For example, an application key of 0 returns
			// error 3485005 before any insert.
			if (PlanningApplication.PlanningApplicationKey <= 1 || ApplicationDetailType.ApplicationDetailTypeKey <= 1)
				return new Result(3485005, ResultSeverity.Error, "An application detail needs an application and a detail type.");
			Result result = Insert();
			// The reload runs only after a successful insert, and its result is added to the
			// insert's result.
			if (result.IsSuccess)
				result += LoadByKey();
			return result;
		}
	}

	public class ApplicationDetailCollection : ComponentCollection<IApplicationDetail>, IApplicationDetailCollection
	{
	}
}
