/*
 * Maps a link between a review type and a filter group to PLANREVIEWTYPEFILTERGROUP through Table
 * and Column attributes.
 */
using System.Collections.Generic;
using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	/// <summary>Links a review type to a filter group (PLANREVIEWTYPEFILTERGROUP).</summary>
	public interface IReviewTypeFilterGroupLink : IComponent
	{
	}

	public interface IReviewTypeFilterGroupLinkCollection : IComponentCollection, IEnumerable<IReviewTypeFilterGroupLink>
	{
	}

	[Table("PLANREVIEWTYPEFILTERGROUP")]
	public class ReviewTypeFilterGroupLink : Component, IReviewTypeFilterGroupLink
	{
		/// <summary>
		/// This is the link's own key; the review type it names is held as a plain int key in
		/// ReviewType.
		/// </summary>
		[Column("REVTYPEGROUPKEY", PrimaryKey = true)]
		public int LinkKey { get; set; }

		/// <summary>The review type key.</summary>
		[Column("REVIEWTYPEKEY")]
		public int ReviewType { get; set; }
	}

	public class ReviewTypeFilterGroupLinkCollection : ComponentCollection<IReviewTypeFilterGroupLink>, IReviewTypeFilterGroupLinkCollection
	{
	}
}
