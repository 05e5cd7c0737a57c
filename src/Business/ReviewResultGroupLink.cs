/*
 * Maps a code row of a filter group to PLANFILTERGROUPCODE, reading its CODE column as a review
 * result so a filter group can list review results; the collection can be loaded with a set of
 * where operatives.
 */
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Planning
{
	/// <summary>A code of a filter group (PLANFILTERGROUPCODE); for review result groups the code is a review result.</summary>
	public interface IReviewResultGroupLink : IComponent
	{
		IReviewResult ReviewResult { get; set; }
	}

	public interface IReviewResultGroupLinkCollection : IComponentCollection, IEnumerable<IReviewResultGroupLink>
	{
		Result Load(DBOperativeCollection wheres);
	}

	[Table("PLANFILTERGROUPCODE")]
	public class ReviewResultGroupLink : Component, IReviewResultGroupLink
	{
		[Column("GROUPCODEKEY", PrimaryKey = true)]
		public int LinkKey { get; set; }

		[Column("FILTERGROUPKEY")]
		public IFilterGroup FilterGroup { get; set; }

		/// <summary>
		/// The CODE column is typed as IReviewResult rather than a plain string.
		/// </summary>
		[Column("CODE")]
		public IReviewResult ReviewResult { get; set; }
	}

	public class ReviewResultGroupLinkCollection : ComponentCollection<IReviewResultGroupLink>, IReviewResultGroupLinkCollection
	{
	}
}
