/*
 * Maps process states to PLANPROCSTATE. PlanningApplication.ProcessNextState loads every state
 * through ProcessStateCollection and moves an application to the state with the smallest higher
 * Sequence.
 */
using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	/// <summary>A step (milestone) of an application's process; Sequence orders the steps.</summary>
	public interface IProcessState : IComponent
	{
		int ProcessStateKey { get; set; }
		int Sequence { get; set; }
	}

	[Table("PLANPROCSTATE")]
	public class ProcessState : Component, IProcessState
	{
		[Column("PROCSTATEKEY", PrimaryKey = true)]
		public int ProcessStateKey { get; set; }

		[Column("PROCSTATEDESC")]
		public string Description { get; set; }

		/// <summary>
		/// Only Sequence orders the states; key order plays no part.
		/// </summary>
		[Column("SEQNO")]
		public int Sequence { get; set; }
	}

	public class ProcessStateCollection : ComponentCollection<IProcessState>
	{
	}
}
