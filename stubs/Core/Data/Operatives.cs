// Stand-in of the suite's portal (Welririx.Core.Data): query operatives (output columns, conditions, groups, tables, free-form SQL).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using Welririx.Core.Business;

namespace Welririx.Core.Data
{
	/// <summary>How a value is compared with the column of a common ID.</summary>
	public enum ComparisonOperator { Equal, Like, IsNull, GreaterThan, LessThanOrEqual }

	/// <summary>How an operative joins the one before it (None: And).</summary>
	public enum Concatinator { And, Or, None }

	/// <summary>A table of a query: qualifier prefix and table name. Base of every operative.</summary>
	public class IDOperative
	{
		public IDOperative(string qualifierPrefix, string tableName)
		{
			Prefix = qualifierPrefix ?? "";
			TableName = tableName ?? "";
		}

		protected IDOperative() { Prefix = ""; TableName = ""; }

		public string Prefix { get; protected set; }
		public string TableName { get; protected set; }
		/// <summary>The value compared with (null for output columns and tables).</summary>
		public object Value { get; set; }
	}

	/// <summary>A common ID (a property path from a root component, e.g. "Review.PlanningApplication.ApplicationNumber"):
	/// an output column or join when no operator is given, else a condition.</summary>
	public class IDOperativeByCommonID : IDOperative
	{
		public IDOperativeByCommonID(string prefix, string commonId)
		{
			Prefix = prefix ?? "";
			QualifiedCommonID = commonId ?? "";
		}

		public IDOperativeByCommonID(string prefix, string commonId, ComparisonOperator op) : this(prefix, commonId)
		{
			Operator = op;
			HasOperator = true;
		}

		public IDOperativeByCommonID(string prefix, string commonId, ComparisonOperator op, object value) : this(prefix, commonId, op)
		{
			Value = value;
		}

		/// <summary>The common ID (property path, first part the root component's class name).</summary>
		public string QualifiedCommonID { get; set; }
		public ComparisonOperator Operator { get; set; }
		public bool HasOperator { get; private set; }
	}

	/// <summary>A group of operatives joined by innerJoin, the group joined to the operative before it by outerJoin.</summary>
	public class IDOpNestCollection : IDOperative
	{
		public IDOpNestCollection(DBOperativeCollection inner, Concatinator innerJoin, Concatinator outerJoin)
		{
			Inner = inner ?? new DBOperativeCollection();
			InnerJoin = innerJoin;
			OuterJoin = outerJoin;
		}

		public DBOperativeCollection Inner { get; private set; }
		public Concatinator InnerJoin { get; private set; }
		public Concatinator OuterJoin { get; private set; }
	}

	/// <summary>A condition written in SQL, used as written.</summary>
	public class IDOpFreeForm : IDOperative
	{
		public IDOpFreeForm(string sql)
		{
			Sql = sql ?? "";
		}

		public string Sql { get; private set; }
	}

	/// <summary>A list of operatives.</summary>
	public class DBOperativeCollection : IEnumerable<IDOperative>
	{
		readonly List<IDOperative> items = new List<IDOperative>();

		public int Count { get { return items.Count; } }
		public IDOperative this[int index] { get { return items[index]; } }

		public int Add(IDOperative operative)
		{
			items.Add(operative);
			return items.Count - 1;
		}

		/// <summary>Adds "member path op value" from a lambda such as x => x.PlanningApplication.ExpireDateTime > today
		/// (==, >; == null is IsNull).</summary>
		public int Add<T>(Expression<Func<T, bool>> predicate)
		{
			return Add(ExpressionOperative.From(typeof(T), predicate.Body));
		}

		public void RemoveAt(int index) { items.RemoveAt(index); }

		public IEnumerator<IDOperative> GetEnumerator() { return items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
	}

	/// <summary>Turns a comparison lambda into a common-ID operative.</summary>
	static class ExpressionOperative
	{
		public static IDOperative From(Type rootInterface, Expression body)
		{
			BinaryExpression binary = body as BinaryExpression;
			if (binary == null)
				throw new ArgumentException("Only a comparison of a member path with a value can be translated: " + body);
			string path = MemberPath(binary.Left);
			object value = Expression.Lambda(binary.Right).Compile().DynamicInvoke();
			ComparisonOperator op;
			switch (binary.NodeType)
			{
				case ExpressionType.Equal: op = value == null ? ComparisonOperator.IsNull : ComparisonOperator.Equal; break;
				case ExpressionType.GreaterThan: op = ComparisonOperator.GreaterThan; break;
				default: throw new ArgumentException("Operator not translated: " + binary.NodeType);
			}
			Type root = ComponentMap.ImplementationOf(rootInterface) ?? rootInterface;
			string ns = root.Namespace ?? "";
			string prefix = ns.StartsWith("Welririx.") ? ns.Substring("Welririx.".Length) : ns;
			return new IDOperativeByCommonID(prefix, root.Name + "." + path, op, value);
		}

		static string MemberPath(Expression e)
		{
			MemberExpression member = e as MemberExpression;
			if (member == null)
				throw new ArgumentException("Not a member path: " + e);
			if (member.Expression is ParameterExpression)
				return member.Member.Name;
			return MemberPath(member.Expression) + "." + member.Member.Name;
		}
	}
}
