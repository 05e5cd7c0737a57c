// Stand-in of the suite's portal (Welririx.Core.Data): schema loader, data source and pagers, thin wrappers over SqlQuery and System.Data.
using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core.Business;
using Welririx.Core.Data.Paging;

namespace Welririx.Core.Data
{
	/// <summary>The root component of a query and the common IDs whose joins it needs.</summary>
	public class CDBSchema
	{
		internal Type Root;
		internal readonly List<string> Paths = new List<string>();
	}

	/// <summary>Builds a schema from common IDs.</summary>
	public class SchemaLoader
	{
		/// <summary>Starts a schema rooted at the common ID's first name, with the joins of the common ID.</summary>
		public Result GenerateSchemaByCommonID(string prefix, string commonId, ref CDBSchema schema)
		{
			schema = null;
			return AddToSchemaByCommonID(prefix, commonId, ref schema);
		}

		/// <summary>Adds the joins of the common ID to the schema (starts one when it is null).</summary>
		public Result AddToSchemaByCommonID(string prefix, string commonId, ref CDBSchema schema)
		{
			Result result = Result.Success;
			try
			{
				CDBSchema s = schema ?? new CDBSchema { Root = SqlQuery.RootOf(prefix, commonId) };
				new SqlQuery(s.Root).Join(commonId);
				s.Paths.Add(commonId);
				schema = s;
			}
			catch (Exception e)
			{
				result = new Result(-1, ResultSeverity.Error, e.Message, e);
			}
			return result;
		}
	}

	/// <summary>Runs one SELECT of output columns over a schema.</summary>
	public class DataSource
	{
		CDBSchema schema;

		public Result Init(CDBSchema schema, object provider)
		{
			this.schema = schema;
			return Result.Success;
		}

		/// <summary>Selects the output columns (named by their database columns, typed by their properties) where the
		/// operatives hold (the callers give no joins). The rows come back as the pager's first table.</summary>
		public Result Select_AsSingleTable(DBOperativeCollection outputColumns, DBOperativeCollection wheres, DBOperativeCollection joins, ref DataSetPager pager)
		{
			Result result = Result.Success;
			try
			{
				SqlQuery q = new SqlQuery(schema.Root);
				foreach (string path in schema.Paths)
					q.Join(path);
				foreach (IDOperative op in outputColumns)
					if (op is IDOperativeByCommonID)
						q.AddOutput(((IDOperativeByCommonID)op).QualifiedCommonID);
				q.AddWhere(wheres);
				DataTable rows = Database.Query(q.Sql(false), q.Values);
				DataTablePager table = new DataTablePager();
				for (int i = 0; i < q.OutputNames.Count; i++)
				{
					Type t = Nullable.GetUnderlyingType(q.OutputTypes[i]) ?? q.OutputTypes[i];
					table.Columns.Add(q.OutputNames[i], t.IsEnum ? typeof(int) : t);
				}
				foreach (DataRow row in rows.Rows)
				{
					object[] values = new object[q.OutputNames.Count];
					for (int i = 0; i < values.Length; i++)
						values[i] = row.IsNull(i) ? DBNull.Value : ComponentMap.ConvertTo(row[i], table.Columns[i].DataType);
					table.Rows.Add(values);
				}
				pager = new DataSetPager();
				pager.Tables.Add(table);
			}
			catch (Exception e)
			{
				result = new Result(-1, ResultSeverity.Error, e.Message, e);
			}
			return result;
		}
	}
}

namespace Welririx.Core.Data.Paging
{
	/// <summary>The tables of a select.</summary>
	public class DataSetPager
	{
		public List<DataTablePager> Tables { get; } = new List<DataTablePager>();
	}

	/// <summary>A table of rows.</summary>
	public class DataTablePager : DataTable
	{
	}
}
