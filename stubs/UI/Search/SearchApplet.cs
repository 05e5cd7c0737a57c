// Stand-in of the suite's portal (Welririx.Search): the search applet. It shows its search user control on the portal's
// search page, turns the filled-in criteria controls (bound to common IDs) plus the InitView criteria into one query
// over the grid's column binds, and fills the grid.
using System;
using System.Collections.Generic;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Search
{
	/// <summary>
	/// A search: its user control (criteria controls with Bind = a common ID such as "Review.AssignedTo.EmployeeID": edit
	/// boxes (a whole number is compared equal, text with LIKE), search ranges (from/to), check boxes (when checked); and
	/// one Grid whose columns bind common IDs) is shown in the container "uccSearch" of Portal/Search.aspx, whose buttons
	/// call PerformSearch, OnSelect (close, handing the grid state to the caller) and CloseView.
	/// </summary>
	public abstract class SearchApplet : VisualApplet
	{
		/// <summary>The control value that holds the decorated id of the search grid.</summary>
		public static string EditBoxGridName { get { return "__SearchGrid"; } }

		const string SearchPage = "/Portal/Search.aspx";
		const string Container = "uccSearch";

		protected Result InitView(bool modal, string ascxPath)
		{
			return InitView(modal, true, ascxPath, null);
		}

		protected Result InitView(bool modal, bool searchNow, string ascxPath)
		{
			return InitView(modal, searchNow, ascxPath, null);
		}

		protected Result InitView(bool modal, string ascxPath, DBOperativeCollection wheres)
		{
			return InitView(modal, true, ascxPath, wheres);
		}

		/// <summary>Shows the search control; the criteria are always applied; searchNow searches on the first showing.</summary>
		protected Result InitView(bool modal, bool searchNow, string ascxPath, DBOperativeCollection wheres)
		{
			Result result;
			if (modal)
				result = OpenModalWindow(PagePath + SearchPage, 800, 536, DefaultTitle);
			else
				result = OpenWindow(PagePath + SearchPage, 800, 536);
			GetPageState(PagePath + SearchPage).Contents["ucc:" + Container] = ascxPath;
			List<IDOperative> criteria = new List<IDOperative>();
			if (wheres != null)
				foreach (IDOperative op in wheres)
					criteria.Add(op);
			SaveStateValue("SearchCriteria", criteria);
			SaveStateValue("SearchNow", searchNow);
			return result;
		}

		/// <summary>Finds the search grid, puts the InitView criteria into the criteria controls of the same common ID, and
		/// searches when asked to.</summary>
		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			Control select = FindControl("btSelect");
			if (select != null && ParentDelegate == null)
				select.Visible = false;
			Grid grid = SearchGrid();
			if (grid != null)
				VContext.ControlValues[EditBoxGridName] = ControlState.DecoratedId(grid);
			List<IDOperative> criteria = GetStateValue("SearchCriteria") as List<IDOperative>;
			if (criteria != null)
			{
				foreach (KeyValuePair<string, string> box in CriteriaControls())
				{
					IDOperativeByCommonID op = criteria.Find(c => c is IDOperativeByCommonID && ((IDOperativeByCommonID)c).QualifiedCommonID == box.Value && ((IDOperativeByCommonID)c).Operator != ComparisonOperator.IsNull) as IDOperativeByCommonID;
					if (op != null && FindControl(box.Key) is EditBox && Converter.CastToString(VContext.ControlValues[box.Key]).Length == 0)
					{
						VContext.ControlValues[box.Key] = Converter.CastToString(op.Value).TrimEnd('%');
						criteria.Remove(op);
					}
				}
			}
			if (GetStateValue("SearchNow") is bool && (bool)GetStateValue("SearchNow"))
				result += PerformSearch();
			return result;
		}

		/// <summary>Searches with the criteria controls and the InitView criteria.</summary>
		public virtual Result PerformSearch()
		{
			return PerformSearchAddingWhereOps(null);
		}

		/// <summary>Searches with the criteria controls, the InitView criteria and the operatives given.</summary>
		protected Result PerformSearchAddingWhereOps(DBOperativeCollection whereOps)
		{
			DBOperativeCollection wheres = new DBOperativeCollection();
			string prefix = Prefix();
			foreach (KeyValuePair<string, string> box in CriteriaControls())
			{
				object value = VContext.ControlValues[box.Key];
				if (value is bool)
				{
					// A checked box: "common ID = its Value".
					if ((bool)value)
						wheres.Add(new IDOperativeByCommonID(prefix, box.Value, ComparisonOperator.Equal, CheckValue(box.Key)));
					continue;
				}
				if (VContext.ControlValues.ContainsKey(box.Key + "_From") || VContext.ControlValues.ContainsKey(box.Key + "_To"))
				{
					AddRange(wheres, prefix, box);
					continue;
				}
				string text = Converter.CastToString(value).Trim();
				if (text.Length == 0)
					continue;
				int number;
				bool whole = int.TryParse(text, out number);
				wheres.Add(new IDOperativeByCommonID(prefix, box.Value, whole ? ComparisonOperator.Equal : ComparisonOperator.Like, whole ? (object)number : text));
			}
			List<IDOperative> criteria = GetStateValue("SearchCriteria") as List<IDOperative>;
			if (criteria != null)
				foreach (IDOperative op in criteria)
					wheres.Add(op);
			if (whereOps != null)
				foreach (IDOperative op in whereOps)
					wheres.Add(op);
			return PerformSearch(wheres, true);
		}

		/// <summary>A search range: from (equal or greater) and to (less or equal; a date up to the end of its day).</summary>
		void AddRange(DBOperativeCollection wheres, string prefix, KeyValuePair<string, string> box)
		{
			object from = RangeValue(VContext.ControlValues[box.Key + "_From"], false);
			object to = RangeValue(VContext.ControlValues[box.Key + "_To"], true);
			if (from != null)
			{
				DBOperativeCollection atLeast = new DBOperativeCollection();
				atLeast.Add(new IDOperativeByCommonID(prefix, box.Value, ComparisonOperator.Equal, from));
				atLeast.Add(new IDOperativeByCommonID(prefix, box.Value, ComparisonOperator.GreaterThan, from));
				wheres.Add(new IDOpNestCollection(atLeast, Concatinator.Or, Concatinator.And));
			}
			if (to != null)
				wheres.Add(new IDOperativeByCommonID(prefix, box.Value, ComparisonOperator.LessThanOrEqual, to));
		}

		/// <summary>The typed value of a range box: a number, a date, else the text; null when blank.</summary>
		static object RangeValue(object posted, bool endOfDay)
		{
			string text = Converter.CastToString(posted).Trim();
			if (text.Length == 0)
				return null;
			int number;
			if (int.TryParse(text, out number))
				return number;
			DateTime date;
			if (DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
				return endOfDay && date.TimeOfDay == TimeSpan.Zero ? date.AddDays(1).AddSeconds(-1) : date;
			return text;
		}

		/// <summary>The criterion value of a search check box (its Value, "1" when it has none).</summary>
		object CheckValue(string decoratedId)
		{
			CheckBox box = FindControl(decoratedId) as CheckBox;
			string value = box != null ? box.Value : GetStateValue("Check:" + decoratedId) as string;
			if (box != null)
				SaveStateValue("Check:" + decoratedId, value);
			if (value == null)
				return 1;
			int number;
			return int.TryParse(value, out number) ? (object)number : value;
		}

		/// <summary>Runs the query (output columns = the grid's column binds) and loads the rows into the grid.</summary>
		protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			Result result = Result.Success;
			GridState gridState = SearchGridState();
			if (gridState == null)
				return new Result(-1, ResultSeverity.Error, "The search has no grid.");
			string prefix = Prefix();
			DBOperativeCollection outputs = new DBOperativeCollection();
			List<string> binds = new List<string>();
			Dictionary<string, string> columnOf = new Dictionary<string, string>();
			foreach (GridColumn column in gridState.Columns)
			{
				if (string.IsNullOrEmpty(column.Bind))
					continue;
				if (!binds.Contains(column.Bind))
				{
					binds.Add(column.Bind);
					outputs.Add(new IDOperativeByCommonID(prefix, column.Bind));
				}
				columnOf[column.ID ?? column.Bind] = column.Bind;
			}
			if (binds.Count == 0)
				return new Result(-1, ResultSeverity.Error, "The search grid has no bound columns.");

			DataSource dataSource = new DataSource();
			CDBSchema schema = null;
			SchemaLoader loader = ServerApplication.GetSchemaLoader(CurrentUser.GetProvider());
			result = loader.GenerateSchemaByCommonID(prefix, binds[0], ref schema);
			if (result.IsSuccess)
				result = dataSource.Init(schema, CurrentUser.GetProvider());
			DataSetPager pager = null;
			if (result.IsSuccess)
				result = dataSource.Select_AsSingleTable(outputs, wheres, null, ref pager);
			if (result.HasFailed)
				return result;

			DataTablePager table = pager.Tables[0];
			Dictionary<string, string> dataColumns = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> entry in columnOf)
				dataColumns[entry.Key] = table.Columns[binds.IndexOf(entry.Value)].ColumnName;
			gridState.DataColumns = dataColumns;
			return LoadGridData(table, gridState);
		}

		/// <summary>Loads the rows into the grid state.</summary>
		protected virtual Result LoadGridData(DataTablePager table, GridState gridState)
		{
			Result result = gridState.AddData(table);
			if (result.IsSuccess && table.Rows.Count == 0)
				OpenMessageBox("Nothing was found.");
			return result;
		}

		/// <summary>Closes the search, handing the grid state (with the chosen rows) to the caller.</summary>
		public virtual Result OnSelect()
		{
			GridState gridState = SearchGridState();
			if (gridState == null || gridState.SelectedKey == null)
				return OpenMessageBox("Choose a row.");
			return CloseModalView(gridState);
		}

		/// <summary>The common-ID prefix: the InitView criteria's, else the applet's namespace after "Welririx.".</summary>
		string Prefix()
		{
			List<IDOperative> criteria = GetStateValue("SearchCriteria") as List<IDOperative>;
			if (criteria != null)
				foreach (IDOperative op in criteria)
					if (!string.IsNullOrEmpty(op.Prefix))
						return op.Prefix;
			string ns = GetType().Namespace ?? "";
			return ns.StartsWith("Welririx.") ? ns.Substring("Welririx.".Length) : ns;
		}

		Grid SearchGrid()
		{
			Control container = FindControl(Container);
			if (container == null)
				return null;
			foreach (Control c in ControlState.All(container))
				if (c is Grid)
					return (Grid)c;
			return null;
		}

		GridState SearchGridState()
		{
			string gridId = VContext.ControlValues[EditBoxGridName] as string;
			return gridId != null ? VContext.ControlValues[gridId] as GridState : null;
		}

		/// <summary>The bound inputs of the search control: decorated id and common ID (as last seen when the page is not shown).</summary>
		List<KeyValuePair<string, string>> CriteriaControls()
		{
			Control container = FindControl(Container);
			if (container == null)
				return GetStateValue("SearchBoxes") as List<KeyValuePair<string, string>> ?? new List<KeyValuePair<string, string>>();
			List<KeyValuePair<string, string>> boxes = new List<KeyValuePair<string, string>>();
			foreach (Control c in ControlState.All(container))
			{
				IInputControl input = c as IInputControl;
				SearchRange range = c as SearchRange;
				string bind = input != null ? input.Bind : (range != null ? range.Bind : null);
				if (!string.IsNullOrEmpty(bind))
					boxes.Add(new KeyValuePair<string, string>(ControlState.DecoratedId(c), bind));
			}
			SaveStateValue("SearchBoxes", boxes);
			return boxes;
		}
	}
}
