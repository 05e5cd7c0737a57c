using System.Collections.Generic;
using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	/// <summary>Links a review type to a filter group (PLANREVIEWTYPEFILTERGROUP).</summary>
	public interface IReviewTypeFilterGroupLink : IComponent
	{
		int LinkKey { get; set; }
		int FilterGroupKey { get; set; }
		/// <summary>The review type key.</summary>
		int ReviewType { get; set; }
	}

	public interface IReviewTypeFilterGroupLinkCollection : IComponentCollection, IEnumerable<IReviewTypeFilterGroupLink>
	{
	}

	[Table("PLANREVIEWTYPEFILTERGROUP")]
	public class ReviewTypeFilterGroupLink : Component, IReviewTypeFilterGroupLink
	{
		[Column("REVTYPEGROUPKEY", PrimaryKey = true)]
		public int LinkKey { get; set; }

		[Column("FILTERGROUPKEY")]
		public int FilterGroupKey { get; set; }

		[Column("REVIEWTYPEKEY")]
		public int ReviewType { get; set; }
	}

	public class ReviewTypeFilterGroupLinkCollection : ComponentCollection<IReviewTypeFilterGroupLink>, IReviewTypeFilterGroupLinkCollection
	{
	}
}
