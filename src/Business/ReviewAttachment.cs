using System;
using System.Collections.Generic;
using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	/// <summary>A file attached to a review (PLANREVIEWATTACH).</summary>
	public interface IReviewAttachment : IComponent
	{
		int AttachmentKey { get; set; }
		int ReviewKey { get; set; }
		string FileName { get; set; }
		string Description { get; set; }
		DateTime AttachedDateTime { get; set; }
	}

	public interface IReviewAttachmentCollection : IComponentCollection, IEnumerable<IReviewAttachment>
	{
	}

	[Table("PLANREVIEWATTACH")]
	public class ReviewAttachment : Component, IReviewAttachment
	{
		[Column("ATTACHKEY", PrimaryKey = true)]
		public int AttachmentKey { get; set; }

		[Column("APPLANREVIEWKEY")]
		public int ReviewKey { get; set; }

		[Column("FILENAME")]
		public string FileName { get; set; }

		[Column("ATTACHDESC")]
		public string Description { get; set; }

		[Column("ATTACHDTTM")]
		public DateTime AttachedDateTime { get; set; }
	}

	public class ReviewAttachmentCollection : ComponentCollection<IReviewAttachment>, IReviewAttachmentCollection
	{
	}
}
