// Stand-in of the suite's portal (Welririx.Core.Data): turns common IDs and operatives into one parameterised SELECT.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Welririx.Core.Business;

namespace Welririx.Core.Data
{
	/// <summary>One SELECT over a root component's table. A common ID ("Review.PlanningApplication.ApplicationType.ApplicationType")
	/// is the root class name, then property names: a related component becomes a LEFT JOIN on its key, a child collection a
	/// LEFT JOIN on the child's foreign key, and the last name is the column. A related component as last name, or its key
	/// property as last name ("Review.AssignedTo.EmployeeID"), is the owner's foreign-key column.</summary>
	public class SqlQuery
	{
		readonly ComponentMap root;
		readonly List<string> joins = new List<string>();
		readonly Dictionary<string, string> aliasByPath = new Dictionary<string, string>();
		readonly List<string> tables = new List<string>();
		readonly List<string> outputs = new List<string>();
		readonly List<string> outputNames = new List<string>();
		readonly List<Type> outputTypes = new List<Type>();
		readonly List<object> values = new List<object>();
		readonly StringBuilder where = new StringBuilder();

		public SqlQuery(Type rootClass)
		{
			root = ComponentMap.Of(rootClass);
		}

		/// <summary>The root class of a common ID: "Welririx." + prefix + "." + its first name.</summary>
		public static Type RootOf(string prefix, string commonId)
		{
			string first = (commonId ?? "").Split('.')[0];
			Type type = ServerApplication.FindType("Welririx." + prefix + "." + first);
			if (type == null)
				throw new ArgumentException("No component class for common ID " + prefix + ":" + commonId);
			return type;
		}

		public List<string> OutputNames { get { return outputNames; } }
		/// <summary>The property type behind each output column.</summary>
		public List<Type> OutputTypes { get { return outputTypes; } }
		public object[] Values { get { return values.ToArray(); } }

		/// <summary>Adds the joins a common ID needs and returns its column (alias.COLUMN); name is the database column, type the property type.</summary>
		public string Column(string commonId, out string name, out Type type)
		{
			return Resolve(commonId, false, out name, out type);
		}

		/// <summary>Adds the joins of every name of the common ID (the last one too when it is a component).</summary>
		public void Join(string commonId)
		{
			string name;
			Type type;
			Resolve(commonId, true, out name, out type);
		}

		/// <summary>Adds an output column named by its database column.</summary>
		public void AddOutput(string commonId)
		{
			string name;
			Type type;
			string column = Column(commonId, out name, out type);
			string unique = name;
			for (int n = 2; outputNames.Contains(unique); n++)
				unique = name + "_" + n.ToString(CultureInfo.InvariantCulture);
			outputs.Add(column + " AS " + unique);
			outputNames.Add(unique);
			outputTypes.Add(type);
		}

		/// <summary>Adds a table by name (the root table is there already).</summary>
		public void AddTable(string table)
		{
			if (!string.IsNullOrEmpty(table) && !table.Equals(root.Table, StringComparison.OrdinalIgnoreCase) && !tables.Contains(table))
				tables.Add(table);
		}

		/// <summary>ANDs a condition written here, with its values.</summary>
		public void AddCondition(string sql, params object[] conditionValues)
		{
			foreach (object v in conditionValues)
				sql = ReplaceFirst(sql, "?", Parameter(v));
			Append(where, sql, Concatinator.And);
		}

		/// <summary>ANDs the operatives: conditions, nested groups, free-form SQL; table operatives add tables, common IDs without operator add joins.</summary>
		public void AddWhere(DBOperativeCollection operatives)
		{
			if (operatives == null)
				return;
			string sql = Conditions(operatives, Concatinator.And);
			if (sql.Length > 0)
				Append(where, "(" + sql + ")", Concatinator.And);
		}

		/// <summary>Adds the tables and joins of a list of table/join operatives.</summary>
		public void AddTablesAndJoins(DBOperativeCollection operatives)
		{
			if (operatives == null)
				return;
			foreach (IDOperative op in operatives)
			{
				if (op is IDOperativeByCommonID)
					Join(((IDOperativeByCommonID)op).QualifiedCommonID);
				else if (!(op is IDOpNestCollection) && !(op is IDOpFreeForm))
					AddTable(op.TableName);
			}
		}

		/// <summary>The SELECT: the root rows (distinct, by key) when rootRows, else the output columns.</summary>
		public string Sql(bool rootRows)
		{
			StringBuilder sql = new StringBuilder("SELECT ");
			if (rootRows)
				sql.Append("DISTINCT ").Append(root.Table).Append(".*");
			else
				sql.Append(outputs.Count > 0 ? string.Join(", ", outputs.ToArray()) : root.Table + ".*");
			sql.Append(" FROM ").Append(root.Table);
			foreach (string t in tables)
				sql.Append(", ").Append(t);
			foreach (string j in joins)
				sql.Append(' ').Append(j);
			if (where.Length > 0)
				sql.Append(" WHERE ").Append(where);
			if (rootRows)
				sql.Append(" ORDER BY ").Append(root.Table).Append('.').Append(root.Key.Column);
			return sql.ToString();
		}

		string Conditions(DBOperativeCollection operatives, Concatinator join)
		{
			StringBuilder sb = new StringBuilder();
			foreach (IDOperative op in operatives)
			{
				string part = null;
				Concatinator with = join;
				if (op is IDOperativeByCommonID)
				{
					IDOperativeByCommonID c = (IDOperativeByCommonID)op;
					if (c.HasOperator)
						part = Condition(c);
					else
						Join(c.QualifiedCommonID);
				}
				else if (op is IDOpNestCollection)
				{
					IDOpNestCollection n = (IDOpNestCollection)op;
					string inner = Conditions(n.Inner, n.InnerJoin == Concatinator.None ? Concatinator.And : n.InnerJoin);
					if (inner.Length > 0)
						part = "(" + inner + ")";
					if (n.OuterJoin != Concatinator.None)
						with = n.OuterJoin;
				}
				else if (op is IDOpFreeForm)
				{
					part = "(" + ((IDOpFreeForm)op).Sql + ")";
				}
				else if (op != null)
				{
					AddTable(op.TableName);
				}
				if (!string.IsNullOrEmpty(part))
					Append(sb, part, with);
			}
			return sb.ToString();
		}

		string Condition(IDOperativeByCommonID c)
		{
			string name;
			Type type;
			string column = Column(c.QualifiedCommonID, out name, out type);
			object value = c.Value;
			if (value is IComponent)
				value = ((IComponent)value).PrimaryKey;
			switch (c.Operator)
			{
				case ComparisonOperator.IsNull:
					return column + " IS NULL";
				case ComparisonOperator.Like:
					string text = Convert.ToString(Database.ToDbValue(value), CultureInfo.InvariantCulture).Replace('*', '%');
					if (text.IndexOf('%') < 0 && text.IndexOf('_') < 0)
						text += "%";
					return column + " LIKE " + Parameter(text);
				case ComparisonOperator.GreaterThan:
					return column + " > " + Parameter(value);
				case ComparisonOperator.LessThanOrEqual:
					return column + " <= " + Parameter(value);
				default:
					return value == null ? column + " IS NULL" : column + " = " + Parameter(value);
			}
		}

		string Parameter(object value)
		{
			values.Add(value);
			return "@p" + (values.Count - 1).ToString(CultureInfo.InvariantCulture);
		}

		string Resolve(string commonId, bool joinLast, out string name, out Type type)
		{
			string[] parts = (commonId ?? "").Split('.');
			ComponentMap current = root;
			string alias = root.Table;
			string path = "";
			if (parts.Length < 2)
			{
				name = root.Key.Column;
				type = root.Key.Property.PropertyType;
				return alias + "." + name;
			}
			for (int i = 1; i < parts.Length; i++)
			{
				bool last = i == parts.Length - 1;
				path += "." + parts[i];
				FieldMap f = current.Find(parts[i]);
				if (f != null)
				{
					if (!f.IsRelated || (last && !joinLast))
					{
						if (!last)
							throw new ArgumentException("Common ID " + commonId + ": " + parts[i] + " is not a component");
						name = f.Column;
						type = f.IsRelated ? ComponentMap.Of(f.RelatedClass).Key.Property.PropertyType : f.Property.PropertyType;
						return alias + "." + name;
					}
					ComponentMap related = ComponentMap.Of(f.RelatedClass);
					if (i == parts.Length - 2 && !joinLast && related.Key.Name == parts[i + 1])
					{
						// The key of a related component is the owner's foreign-key column (" " or NULL when there is none).
						name = related.Key.Column;
						type = related.Key.Property.PropertyType;
						return alias + "." + f.Column;
					}
					alias = JoinTable(path, related.Table, related.Key.Column, alias + "." + f.Column);
					current = related;
					continue;
				}
				ChildMap child = current.FindChild(parts[i]);
				if (child == null)
					throw new ArgumentException("Common ID " + commonId + ": " + current.Type.Name + " has no mapped property " + parts[i]);
				ComponentMap item = ComponentMap.Of(child.ItemClass);
				alias = JoinTable(path, item.Table, child.ForeignKey, alias + "." + current.Key.Column);
				current = item;
			}
			name = current.Key.Column;
			type = current.Key.Property.PropertyType;
			return alias + "." + name;
		}

		string JoinTable(string path, string table, string column, string equalTo)
		{
			string alias;
			if (aliasByPath.TryGetValue(path, out alias))
				return alias;
			alias = "J" + (aliasByPath.Count + 1).ToString(CultureInfo.InvariantCulture);
			aliasByPath[path] = alias;
			joins.Add("LEFT JOIN " + table + " " + alias + " ON " + alias + "." + column + " = " + equalTo);
			return alias;
		}

		static void Append(StringBuilder sb, string part, Concatinator with)
		{
			if (sb.Length > 0)
				sb.Append(with == Concatinator.Or ? " OR " : " AND ");
			sb.Append(part);
		}

		static string ReplaceFirst(string text, string find, string with)
		{
			int at = text.IndexOf(find, StringComparison.Ordinal);
			return at < 0 ? text : text.Substring(0, at) + with + text.Substring(at + find.Length);
		}
	}
}
