using System;
using System.Data;
using System.IO;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Xunit;

namespace Planning.Tests
{
	/// <summary>A fresh database from the stand-in's and src/App_Data's schema and seed, and the signed-in planner.</summary>
	public sealed class Store : IDisposable
	{
		public readonly string File = Path.Combine(Path.GetTempPath(), "planning-store-" + Guid.NewGuid().ToString("N") + ".db");
		public readonly AccessUser User;

		public Store()
		{
			Database.AppRoot = Path.Combine(Portal.Root, "src");
			Database.FilePath = File;
			Result result = Database.EnsureCreated();
			Assert.True(result.IsSuccess, result.Description);
			User = AccessUser.Load("planner");
		}

		/// <summary>A new component for the planner.</summary>
		public T New<T>() where T : class
		{
			return ServerApplication.NewComponent<T>(User);
		}

		/// <summary>The component of the key, loaded.</summary>
		public T Load<T>(object key) where T : class, IComponent
		{
			T component = New<T>();
			ComponentMap.SetPrimaryKey(component, key);
			Result result = component.LoadByKey();
			Assert.True(result.IsSuccess && !result.IsNoDataFound, typeof(T).Name + " " + key + " " + result.Description);
			return component;
		}

		/// <summary>The first value of the query (null when no row).</summary>
		public static object Value(string sql, params object[] values)
		{
			DataTable table = Database.Query(sql, values);
			return table.Rows.Count == 0 ? null : table.Rows[0][0];
		}

		public static long Count(string sql, params object[] values)
		{
			return Convert.ToInt64(Value("SELECT COUNT(*) " + sql, values));
		}

		public void Dispose()
		{
			System.IO.File.Delete(File);
		}
	}
}
