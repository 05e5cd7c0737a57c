// Stand-in of the suite's portal (Welririx.Core.Data): the one SQLite file, one connection per thread, transactions.
using System;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Web;
using Mono.Data.Sqlite;

namespace Welririx.Core.Data
{
	/// <summary>The database: a SQLite file made from the stand-in's schema and seed, then the application's
	/// App_Data/schema.sql and seed.sql, when it is missing. Values are parameters @p0, @p1, ...; dates are text "yyyy-MM-dd HH:mm:ss".</summary>
	public static class Database
	{
		/// <summary>How dates are stored.</summary>
		public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

		static readonly object createLock = new object();
		static string appRoot;
		static string filePath;

		[ThreadStatic] static SqliteConnection connection;
		[ThreadStatic] static string connectionPath;
		[ThreadStatic] static SqliteTransaction transaction;
		[ThreadStatic] static int transactionDepth;

		/// <summary>The web root (the folder with App_Data); set directly outside the web.</summary>
		public static string AppRoot
		{
			get
			{
				if (appRoot != null)
					return appRoot;
				string root = null;
				try { root = HttpRuntime.AppDomainAppPath; }
				catch (Exception) { }
				return root ?? Directory.GetCurrentDirectory();
			}
			set { appRoot = value; }
		}

		/// <summary>The database file: set directly, else the environment's PLANNING_DB (a test's own file), else the DatabaseFile setting relative to the web root.</summary>
		public static string FilePath
		{
			get
			{
				if (filePath != null)
					return filePath;
				string setting = Environment.GetEnvironmentVariable("PLANNING_DB");
				if (!string.IsNullOrEmpty(setting))
					return setting;
				try { setting = ConfigurationManager.AppSettings["DatabaseFile"]; }
				catch (Exception) { }
				if (string.IsNullOrEmpty(setting))
					setting = "App_Data/planning.db";
				return Path.GetFullPath(Path.Combine(AppRoot, setting));
			}
			set { filePath = value; }
		}

		/// <summary>Makes the database file when it is missing.</summary>
		public static Result EnsureCreated()
		{
			Result result = Result.Success;
			string path = FilePath;
			lock (createLock)
			{
				if (File.Exists(path))
					return result;
				string dir = Path.GetDirectoryName(path);
				if (!string.IsNullOrEmpty(dir))
					Directory.CreateDirectory(dir);
				string building = path + ".new";
				if (File.Exists(building))
					File.Delete(building);
				try
				{
					using (SqliteConnection c = new SqliteConnection("Data Source=" + building + ";Version=3;"))
					{
						c.Open();
						RunScript(c, Resource("schema.sql"));
						RunScript(c, Resource("seed.sql"));
						foreach (string name in new[] { "schema.sql", "seed.sql" })
						{
							string file = Path.Combine(AppRoot, "App_Data", name);
							if (File.Exists(file))
								RunScript(c, File.ReadAllText(file));
						}
					}
					SqliteConnection.ClearAllPools();
					File.Move(building, path);
				}
				catch (Exception e)
				{
					result = new Result(-1, ResultSeverity.Critical, "Could not create the database " + path + ": " + e.Message, e);
				}
			}
			return result;
		}

		/// <summary>Runs the SQL and returns its rows; values are the parameters @p0, @p1, ...</summary>
		public static DataTable Query(string sql, params object[] values)
		{
			using (SqliteCommand command = Command(sql, values))
			using (SqliteDataReader reader = command.ExecuteReader())
				return ReadTable(reader, new DataTable());
		}

		/// <summary>Runs the SQL and returns the number of rows changed; values are the parameters @p0, @p1, ...</summary>
		public static int Execute(string sql, params object[] values)
		{
			using (SqliteCommand command = Command(sql, values))
				return command.ExecuteNonQuery();
		}

		/// <summary>Starts a transaction on this thread's connection (nested calls join the open one).</summary>
		public static Result BeginTransaction()
		{
			if (transactionDepth == 0)
				transaction = Connection().BeginTransaction();
			transactionDepth++;
			return Result.Success;
		}

		/// <summary>Commits when the outermost transaction ends.</summary>
		public static Result CommitTransaction()
		{
			if (transactionDepth == 0)
				return Result.Success;
			transactionDepth--;
			if (transactionDepth == 0)
			{
				transaction.Commit();
				transaction.Dispose();
				transaction = null;
			}
			return Result.Success;
		}

		/// <summary>Undoes the open transaction (all levels).</summary>
		public static Result RollBackTransaction()
		{
			if (transactionDepth > 0)
			{
				transactionDepth = 0;
				transaction.Rollback();
				transaction.Dispose();
				transaction = null;
			}
			return Result.Success;
		}

		/// <summary>The value as it is stored: dates as text, enums as integers, bools as 0/1, null as NULL.</summary>
		public static object ToDbValue(object value)
		{
			if (value == null)
				return DBNull.Value;
			if (value is DateTime)
				return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
			if (value is Enum)
				return Convert.ToInt64(value, CultureInfo.InvariantCulture);
			if (value is bool)
				return (bool)value ? 1 : 0;
			if (value is decimal)
				return (double)(decimal)value;
			return value;
		}

		static SqliteCommand Command(string sql, object[] values)
		{
			SqliteCommand command = Connection().CreateCommand();
			command.CommandText = sql;
			command.Transaction = transaction;
			if (values != null)
				for (int i = 0; i < values.Length; i++)
					command.Parameters.Add(new SqliteParameter("@p" + i.ToString(CultureInfo.InvariantCulture), ToDbValue(values[i])));
			return command;
		}

		static SqliteConnection Connection()
		{
			string path = FilePath;
			if (connection != null && connectionPath == path)
				return connection;
			if (connection != null)
			{
				if (transaction != null)
					transaction.Dispose();
				transaction = null;
				transactionDepth = 0;
				connection.Dispose();
				connection = null;
			}
			Result created = EnsureCreated();
			if (created.HasFailed)
				throw new InvalidOperationException(created.Description, created.Exception);
			SqliteConnection c = new SqliteConnection("Data Source=" + path + ";Version=3;");
			c.Open();
			using (SqliteCommand pragma = c.CreateCommand())
			{
				pragma.CommandText = "PRAGMA busy_timeout = 10000;";
				pragma.ExecuteNonQuery();
			}
			connection = c;
			connectionPath = path;
			return c;
		}

		/// <summary>Reads every row into the table; a column takes the type of its first value (text when the stored types differ).</summary>
		internal static DataTable ReadTable(SqliteDataReader reader, DataTable table)
		{
			int count = reader.FieldCount;
			System.Collections.Generic.List<object[]> read = new System.Collections.Generic.List<object[]>();
			Type[] types = new Type[count];
			while (reader.Read())
			{
				object[] row = new object[count];
				for (int i = 0; i < count; i++)
				{
					object v;
					try { v = reader.GetValue(i); }
					catch (Exception) { v = RawText(reader, i); }
					row[i] = v;
					if (v != null && v != DBNull.Value)
					{
						if (types[i] == null)
							types[i] = v.GetType();
						else if (types[i] != v.GetType())
							types[i] = typeof(string);
					}
				}
				read.Add(row);
			}
			for (int i = 0; i < count; i++)
			{
				string name = reader.GetName(i);
				string unique = name;
				for (int n = 2; table.Columns.Contains(unique); n++)
					unique = name + "_" + n.ToString(CultureInfo.InvariantCulture);
				table.Columns.Add(unique, types[i] ?? typeof(string));
			}
			foreach (object[] row in read)
			{
				for (int i = 0; i < count; i++)
					if (types[i] == typeof(string) && row[i] != null && row[i] != DBNull.Value && !(row[i] is string))
						row[i] = Welririx.Core.Business.ComponentMap.ConvertTo(row[i], typeof(string));
				table.Rows.Add(row);
			}
			return table;
		}

		/// <summary>The stored text of a value the declared column type cannot read (e.g. "" in a DATETIME column).</summary>
		static object RawText(SqliteDataReader reader, int i)
		{
			try { return reader.GetString(i); }
			catch (Exception) { return DBNull.Value; }
		}

		static void RunScript(SqliteConnection c, string sql)
		{
			if (string.IsNullOrWhiteSpace(sql))
				return;
			using (SqliteTransaction t = c.BeginTransaction())
			using (SqliteCommand command = c.CreateCommand())
			{
				command.Transaction = t;
				command.CommandText = sql;
				command.ExecuteNonQuery();
				t.Commit();
			}
		}

		/// <summary>The stand-in's own SQL file embedded in the assembly (stubs/Data/name).</summary>
		static string Resource(string name)
		{
			Assembly assembly = typeof(Database).Assembly;
			foreach (string resource in assembly.GetManifestResourceNames())
			{
				if (resource.EndsWith("." + name, StringComparison.OrdinalIgnoreCase) || resource == name)
				{
					using (Stream s = assembly.GetManifestResourceStream(resource))
					using (StreamReader r = new StreamReader(s))
						return r.ReadToEnd();
				}
			}
			throw new InvalidOperationException("The stand-in's " + name + " is not embedded in the assembly.");
		}
	}
}
