/*
 * Maps a file attached to a review to the PLANREVIEWATTACH table through Table and Column
 * attributes, with interface and collection types so attachments can be held and enumerated like
 * other components.
 */
using System.Collections.Generic;
using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	/// <summary>A file attached to a review (PLANREVIEWATTACH).</summary>
	public interface IReviewAttachment : IComponent
	{
	}

	public interface IReviewAttachmentCollection : IComponentCollection, IEnumerable<IReviewAttachment>
	{
	}

	[Table("PLANREVIEWATTACH")]
	public class ReviewAttachment : Component, IReviewAttachment
	{
		[Column("ATTACHKEY", PrimaryKey = true)]
		public int AttachmentKey { get; set; }

		[Column("FILENAME")]
		public string FileName { get; set; }

		[Column("ATTACHDESC")]
		public string Description { get; set; }
	}

	/// <summary>
	/// Declares nothing itself; the base collection supplies what the interface asks for.
	/// </summary>
	public class ReviewAttachmentCollection : ComponentCollection<IReviewAttachment>, IReviewAttachmentCollection
	{
	}
}
