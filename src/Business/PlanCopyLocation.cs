using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	/// <summary>A place where plan copies are kept (PLANCOPYLOC).</summary>
	public interface IPlanCopyLocation : IComponent
	{
		string Code { get; set; }
	}

	[Table("PLANCOPYLOC")]
	public class PlanCopyLocation : Component, IPlanCopyLocation
	{
		[Column("LOCATION", PrimaryKey = true)]
		public string Code { get; set; }
	}
}
