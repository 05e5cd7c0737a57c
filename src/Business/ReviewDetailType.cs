using Welririx.Core.AccessControl;
using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	public interface IReviewDetailTypeBase
	{
		/// <summary>The access item whose path guards details of this type.</summary>
		IAccessItem AccessItem { get; set; }
	}

	/// <summary>A kind of review detail (PLANREVIEWDETAILTYPE).</summary>
	public interface IReviewDetailType : IReviewDetailTypeBase, IComponent
	{
		int ReviewDetailTypeKey { get; set; }
		string Description { get; set; }
		/// <summary>The page extension class that shows details of this type ("" for none).</summary>
		string ClassName { get; set; }
	}

	[Table("PLANREVIEWDETAILTYPE")]
	public class ReviewDetailType : Component, IReviewDetailType
	{
		[Column("REVDETAILTYPEKEY", PrimaryKey = true)]
		public int ReviewDetailTypeKey { get; set; }

		[Column("REVDETAILTYPEDESC")]
		public string Description { get; set; }

		[Column("CLASSNAME")]
		public string ClassName { get; set; }

		[Column("ACCESSID")]
		public IAccessItem AccessItem { get; set; }
	}
}
