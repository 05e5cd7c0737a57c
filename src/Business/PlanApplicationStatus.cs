using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	/// <summary>The status of a planning application; its code goes into the "Status Codes" access paths.</summary>
	public interface IPlanApplicationStatus : IComponent
	{
		string Code { get; set; }
	}

	[Table("PLANAPSTATUS")]
	public class PlanApplicationStatus : Component, IPlanApplicationStatus
	{
		[Column("STATUS", PrimaryKey = true)]
		public string Code { get; set; }
	}
}
