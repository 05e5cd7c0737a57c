using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	/// <summary>A type of planning application (e.g. "RESIDENTIAL"); its code goes into access paths.</summary>
	public interface IApplicationType : IComponent
	{
		int ApplicationTypeKey { get; set; }
		/// <summary>The application type code.</summary>
		string ApplicationType { get; set; }
	}

	[Table("PLANAPTYPE")]
	public class ApplicationType : Component, IApplicationType
	{
		[Column("APTYPEKEY", PrimaryKey = true)]
		public int ApplicationTypeKey { get; set; }

		/// <summary>
		/// A C# class cannot have a member named like itself, so the code property is an explicit
		/// interface member; the engine maps it by the name after the last dot.
		/// </summary>
		[Column("APTYPE", NaturalKey = true)]
		string IApplicationType.ApplicationType { get; set; }
	}
}
