// Stand-in of the suite's portal (Welririx.UI.Web and the other modules' applets): the viewers of the other modules
// (parcel, property, address, asset, roadway) show the record opened on Portal/RecordViewer.aspx; the pickers
// (employees, application groups) list rows on Portal/Picker.aspx and hand back the grid state.
using System;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	/// <summary>Shows one component of another module, loaded by the key it is opened with (the first argument).</summary>
	public abstract class RecordViewerApplet : ChildVisualApplet
	{
		/// <summary>The moniker of the component shown.</summary>
		protected abstract string ComponentMoniker { get; }

		protected override string PageUrl { get { return PagePath + "/Portal/RecordViewer.aspx"; } }

		public override Result InitView(object key)
		{
			return InitView(new object[] { key });
		}

		/// <summary>The first argument is the key; the others (flags, linear positions) are not used.</summary>
		public Result InitView(params object[] args)
		{
			Result result = Result.Success;
			if (args == null || args.Length == 0)
				return new Result(-1, ResultSeverity.Error, "No key was given.");
			IComponent record = NewComponent(ComponentMoniker) as IComponent;
			if (record == null)
				return new Result(-1, ResultSeverity.Error, "There is no component " + ComponentMoniker + ".");
			object key = args[0];
			int number;
			if (key is string && int.TryParse((string)key, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				key = number;
			record.PrimaryKey = key;
			result = record.LoadByKey();
			if (result.IsSuccess && (result.IsNoDataFound || !record.IsLoaded))
				return OpenMessageBox("There is no record " + Converter.CastToString(args[0]) + ".");
			if (result.IsSuccess)
			{
				CompList.Add(record, "Record");
				DefaultTitle = ComponentMoniker.Substring(ComponentMoniker.LastIndexOf('.') + 1) + " " + Converter.CastToString(args[0]);
				result = OpenWindow(PageUrl, 600, 400);
			}
			return result;
		}
	}

	/// <summary>Lists rows to choose from; OnSelect closes handing the grid state (chosen rows, key) to the caller.</summary>
	public abstract class PickerApplet : ChildVisualApplet
	{
		protected override string PageUrl { get { return PagePath + "/Portal/Picker.aspx"; } }

		/// <summary>The grid columns: id, caption, bind (the first one is the key).</summary>
		protected abstract string[][] Columns { get; }

		/// <summary>The rows whose text matches the filter, one table column per grid column in order.</summary>
		protected abstract DataTable Rows(string filter);

		protected Result Open(string title, string filter)
		{
			SaveStateValue("Filter", filter ?? "");
			DefaultTitle = title;
			return OpenModalWindow(PageUrl, 600, 400, title);
		}

		/// <summary>Sets up the grid and lists the rows of the starting filter.</summary>
		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			Grid grid = FindControl("gPick") as Grid;
			if (grid == null)
				return result;
			grid.Columns.Clear();
			foreach (string[] c in Columns)
				grid.Columns.Add(new GridColumn(c[0], c[1], c[2]));
			grid.KeyColumn = Columns[0][0];
			grid.MultiSelect = false;
			string filter = GetStateValue("Filter") as string ?? "";
			SetControlValue(GetDecoratedName("ebFilter"), filter);
			return result + grid.AddData(Rows(filter));
		}

		/// <summary>Lists the rows again with the filter typed in.</summary>
		public Result OnFilter()
		{
			GridState grid = GetControlValue("gPick") as GridState;
			if (grid == null)
				return Result.Success;
			return grid.AddData(Rows(Converter.CastToString(GetControlValue("ebFilter")).Trim()));
		}

		public Result OnSelect()
		{
			GridState grid = GetControlValue("gPick") as GridState;
			if (grid == null || grid.SelectedKey == null)
				return OpenMessageBox("Choose a row.");
			return CloseModalView(grid);
		}

		public Result OnCancel()
		{
			return CloseModalView();
		}

		/// <summary>A LIKE pattern of the filter text.</summary>
		protected static string Pattern(string filter)
		{
			return "%" + (filter ?? "").Replace('*', '%') + "%";
		}
	}

	/// <summary>Shows the fields of the record of a RecordViewerApplet (component "Record").</summary>
	public class RecordView : System.Web.UI.WebControls.WebControl
	{
		protected override void Render(HtmlTextWriter writer)
		{
			Welririx.UI.Web.Controls.Page page = Page as Welririx.UI.Web.Controls.Page;
			object record = page != null && page.Applet != null ? page.Applet.CompList.GetById<object>("Record") : null;
			if (record == null)
				return;
			writer.Write("<table class=\"wx-record\">");
			foreach (PropertyInfo p in record.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (p.GetIndexParameters().Length > 0 || p.Name == "User" || p.Name == "ProcessCollectionsRecursively")
					continue;
				object value = p.GetValue(record, null);
				if (value != null && !(value is IComponent) && !(value is string) && !(value is DateTime) && !value.GetType().IsPrimitive && !value.GetType().IsEnum && !(value is decimal))
					continue;
				writer.Write("<tr><th>" + HttpUtility.HtmlEncode(p.Name) + "</th><td>" + HttpUtility.HtmlEncode(Welririx.UI.Web.Controls.Binder.Format(value)) + "</td></tr>");
			}
			writer.Write("</table>");
		}
	}
}

namespace Welririx.Property
{
	using Welririx.UI.Web;

	/// <summary>Stand-in viewer of a parcel.</summary>
	public class ParcelViewerApplet : RecordViewerApplet
	{
		protected override string ComponentMoniker { get { return "Welririx.Property.Parcel"; } }
	}

	/// <summary>Stand-in viewer of a property.</summary>
	public class PropertyViewerApplet : RecordViewerApplet
	{
		protected override string ComponentMoniker { get { return "Welririx.Property.Property"; } }
	}

	/// <summary>Stand-in viewer of an address.</summary>
	public class AddressViewerApplet : RecordViewerApplet
	{
		protected override string ComponentMoniker { get { return "Welririx.Property.Address"; } }
	}
}

namespace Welririx.AssetManagement
{
	using Welririx.UI.Web;

	/// <summary>Stand-in viewer of an asset.</summary>
	public class AssetInfoViewerApplet : RecordViewerApplet
	{
		protected override string ComponentMoniker { get { return "Welririx.AssetManagement.Asset"; } }
	}
}

namespace Welririx.AssetManagement.Roadway
{
	using Welririx.UI.Web;

	/// <summary>Stand-in viewer of a roadway asset (opened with the asset key, the linear from/to positions and a flag).</summary>
	public class RoadwayInfoViewerApplet : RecordViewerApplet
	{
		protected override string ComponentMoniker { get { return "Welririx.AssetManagement.Asset"; } }
	}
}

namespace Welririx.Resources
{
	using Welririx.UI.Web;

	/// <summary>Stand-in picker of employees (stand-in table EMPLOYEE); the key is the employee id.</summary>
	public class InspectorPopupApplet : PickerApplet
	{
		/// <summary>Opened with (modal, multi-select, component moniker, key bind) by the callers.</summary>
		public Result InitView(bool modal, bool multiSelect, string moniker, string keyBind)
		{
			return Open("Employees", "");
		}

		public override Result InitView()
		{
			return Open("Employees", "");
		}

		protected override string[][] Columns
		{
			get
			{
				return new string[][] {
					new string[] { "EmployeeID", "Employee", "Employee.EmployeeID" },
					new string[] { "Name", "Name", "Employee.Name" } };
			}
		}

		protected override DataTable Rows(string filter)
		{
			return Database.Query("SELECT EMPLOYEEID AS EmployeeID, NAME AS Name FROM EMPLOYEE WHERE EMPLOYEEID LIKE @p0 OR NAME LIKE @p0 ORDER BY EMPLOYEEID", Pattern(filter));
		}
	}
}

namespace Welririx.CDR
{
	using Welririx.UI.Web;

	/// <summary>Stand-in picker of application groups (stand-in table APPLICATIONGROUP); the key is the group key.</summary>
	public class ApplicationGroupPopupApplet : PickerApplet
	{
		/// <summary>Opened with (modal, product family, the group name typed so far).</summary>
		public Result InitView(bool modal, CDRProductFamily family, string groupName)
		{
			return Open("Application groups", groupName);
		}

		public override Result InitView()
		{
			return Open("Application groups", "");
		}

		protected override string[][] Columns
		{
			get
			{
				return new string[][] {
					new string[] { "ApplicationGroupKey", "Key", "ApplicationGroup.ApplicationGroupKey" },
					new string[] { "ApplicationGroupName", "Group", "ApplicationGroup.ApplicationGroupName" },
					new string[] { "Description", "Description", "ApplicationGroup.Description" } };
			}
		}

		protected override DataTable Rows(string filter)
		{
			return Database.Query("SELECT GROUPKEY AS ApplicationGroupKey, GROUPNAME AS ApplicationGroupName, DESCRIPTION AS Description FROM APPLICATIONGROUP WHERE GROUPNAME LIKE @p0 OR DESCRIPTION LIKE @p0 ORDER BY GROUPNAME", Pattern(filter));
		}
	}
}
