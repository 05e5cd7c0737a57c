using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// A milestone rule (PLANCONSTRAINT): while an application is at the Milestone process state, the
	/// viewer shows the control of ConstraintControlType as the Setting says.
	/// </summary>
	public interface IConstraint : IComponent
	{
		CDRConstraintsEnum Setting { get; set; }
	}

	[Table("PLANCONSTRAINT")]
	public class Constraint : Component, IConstraint
	{
		[Column("CONSTRAINTKEY", PrimaryKey = true)]
		public int ConstraintKey { get; set; }

		[Column("CONTROLTYPE")]
		public CDRConstraintControlEnum ConstraintControlType { get; set; }

		[Column("PROCSTATEKEY")]
		public IProcessState Milestone { get; set; }

		[Column("SETTING")]
		public CDRConstraintsEnum Setting { get; set; }
	}
}
