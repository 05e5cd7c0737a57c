using Welririx.Core.AccessControl;
using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	/// <summary>A kind of application detail (PLANAPDETAILTYPE), offered for one application type.</summary>
	public interface IApplicationDetailType : IComponent
	{
		int ApplicationDetailTypeKey { get; set; }
		string Description { get; set; }
		IApplicationType ApplicationType { get; set; }
		/// <summary>The access item whose path guards details of this type.</summary>
		IAccessItem AccessItem { get; set; }
	}

	[Table("PLANAPDETAILTYPE")]
	public class ApplicationDetailType : Component, IApplicationDetailType
	{
		[Column("APDETAILTYPEKEY", PrimaryKey = true)]
		public int ApplicationDetailTypeKey { get; set; }

		[Column("APDETAILTYPEDESC")]
		public string Description { get; set; }

		[Column("APTYPEKEY")]
		public IApplicationType ApplicationType { get; set; }

		[Column("ACCESSID")]
		public IAccessItem AccessItem { get; set; }
	}
}
