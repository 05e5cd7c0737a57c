/*
 * Maps the resolution codes used for review problems to PLANRESOLUTION, with the code string
 * itself as primary key.
 */
using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	/// <summary>A resolution code for review problems (PLANRESOLUTION).</summary>
	public interface IProblemResolution : IComponent
	{
		string Code { get; set; }
	}

	[Table("PLANRESOLUTION")]
	public class ProblemResolution : Component, IProblemResolution
	{
		[Column("RESCODE", PrimaryKey = true)]
		public string Code { get; set; }
	}
}
