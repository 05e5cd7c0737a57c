// Stand-in of the suite's portal (Welririx.Core.Business): the business component base.
// A business class declares its table with [Table], maps each value property to a column with
// [Column], a related component to its foreign-key column with [Column] (the column holds the
// related component's primary key), and a child collection with [Children] (the child's
// foreign-key column that holds this component's primary key).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class TableAttribute : Attribute
	{
		public TableAttribute(string name) { Name = name; }
		public string Name { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ColumnAttribute : Attribute
	{
		public ColumnAttribute(string name) { Name = name; }
		public string Name { get; private set; }
		/// <summary>The primary key (an integer key is given by the store on insert).</summary>
		public bool PrimaryKey { get; set; }
		/// <summary>Part of the natural key that Load() and LoadByID() use.</summary>
		public bool NaturalKey { get; set; }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ChildrenAttribute : Attribute
	{
		public ChildrenAttribute(string foreignKeyColumn) { ForeignKeyColumn = foreignKeyColumn; }
		public string ForeignKeyColumn { get; private set; }
	}

	public interface IComponent
	{
		object PrimaryKey { get; set; }
		bool IsLoaded { get; }
		bool ProcessCollectionsRecursively { get; set; }
		Result LoadByKey();
		Result Load();
		Result LoadByID();
		Result Load(DBOperativeCollection wheres);
		Result Update();
		Result Insert();
		Result Delete();
		Result Clear();
	}

	public interface IComponentCollection : IEnumerable
	{
		int Count { get; }
		Result Load();
		Result Clear();
	}

	public interface IReadOnlyComponent
	{
		object GetProvider();
	}

	/// <summary>Base of every business component. Strings are never null; keys of 1 or less mean "no record".</summary>
	public abstract class Component : IComponent, IUserOwned
	{
		/// <summary>The child collections made so far, by property name (dropped when the component is loaded again).</summary>
		internal Dictionary<string, object> ChildCollections = new Dictionary<string, object>();

		protected Component()
		{
			ComponentMap.InitNew(this);
		}

		object user;

		/// <summary>The signed-in user the component was made for (may be null); handed on to its related components.</summary>
		public object User
		{
			get { return user; }
			set { user = value; ComponentMap.SetUserOfRelated(this, value); }
		}

		public virtual object PrimaryKey
		{
			get { return ComponentMap.GetPrimaryKey(this); }
			set { ComponentMap.SetPrimaryKey(this, value); }
		}

		public bool IsLoaded { get; protected internal set; }
		public bool ProcessCollectionsRecursively { get; set; }

		/// <summary>Loads by the primary key.</summary>
		public virtual Result LoadByKey() { return ComponentStore.LoadByKey(this); }
		/// <summary>Loads by the key fields that are set (primary, else natural).</summary>
		public virtual Result Load() { return ComponentStore.Load(this); }
		/// <summary>Loads by the natural key.</summary>
		public virtual Result LoadByID() { return ComponentStore.LoadByID(this); }
		/// <summary>Loads the first row that the where operatives select.</summary>
		public virtual Result Load(DBOperativeCollection wheres) { return ComponentStore.Load(this, wheres); }
		/// <summary>Saves: inserts a new component, updates a loaded one.</summary>
		public virtual Result Update() { return ComponentStore.Update(this); }
		public virtual Result Insert() { return ComponentStore.Insert(this); }
		public virtual Result Delete() { return ComponentStore.Delete(this); }
		public virtual Result Clear() { ComponentMap.InitNew(this); IsLoaded = false; ChildCollections = new Dictionary<string, object>(); return Result.Success; }

		/// <summary>The child collection of a [Children] property: loaded on first use, and again after a reload of the owner.</summary>
		protected T Children<T>(string propertyName) where T : class { return ComponentStore.Children<T>(this, propertyName); }

		public virtual Result BeginTransaction() { return Database.BeginTransaction(); }
		public virtual Result CommitTransaction() { return Database.CommitTransaction(); }
		public virtual Result RollBackTransaction() { return Database.RollBackTransaction(); }

		/// <summary>Plain SQL for the rules the mapping does not cover; values are parameters @p0, @p1, ...</summary>
		protected DataTable Query(string sql, params object[] values) { return Database.Query(sql, values); }
	}

	/// <summary>Base of every business collection. [Column] properties on a collection are filters that Load() applies when set.</summary>
	public abstract class ComponentCollection<T> : IComponentCollection, IComponent, IUserOwned, IChildCollection, IEnumerable<T> where T : class, IComponent
	{
		protected readonly List<T> items = new List<T>();

		/// <summary>The owner of a child collection and the child's foreign-key column that holds the owner's key.</summary>
		internal Component Owner;
		internal string OwnerColumn;
		void IChildCollection.SetOwner(Component owner, string ownerColumn) { Owner = owner; OwnerColumn = ownerColumn; }

		public object User { get; set; }
		public int Count { get { return items.Count; } }
		public T this[int index] { get { return items[index]; } }

		public virtual Result Add(T item) { items.Add(item); return Result.Success; }
		public virtual Result Remove(T item) { items.Remove(item); return Result.Success; }
		public virtual Result Clear() { items.Clear(); return Result.Success; }

		/// <summary>Loads by the filters that are set (or by the owner's key for a child collection).</summary>
		public virtual Result Load() { return ComponentStore.LoadCollection(this, null, null, null); }
		public virtual Result Load(DBOperativeCollection wheres) { return ComponentStore.LoadCollection(this, null, wheres, null); }
		public virtual Result Load(DBOperativeCollection tables, DBOperativeCollection wheres) { return ComponentStore.LoadCollection(this, tables, wheres, null); }
		public virtual Result Load(DBOperativeCollection tables, DBOperativeCollection wheres, DBOperativeCollection joins) { return ComponentStore.LoadCollection(this, tables, wheres, joins); }

		/// <summary>Finds the item whose primary key equals key; not found is success with IsNoDataFound.</summary>
		public virtual Result FindByKey(object key, ref T item)
		{
			foreach (T t in items)
				if (ComponentMap.KeysEqual(t.PrimaryKey, key)) { item = t; return Result.Success; }
			return Result.NoDataFound;
		}

		internal List<T> Items { get { return items; } }

		#region IComponent (a collection kept in a component list)
		object IComponent.PrimaryKey { get { return null; } set { } }
		bool IComponent.IsLoaded { get { return items.Count > 0; } }
		public bool ProcessCollectionsRecursively { get; set; }
		Result IComponent.LoadByKey() { return Load(); }
		Result IComponent.LoadByID() { return Load(); }
		/// <summary>Saves every item.</summary>
		Result IComponent.Update() { Result result = Result.Success; foreach (T t in items.ToArray()) result += t.Update(); return result; }
		Result IComponent.Insert() { Result result = Result.Success; foreach (T t in items.ToArray()) result += t.Insert(); return result; }
		Result IComponent.Delete() { Result result = Result.Success; foreach (T t in items.ToArray()) result += t.Delete(); return result; }
		#endregion
		public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
	}
}
