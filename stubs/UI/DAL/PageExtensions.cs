// Stand-in of the suite's portal (Welririx.Core.DAL): page extensions, user controls an agency adds to a page for a
// class name (ServerApplication.GetPageExtensionCollection fills the collection from stand-in data).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using Welririx.Core.DAL;
using Welririx.Core.Data;

namespace Welririx.Core.DAL
{
	/// <summary>One page extension: the user control added to a page for a class name.</summary>
	public class AgencyPageExtension
	{
		public AgencyPageExtension(string pageName, string controlPath)
		{
			PageName = pageName;
			ControlPath = controlPath;
		}

		public string PageName { get; private set; }
		/// <summary>The web path of the user control ("/X.ascx").</summary>
		public string ControlPath { get; private set; }
	}

	/// <summary>The page extensions of some class names.</summary>
	public class AgencyPageExtensionColl : List<AgencyPageExtension>
	{
		public void Add(string pageName, string controlPath)
		{
			Add(new AgencyPageExtension(pageName, controlPath));
		}
	}

	/// <summary>Adds page extensions to a page.</summary>
	public static class ServerControlUtils
	{
		/// <summary>Loads the user control of every extension for the page into the container (replacing those loaded before).</summary>
		public static Result AddPageExtensionCollection(AgencyPageExtensionColl coll, string pageName, Control container)
		{
			Result result = Result.Success;
			if (coll == null || container == null || container.Page == null)
				return result;
			int n = 0;
			foreach (AgencyPageExtension extension in coll)
			{
				if (!string.Equals(extension.PageName, pageName, System.StringComparison.OrdinalIgnoreCase))
					continue;
				string id = container.ID + "_x" + (n++);
				Control old = container.FindControl(id);
				if (old != null)
					container.Controls.Remove(old);
				Control content = container.Page.LoadControl(extension.ControlPath);
				content.ID = id;
				container.Controls.Add(content);
			}
			Welririx.UI.Web.Controls.Page page = container.Page as Welririx.UI.Web.Controls.Page;
			if (page != null)
				page.ControlsChanged();
			return result;
		}
	}
}

namespace Welririx.Core
{
	public static partial class ServerApplication
	{
		/// <summary>The page extensions of the class names (stand-in table PAGEEXTENSION).</summary>
		public static Result GetPageExtensionCollection(ArrayList classNames, out AgencyPageExtensionColl coll)
		{
			Result result = Result.Success;
			coll = new AgencyPageExtensionColl();
			try
			{
				foreach (object className in classNames ?? new ArrayList())
					foreach (DataRow row in Database.Query("SELECT PAGENAME, CONTROLPATH FROM PAGEEXTENSION WHERE CLASSNAME = @p0 ORDER BY EXTENSIONKEY", Convert.ToString(className)).Rows)
						coll.Add(Convert.ToString(row["PAGENAME"]), Convert.ToString(row["CONTROLPATH"]));
			}
			catch (Exception e)
			{
				result = new Result(-1, ResultSeverity.Error, e.Message, e);
			}
			return result;
		}
	}
}
