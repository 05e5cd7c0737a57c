// Stand-in of the suite's portal (Welririx.Core.Business): loads and saves business components and collections.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
	/// <summary>A collection that can belong to an owner component (a [Children] property).</summary>
	internal interface IChildCollection
	{
		void SetOwner(Component owner, string ownerColumn);
	}

	/// <summary>The loads and saves. Related components are loaded with their owner (one row read per table and key
	/// during one load); child collections are made and loaded on first use, or with the owner when ProcessCollectionsRecursively is set.</summary>
	public static class ComponentStore
	{
		[ThreadStatic] static Dictionary<string, DataRow> rowCache;
		[ThreadStatic] static int loadDepth;

		#region Loads

		/// <summary>Loads by the primary key; not found is success with IsNoDataFound.</summary>
		public static Result LoadByKey(Component c)
		{
			ComponentMap map = ComponentMap.Of(c.GetType());
			object key = ComponentMap.GetPrimaryKey(c);
			if (!ComponentMap.IsKeySet(key))
				return Result.NoDataFound;
			return Guard(() => LoadRow(c, map, ReadRow(map, key)));
		}

		/// <summary>Loads by the primary key when it is set, else by the natural key fields that are set.</summary>
		public static Result Load(Component c)
		{
			if (ComponentMap.IsKeySet(ComponentMap.GetPrimaryKey(c)))
				return LoadByKey(c);
			return LoadByID(c);
		}

		/// <summary>Loads by the natural key fields that are set.</summary>
		public static Result LoadByID(Component c)
		{
			ComponentMap map = ComponentMap.Of(c.GetType());
			return Guard(() =>
			{
				SqlQuery q = new SqlQuery(map.Type);
				bool any = false;
				foreach (FieldMap f in map.NaturalKeys)
				{
					object v = f.IsRelated ? RelatedKey(f, c) : f.Property.GetValue(c, null);
					if (ComponentMap.IsKeySet(v))
					{
						q.AddCondition(map.Table + "." + f.Column + " = ?", StoredValue(f, c));
						any = true;
					}
				}
				if (!any)
					return Result.NoDataFound;
				return LoadRow(c, map, First(q));
			});
		}

		/// <summary>Loads the first row that the where operatives select.</summary>
		public static Result Load(Component c, DBOperativeCollection wheres)
		{
			ComponentMap map = ComponentMap.Of(c.GetType());
			return Guard(() =>
			{
				SqlQuery q = new SqlQuery(map.Type);
				q.AddWhere(wheres);
				return LoadRow(c, map, First(q));
			});
		}

		/// <summary>Loads a collection: the owner's key (child collection), the collection's [Column] filters that are set,
		/// the tables/joins and the where operatives. No row is success with IsNoDataFound.</summary>
		public static Result LoadCollection<T>(ComponentCollection<T> collection, DBOperativeCollection tables, DBOperativeCollection wheres, DBOperativeCollection joins) where T : class, IComponent
		{
			return Guard(() =>
			{
				Type itemClass = ComponentMap.ImplementationOf(typeof(T));
				ComponentMap map = ComponentMap.Of(itemClass);
				SqlQuery q = new SqlQuery(itemClass);
				if (collection.Owner != null)
					q.AddCondition(map.Table + "." + collection.OwnerColumn + " = ?", Database.ToDbValue(ComponentMap.GetPrimaryKey(collection.Owner)));
				foreach (System.Reflection.PropertyInfo p in collection.GetType().GetProperties())
				{
					ColumnAttribute column = (ColumnAttribute)Attribute.GetCustomAttribute(p, typeof(ColumnAttribute), true);
					if (column == null)
						continue;
					object v = p.GetValue(collection, null);
					if (ComponentMap.IsKeySet(v))
						q.AddCondition(map.Table + "." + column.Name + " = ?", v);
				}
				q.AddTablesAndJoins(tables);
				q.AddTablesAndJoins(joins);
				q.AddWhere(wheres);
				DataTable rows = Database.Query(q.Sql(true), q.Values);
				collection.Items.Clear();
				Enter();
				try
				{
					foreach (DataRow row in rows.Rows)
					{
						T item = (T)Activator.CreateInstance(itemClass);
						if (item is IUserOwned)
							((IUserOwned)item).User = collection.User;
						if (collection.ProcessCollectionsRecursively)
							item.ProcessCollectionsRecursively = true;
						Fill((Component)(object)item, map, row);
						collection.Items.Add(item);
					}
				}
				finally
				{
					Exit();
				}
				return rows.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
			});
		}

		/// <summary>The child collection of a [Children] property: made and loaded on first use (when the owner has a key).</summary>
		public static T Children<T>(Component owner, string propertyName) where T : class
		{
			object made;
			if (owner.ChildCollections.TryGetValue(propertyName, out made))
				return (T)made;
			ComponentMap map = ComponentMap.Of(owner.GetType());
			ChildMap child = map.FindChild(propertyName);
			if (child == null)
				throw new ArgumentException(owner.GetType().Name + "." + propertyName + " has no [Children] attribute");
			object collection = Activator.CreateInstance(child.CollectionClass);
			if (collection is IUserOwned)
				((IUserOwned)collection).User = owner.User;
			((IChildCollection)collection).SetOwner(owner, child.ForeignKey);
			if (owner.ProcessCollectionsRecursively)
				((IComponent)collection).ProcessCollectionsRecursively = true;
			owner.ChildCollections[propertyName] = collection;
			if (ComponentMap.IsKeySet(ComponentMap.GetPrimaryKey(owner)))
				((IComponentCollection)collection).Load();
			return (T)collection;
		}

		static Result LoadRow(Component c, ComponentMap map, DataRow row)
		{
			if (row == null)
				return Result.NoDataFound;
			Enter();
			try
			{
				Fill(c, map, row);
			}
			finally
			{
				Exit();
			}
			return Result.Success;
		}

		/// <summary>Sets the properties from the row, loads the related components, drops the child collections made so far
		/// (a new instance is made on next use) and, with ProcessCollectionsRecursively, loads them now.</summary>
		static void Fill(Component c, ComponentMap map, DataRow row)
		{
			foreach (FieldMap f in map.Fields)
			{
				if (!row.Table.Columns.Contains(f.Column))
					continue;
				object stored = row[f.Column];
				if (!f.IsRelated)
				{
					if (f.Property.CanWrite)
						f.Property.SetValue(c, ComponentMap.ConvertTo(stored, f.Property.PropertyType), null);
					continue;
				}
				// A new instance every load: an instance the caller shared by assignment is left as it is.
				Component related = (Component)Activator.CreateInstance(f.RelatedClass);
				f.Property.SetValue(c, related, null);
				related.User = c.User;
				ComponentMap relatedMap = ComponentMap.Of(related.GetType());
				object key = ComponentMap.ConvertTo(stored, relatedMap.Key.Property.PropertyType);
				if (stored != DBNull.Value)
					relatedMap.Key.Property.SetValue(related, key, null);
				if (ComponentMap.IsKeySet(key))
				{
					DataRow relatedRow = ReadRow(relatedMap, key);
					if (relatedRow != null)
						Fill(related, relatedMap, relatedRow);
				}
			}
			c.IsLoaded = true;
			c.ChildCollections = new Dictionary<string, object>();
			if (c.ProcessCollectionsRecursively)
				foreach (ChildMap child in map.Children)
					child.Property.GetValue(c, null);
		}

		/// <summary>The row of a table by key, read once per load.</summary>
		static DataRow ReadRow(ComponentMap map, object key)
		{
			string cacheKey = map.Table + "|" + Convert.ToString(Database.ToDbValue(key), CultureInfo.InvariantCulture);
			DataRow row;
			if (rowCache != null && rowCache.TryGetValue(cacheKey, out row))
				return row;
			DataTable t = Database.Query("SELECT * FROM " + map.Table + " WHERE " + map.Key.Column + " = @p0", key);
			row = t.Rows.Count > 0 ? t.Rows[0] : null;
			if (rowCache != null)
				rowCache[cacheKey] = row;
			return row;
		}

		static DataRow First(SqlQuery q)
		{
			DataTable t = Database.Query(q.Sql(true) + " LIMIT 1", q.Values);
			return t.Rows.Count > 0 ? t.Rows[0] : null;
		}

		static void Enter()
		{
			if (loadDepth++ == 0)
				rowCache = new Dictionary<string, DataRow>();
		}

		static void Exit()
		{
			if (--loadDepth == 0)
				rowCache = null;
		}

		#endregion

		#region Saves

		/// <summary>Saves: updates a loaded component or one whose key is set and whose row exists, else inserts.</summary>
		public static Result Update(Component c)
		{
			ComponentMap map = ComponentMap.Of(c.GetType());
			return Guard(() =>
			{
				object key = ComponentMap.GetPrimaryKey(c);
				bool exists = c.IsLoaded || (ComponentMap.IsKeySet(key) && ReadRow(map, key) != null);
				return exists ? UpdateRow(c, map) : InsertRow(c, map);
			});
		}

		/// <summary>Inserts; an integer key of 1 or less is given the next key of the table.</summary>
		public static Result Insert(Component c)
		{
			ComponentMap map = ComponentMap.Of(c.GetType());
			return Guard(() => InsertRow(c, map));
		}

		/// <summary>Deletes the row of the primary key; no row is success with IsNoDataFound.</summary>
		public static Result Delete(Component c)
		{
			ComponentMap map = ComponentMap.Of(c.GetType());
			return Guard(() =>
			{
				int n = Database.Execute("DELETE FROM " + map.Table + " WHERE " + map.Key.Column + " = @p0", ComponentMap.GetPrimaryKey(c));
				c.IsLoaded = false;
				return n == 0 ? Result.NoDataFound : Result.Success;
			});
		}

		static Result InsertRow(Component c, ComponentMap map)
		{
			if (IsIntegerType(map.Key.Property.PropertyType))
			{
				object key = ComponentMap.GetPrimaryKey(c);
				if (Convert.ToInt64(key ?? 0, CultureInfo.InvariantCulture) <= 1)
				{
					DataTable t = Database.Query("SELECT COALESCE(MAX(" + map.Key.Column + "), 1) + 1 FROM " + map.Table);
					ComponentMap.SetPrimaryKey(c, Math.Max(2L, Convert.ToInt64(t.Rows[0][0], CultureInfo.InvariantCulture)));
				}
			}
			List<string> columns = new List<string>();
			List<string> names = new List<string>();
			List<object> values = new List<object>();
			foreach (FieldMap f in map.Fields)
			{
				columns.Add(f.Column);
				names.Add("@p" + values.Count.ToString(CultureInfo.InvariantCulture));
				values.Add(StoredValue(f, c));
			}
			Database.Execute("INSERT INTO " + map.Table + " (" + string.Join(", ", columns.ToArray()) + ") VALUES (" + string.Join(", ", names.ToArray()) + ")", values.ToArray());
			c.IsLoaded = true;
			return Result.Success;
		}

		static Result UpdateRow(Component c, ComponentMap map)
		{
			StringBuilder set = new StringBuilder();
			List<object> values = new List<object>();
			foreach (FieldMap f in map.Fields)
			{
				if (f.PrimaryKey)
					continue;
				if (set.Length > 0)
					set.Append(", ");
				set.Append(f.Column).Append(" = @p").Append(values.Count.ToString(CultureInfo.InvariantCulture));
				values.Add(StoredValue(f, c));
			}
			values.Add(ComponentMap.GetPrimaryKey(c));
			if (set.Length > 0)
				Database.Execute("UPDATE " + map.Table + " SET " + set + " WHERE " + map.Key.Column + " = @p" + (values.Count - 1).ToString(CultureInfo.InvariantCulture), values.ToArray());
			c.IsLoaded = true;
			return Result.Success;
		}

		/// <summary>The value stored for a field: a related component's key (a blank text key is " ", an integer key of 1 or less is NULL);
		/// DateTime.MinValue and null are NULL; strings never null.</summary>
		static object StoredValue(FieldMap f, Component c)
		{
			if (f.IsRelated)
			{
				object key = RelatedKey(f, c);
				if (key == null || key is string)
					return key == null || ((string)key).Trim().Length == 0 ? " " : key;
				if (!(key is Enum) && IsIntegerType(key.GetType()) && Convert.ToInt64(key, CultureInfo.InvariantCulture) <= 1)
					return DBNull.Value;
				return Database.ToDbValue(key);
			}
			object v = f.Property.GetValue(c, null);
			if (v is DateTime && (DateTime)v == DateTime.MinValue)
				return DBNull.Value;
			if (v == null && f.Property.PropertyType == typeof(string))
				return "";
			return Database.ToDbValue(v);
		}

		static object RelatedKey(FieldMap f, Component c)
		{
			object related = f.Property.GetValue(c, null);
			if (related == null)
			{
				Type keyType = ComponentMap.Of(f.RelatedClass).Key.Property.PropertyType;
				return keyType == typeof(string) ? null : ComponentMap.DefaultOf(keyType);
			}
			return ComponentMap.GetPrimaryKey(related);
		}

		#endregion

		static bool IsIntegerType(Type t)
		{
			t = Nullable.GetUnderlyingType(t) ?? t;
			return t == typeof(int) || t == typeof(long) || t == typeof(short);
		}

		/// <summary>Runs a load or save; an exception becomes a failed Result with its message.</summary>
		static Result Guard(Func<Result> action)
		{
			try
			{
				return action();
			}
			catch (Exception e)
			{
				Exception inner = e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				return new Result(-1, ResultSeverity.Error, inner.Message, inner);
			}
		}
	}
}
