using System;
using System.Collections.Generic;
using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	/// <summary>An entry of a plan copy's log (PLANCOPYLOG): a check-in or check-out.</summary>
	public interface IPlanCopyLog : IComponent
	{
		int CopyLogKey { get; set; }
		DateTime LogDateTime { get; set; }
	}

	public interface IPlanCopyLogCollection : IComponentCollection, IEnumerable<IPlanCopyLog>
	{
		/// <summary>Filter: the key of the plan copy whose log Load() reads.</summary>
		int PlanCopy { get; set; }
	}

	[Table("PLANCOPYLOG")]
	public class PlanCopyLog : Component, IPlanCopyLog
	{
		[Column("COPYLOGKEY", PrimaryKey = true)]
		public int CopyLogKey { get; set; }

		[Column("PLANCOPYKEY")]
		public int PlanCopyKey { get; set; }

		[Column("LOGDTTM")]
		public DateTime LogDateTime { get; set; }

		[Column("COPYSTATUS")]
		public CopyStatus CopyStatus { get; set; }

		/// <summary>The location code.</summary>
		[Column("LOCATION")]
		public string Location { get; set; }

		/// <summary>The reviewer's employee ID.</summary>
		[Column("REVIEWER")]
		public string Reviewer { get; set; }

		[Column("LOGCOMMENTS")]
		public string Comments { get; set; }
	}

	public class PlanCopyLogCollection : ComponentCollection<IPlanCopyLog>, IPlanCopyLogCollection
	{
		[Column("PLANCOPYKEY")]
		public int PlanCopy { get; set; }
	}
}
