using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// A filter group (PLANFILTERGROUP): the codes of one kind (GroupType) that the review types
	/// linked to it may use; ShowAllCode lifts the restriction.
	/// </summary>
	public interface IFilterGroup : IComponent
	{
		int FilterGroupKey { get; set; }
		string Name { get; set; }
		bool ShowAllCode { get; set; }
	}

	public interface IFilterGroupCollection : IComponentCollection, IEnumerable<IFilterGroup>
	{
		Result Add(IFilterGroup item);
		Result Load(DBOperativeCollection wheres);
		Result FindByKey(object key, ref IFilterGroup item);
	}

	[Table("PLANFILTERGROUP")]
	public class FilterGroup : Component, IFilterGroup
	{
		[Column("FILTERGROUPKEY", PrimaryKey = true)]
		public int FilterGroupKey { get; set; }

		[Column("DESCRIPTION")]
		public string Name { get; set; }

		[Column("GROUPTYPE")]
		public CDRFilterCodeGroupType GroupType { get; set; }

		[Column("SHOWALL")]
		public bool ShowAllCode { get; set; }

		[Children("FILTERGROUPKEY")]
		public IReviewTypeFilterGroupLinkCollection ReviewTypeLinks { get { return Children<IReviewTypeFilterGroupLinkCollection>("ReviewTypeLinks"); } }
	}

	public class FilterGroupCollection : ComponentCollection<IFilterGroup>, IFilterGroupCollection
	{
	}
}
