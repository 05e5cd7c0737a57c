// Stand-in of the suite's portal (Welririx.Core.AccessControl): the signed-in user, their employee and their access grants.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.Core.AccessControl
{
	public interface IAccessUserBase
	{
		IEmployee Employee { get; }
	}

	public interface IAccessUser : IAccessUserBase
	{
	}

	public interface IAccessItemBase
	{
		int AccessId { get; set; }
	}

	public interface IAccessItem : IAccessItemBase, IComponent
	{
	}

	/// <summary>An access item: an id for an access path ("/"-joined), stand-in table ACCESSITEM.</summary>
	[Table("ACCESSITEM")]
	public class AccessItem : Component, IAccessItem
	{
		[Column("ACCESSID", PrimaryKey = true)] public int AccessId { get; set; }
		[Column("PATH")] public string Path { get; set; }
	}

	/// <summary>Who the user is, handed to components made for the user.</summary>
	public class UserInfo
	{
	}

	/// <summary>The signed-in user (stand-in tables USERS, USERGRANT). A path is granted when a grant of the user is the
	/// path or a prefix of it (whole parts, joined by "/").</summary>
	public class AccessUser : IAccessUser, IReadOnlyComponent
	{
		readonly List<string> grants = new List<string>();

		/// <summary>Loads the user, their employee and their grants; null when there is no such user.</summary>
		public static AccessUser Load(string userId)
		{
			DataTable users = Database.Query("SELECT USERID, EMPLOYEEID FROM USERS WHERE USERID = @p0", userId ?? "");
			if (users.Rows.Count == 0)
				return null;
			AccessUser user = new AccessUser();
			user.UserId = Convert.ToString(users.Rows[0]["USERID"], CultureInfo.InvariantCulture);
			Employee employee = new Employee();
			employee.EmployeeID = Convert.ToString(users.Rows[0]["EMPLOYEEID"], CultureInfo.InvariantCulture);
			employee.LoadByKey();
			employee.User = user;
			user.Employee = employee;
			user.UserInfo = new UserInfo();
			foreach (DataRow row in Database.Query("SELECT PATH FROM USERGRANT WHERE USERID = @p0", user.UserId).Rows)
				user.grants.Add(Convert.ToString(row["PATH"], CultureInfo.InvariantCulture).Trim('/'));
			return user;
		}

		public string UserId { get; private set; }
		public IEmployee Employee { get; private set; }
		public UserInfo UserInfo { get; private set; }

		public bool HasAccess(params string[] pathParts)
		{
			return HasPath(string.Join("/", pathParts ?? new string[0]));
		}

		public bool HasAccess(IList<string> pathParts)
		{
			return HasPath(string.Join("/", new List<string>(pathParts ?? new string[0]).ToArray()));
		}

		/// <summary>Both "/"-joined paths must be granted.</summary>
		public bool HaveAccRight(string accPath, string requiredAccPath)
		{
			return HasPath(accPath) && HasPath(requiredAccPath);
		}

		/// <summary>The id of the access item whose path is the longest prefix of the path; fails when none is.</summary>
		public int GetAccessId(string[] path, out Result result)
		{
			string joined = string.Join("/", path ?? new string[0]);
			int id = 0;
			int length = -1;
			foreach (DataRow row in Database.Query("SELECT ACCESSID, PATH FROM ACCESSITEM").Rows)
			{
				string itemPath = Convert.ToString(row["PATH"], CultureInfo.InvariantCulture).Trim('/');
				if (IsPrefix(itemPath, joined) && itemPath.Length > length)
				{
					id = Convert.ToInt32(row["ACCESSID"], CultureInfo.InvariantCulture);
					length = itemPath.Length;
				}
			}
			result = length < 0 ? new Result(-1, ResultSeverity.Error, "No access item for " + joined) : Result.Success;
			return id;
		}

		/// <summary>The "/"-joined path of an access item.</summary>
		public Result GetAccPath(int accessId, ref string path)
		{
			DataTable t = Database.Query("SELECT PATH FROM ACCESSITEM WHERE ACCESSID = @p0", accessId);
			if (t.Rows.Count == 0)
				return new Result(-1, ResultSeverity.Error, "No access item " + accessId.ToString(CultureInfo.InvariantCulture));
			path = Convert.ToString(t.Rows[0]["PATH"], CultureInfo.InvariantCulture).Trim('/');
			return Result.Success;
		}

		/// <summary>The parts of the path of an access item.</summary>
		public Result GetAccessPath(int accessId, out IList<string> path)
		{
			string joined = null;
			Result result = GetAccPath(accessId, ref joined);
			path = result.IsSuccess ? new List<string>(joined.Split('/')) : new List<string>();
			return result;
		}

		/// <summary>This stand-in has no licence server: always refused.</summary>
		public bool HasPurchasedServerLicense(string licenseName)
		{
			return false;
		}

		/// <summary>The data provider of the user (this stand-in has one database).</summary>
		public object GetProvider()
		{
			return this;
		}

		bool HasPath(string path)
		{
			path = (path ?? "").Trim('/');
			foreach (string grant in grants)
				if (IsPrefix(grant, path))
					return true;
			return false;
		}

		static bool IsPrefix(string prefix, string path)
		{
			return path == prefix || prefix.Length == 0 || path.StartsWith(prefix + "/", StringComparison.Ordinal);
		}
	}
}
