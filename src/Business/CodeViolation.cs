using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	/// <summary>A code violation (PLANCODEVIOL): what a review problem is about.</summary>
	public interface ICodeViolation : IComponent
	{
		string Code { get; set; }
		string Description { get; set; }
		/// <summary>The text of the violated code.</summary>
		string CodeText { get; set; }
	}

	[Table("PLANCODEVIOL")]
	public class CodeViolation : Component, ICodeViolation
	{
		[Column("CODEVIOL", PrimaryKey = true)]
		public string Code { get; set; }

		[Column("CODEVIOLDESC")]
		public string Description { get; set; }

		[Column("CODETEXT")]
		public string CodeText { get; set; }
	}
}
