// Stand-in of the suite's portal (Welririx.UI.Web.Controls): the grid, its columns and its state (rows, keys,
// selection, deleted keys) that the applet reads as a control value.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.UI.Web.Controls
{
	/// <summary>A column of a grid: its id, caption and bind (a property path of the row's component, or a common ID of a
	/// search); Zoom names the applet opened with the ZoomColumn's value of the row.</summary>
	public class GridColumn : Control, IKeepsState
	{
		public GridColumn() { }

		public GridColumn(string id, string caption, string bind)
		{
			ID = id;
			Caption = caption;
			Bind = bind;
		}

		public string Caption { get; set; }
		public string Bind { get; set; }
		public string Moniker { get; set; }
		public string Zoom { get; set; }
		public string ZoomColumn { get; set; }
		public DataType DataType { get; set; }
		public short DecimalPlaces { get; set; }
		public string SourceMoniker { get; set; }
		public string SourceMode { get; set; }
		public Unit Width { get; set; }
		public bool HideAlways { get; set; }

		object IKeepsState.SaveControlState() { return HideAlways; }
		void IKeepsState.LoadControlState(object state) { HideAlways = (bool)state; }

		/// <summary>A copy kept in the grid state (not part of any page).</summary>
		internal GridColumn Copy()
		{
			return new GridColumn(ID, Caption, Bind)
			{
				Zoom = Zoom, ZoomColumn = ZoomColumn, HideAlways = HideAlways, SourceMoniker = SourceMoniker
			};
		}

		protected override void Render(HtmlTextWriter writer)
		{
		}
	}

	/// <summary>The applet a column names as its SourceMoniker: gives the column's value from a row of the DataTable shown.</summary>
	public interface IGridColumnSource
	{
		object GetColumnValue(DataRow row);
	}

	/// <summary>The columns of a grid.</summary>
	public class GridColumnCollection : CollectionBase
	{
		public int Add(GridColumn column) { return List.Add(column); }
	}

	/// <summary>
	/// A grid. Rows come from Bind (a CompList path to a collection, e.g. "Review.ReviewProblems") or from AddData
	/// (a DataTable or a collection). The row key is the KeyColumn's value (else the component's primary key).
	/// Posts: "&lt;id&gt;$sel" = the chosen row numbers; "__wxEvent" = "&lt;id&gt;|select", "|delete" (DeleteGridRows),
	/// "|add" (AddMethod), "|row|n" (RowMethod with the row key), "|zoom|n|c" (the column's Zoom applet).
	/// </summary>
	[ParseChildren(false), PersistChildren(true)]
	public class Grid : WebControl, IKeepsState
	{
		readonly GridColumnCollection columns = new GridColumnCollection();

		public Grid()
		{
			MultiSelect = true;
		}

		public GridColumnCollection Columns { get { return columns; } }
		public string Bind { get; set; }
		public string KeyColumn { get; set; }
		public bool MultiSelect { get; set; }
		public string SortColumn { get; set; }
		public bool UseBindForId { get; set; }
		public string Caption { get; set; }
		/// <summary>Initial add and delete rights of the grid state.</summary>
		public bool CanAdd { get; set; }
		public bool CanDelete { get; set; }
		/// <summary>The handler of the Add button.</summary>
		public string AddMethod { get; set; }
		/// <summary>The handler of a row's Open button, called with the row key.</summary>
		public string RowMethod { get; set; }
		/// <summary>0 grants, -1 denies.</summary>
		public int ViewAccessID { get; set; }
		public int DeleteAccessID { get; set; }
		public int AddAccessID { get; set; }

		/// <summary>The state the grid shows (kept by the applet as the grid's control value).</summary>
		internal GridState State { get; private set; }

		protected override void AddParsedSubObject(object obj)
		{
			if (obj is GridColumn)
				columns.Add((GridColumn)obj);
			base.AddParsedSubObject(obj);
		}

		object IKeepsState.SaveControlState() { return new object[] { ViewAccessID, DeleteAccessID, AddAccessID, MultiSelect, KeyColumn }; }
		void IKeepsState.LoadControlState(object state)
		{
			object[] values = (object[])state;
			ViewAccessID = (int)values[0];
			DeleteAccessID = (int)values[1];
			AddAccessID = (int)values[2];
			MultiSelect = (bool)values[3];
			KeyColumn = (string)values[4];
		}

		/// <summary>Connects the grid to its state (made the first time with the grid's settings).</summary>
		internal void Attach(GridState state, string decoratedId, VisualApplet applet)
		{
			bool first = state.ID == null;
			state.ID = decoratedId;
			state.Owner = applet;
			if (KeyColumn != null)
				state.KeyColumn = KeyColumn;
			state.MultiSelect = MultiSelect;
			if (columns.Count > 0)
				state.SetColumns(columns);
			if (first)
			{
				state.CanAdd = CanAdd;
				state.CanDelete = CanDelete;
				state.Source = string.IsNullOrEmpty(Bind) ? null : Bind;
				if (state.Source != null)
					state.Refresh(true);
			}
			State = state;
		}

		/// <summary>Shows the data (a DataTable or a collection of components).</summary>
		public Result AddData(object data)
		{
			State.KeyColumn = KeyColumn;
			State.SortColumn = SortColumn;
			State.SetColumns(columns);
			return State.AddData(data);
		}

		/// <summary>Uses a state made elsewhere (the portal's to-do lists).</summary>
		internal void Use(GridState state)
		{
			State = state;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (ViewAccessID == -1 || State == null)
				return;
			Render(writer, State, Caption, DeleteAccessID != -1, AddAccessID != -1 && !string.IsNullOrEmpty(AddMethod), RowMethod, Html.PageOf(this));
		}

		/// <summary>Renders a grid state as a table with its buttons.</summary>
		internal static void Render(HtmlTextWriter writer, GridState state, string caption, bool deleteAllowed, bool addAllowed, string rowMethod, Page page)
		{
			string id = state.ID;
			writer.Write("<div class=\"wx-grid\" id=\"" + Html.Attr(id) + "_Outer\"><input type=\"hidden\" name=\"__wxGrid\" value=\"" + Html.Attr(id) + "\" />");
			if (!string.IsNullOrEmpty(caption))
				writer.Write("<div class=\"wx-gridcaption\">" + Html.Encode(caption) + "</div>");
			writer.Write("<table id=\"" + Html.Attr(id) + "\"><tr><th></th>");
			foreach (GridColumn c in state.Columns)
				if (!c.HideAlways)
					writer.Write("<th>" + Html.Encode(c.Caption) + "</th>");
			if (!string.IsNullOrEmpty(rowMethod))
				writer.Write("<th></th>");
			writer.Write("</tr>");
			for (int r = 0; r < state.Rows.Count; r++)
			{
				GridState.GridRow row = state.Rows[r];
				writer.Write("<tr><td><input type=\"" + (state.MultiSelect ? "checkbox" : "radio") + "\" name=\"" + Html.Attr(id) + "$sel\" value=\"" + r + "\"" + (state.IsSelected(row) ? " checked=\"checked\"" : "") + " /></td>");
				for (int c = 0; c < state.Columns.Count; c++)
				{
					GridColumn column = state.Columns[c];
					if (column.HideAlways)
						continue;
					GridState.GridCell cell = c < row.Cells.Count && row.Cells[c].Column.ID == column.ID ? row.Cells[c] : row.Cells.GetByInternalColumnID(column.ID);
					string text = cell != null ? Binder.Format(cell.Value) : "";
					if (!string.IsNullOrEmpty(column.Zoom) && text.Length > 0)
						writer.Write("<td>" + Html.EventButton(id + "|zoom|" + r + "|" + c, text, true, "wx-zoom") + "</td>");
					else
						writer.Write("<td>" + Html.Encode(text) + "</td>");
				}
				if (!string.IsNullOrEmpty(rowMethod))
					writer.Write("<td>" + Html.EventButton(id + "|row|" + r, "Open", true, "wx-row") + "</td>");
				writer.Write("</tr>");
			}
			writer.Write("</table>");
			if (state.Rows.Count == 0)
				writer.Write("<div class=\"wx-empty\">No rows.</div>");
			if (page != null && page.Applet != null)
			{
				writer.Write("<div class=\"wx-gridbuttons\">" + Html.EventButton(id + "|select", "Select", true, "wx-button"));
				if (addAllowed && state.CanAdd)
					writer.Write(" " + Html.EventButton(id + "|add", "Add", true, "wx-button"));
				if (deleteAllowed && state.CanDelete)
					writer.Write(" " + Html.EventButton(id + "|delete", "Delete", true, "wx-button"));
				writer.Write("</div>");
			}
			string message = page != null ? page.ValidationFor(id) : null;
			if (message != null)
				writer.Write("<span class=\"wx-validation\">" + Html.Encode(message) + "</span>");
			writer.Write("</div>");
		}
	}

	/// <summary>The state of a grid: its columns, rows (with keys and cells), the chosen rows and the rows to delete.</summary>
	public class GridState
	{
		readonly List<GridColumn> columns = new List<GridColumn>();
		readonly GridRowCollection rows = new GridRowCollection();
		readonly List<object> selectedKeys = new List<object>();
		readonly ArrayList deletedKeys = new ArrayList();

		/// <summary>The decorated id of the grid.</summary>
		public string ID { get; internal set; }
		public bool CanAdd { get; set; }
		public bool CanDelete { get; set; }
		/// <summary>The key of the first chosen row (null when none is chosen).</summary>
		public object SelectedKey { get { return selectedKeys.Count > 0 ? selectedKeys[0] : null; } }
		/// <summary>The keys of the chosen rows, in row order.</summary>
		public object[] SelectedKeys { get { return selectedKeys.ToArray(); } }
		/// <summary>The chosen rows.</summary>
		public GridRowCollection SelectedRows
		{
			get
			{
				GridRowCollection chosen = new GridRowCollection();
				foreach (GridRow row in rows)
					if (IsSelected(row))
						chosen.Add(row);
				return chosen;
			}
		}
		/// <summary>The keys of the rows the user deletes.</summary>
		public ArrayList DeletedKeys { get { return deletedKeys; } }

		internal List<GridColumn> Columns { get { return columns; } }
		internal GridRowCollection Rows { get { return rows; } }
		internal string KeyColumn { get; set; }
		internal bool MultiSelect { get; set; }
		/// <summary>The column (id or bind) the rows are sorted by, ascending.</summary>
		internal string SortColumn { get; set; }
		/// <summary>The CompList path of the collection shown (null for data added with AddData).</summary>
		internal string Source { get; set; }
		internal VisualApplet Owner { get; set; }
		/// <summary>For a DataTable: the table column of each grid column id (set by a search).</summary>
		internal Dictionary<string, string> DataColumns { get; set; }

		internal void SetColumns(IEnumerable source)
		{
			columns.Clear();
			foreach (GridColumn c in source)
				columns.Add(c.Copy());
		}

		/// <summary>Reads the rows again from the bound collection (data added with AddData stays as it is).</summary>
		public Result Refresh(bool reload)
		{
			if (Source == null || Owner == null)
				return Result.Success;
			return Fill(Binder.GetValue(Owner, Source));
		}

		public Result ClearSelections()
		{
			selectedKeys.Clear();
			return Result.Success;
		}

		public Result AddData(object data)
		{
			return Fill(data);
		}

		/// <summary>Shows the data (a DataTable or a collection) in place of the rows shown (the callers never append).</summary>
		public Result AddData(object data, bool append)
		{
			return Fill(data);
		}

		Result Fill(object data)
		{
			rows.Clear();
			DataTable table = data as DataTable;
			if (table != null)
			{
				foreach (DataRow dataRow in table.Rows)
				{
					if (dataRow.RowState == DataRowState.Deleted)
						continue;
					GridRow row = new GridRow();
					foreach (GridColumn c in columns)
						row.Cells.Add(new GridCell(c, Normal(TableValue(dataRow, c))));
					row.Key = KeyOf(row, table.Columns.Contains(KeyColumn ?? "\0") ? Normal(dataRow[KeyColumn]) : (table.Columns.Count > 0 ? Normal(dataRow[0]) : null));
					rows.Add(row);
				}
			}
			else if (data is IEnumerable && !(data is string))
			{
				foreach (object item in (IEnumerable)data)
				{
					GridRow row = new GridRow();
					foreach (GridColumn c in columns)
						row.Cells.Add(new GridCell(c, Normal(Binder.GetPath(item, c.Bind))));
					row.Key = KeyOf(row, item is IComponent ? Normal(((IComponent)item).PrimaryKey) : null);
					rows.Add(row);
				}
			}
			if (!string.IsNullOrEmpty(SortColumn))
				rows.SortBy(SortColumn);
			// Chosen keys that are no longer shown are dropped.
			selectedKeys.RemoveAll(k => FindRow(k) == null);
			return Result.Success;
		}

		object TableValue(DataRow dataRow, GridColumn c)
		{
			IGridColumnSource source = c.SourceMoniker != null ? ServerApplication.NewComponent(c.SourceMoniker, null, null) as IGridColumnSource : null;
			if (source != null)
				return source.GetColumnValue(dataRow);
			DataColumnCollection tableColumns = dataRow.Table.Columns;
			string name;
			if (DataColumns != null && c.ID != null && DataColumns.TryGetValue(c.ID, out name) && tableColumns.Contains(name))
				return dataRow[name];
			if (c.ID != null && tableColumns.Contains(c.ID))
				return dataRow[c.ID];
			if (c.Bind != null && tableColumns.Contains(c.Bind))
				return dataRow[c.Bind];
			return null;
		}

		object KeyOf(GridRow row, object fallback)
		{
			if (!string.IsNullOrEmpty(KeyColumn))
			{
				GridCell cell = row.Cells[KeyColumn];
				if (cell != null)
					return cell.Value;
			}
			return fallback;
		}

		/// <summary>Database integers come as long; keys and values that fit are given as int.</summary>
		static object Normal(object value)
		{
			if (value == null || value == DBNull.Value)
				return null;
			if (value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue)
				return (int)(long)value;
			return value;
		}

		GridRow FindRow(object key)
		{
			foreach (GridRow row in rows)
				if (Equals(row.Key, key))
					return row;
			return null;
		}

		internal bool IsSelected(GridRow row)
		{
			return row.Key != null && selectedKeys.Contains(row.Key);
		}

		/// <summary>Chooses the rows by their posted row numbers.</summary>
		internal void SetSelection(string[] rowNumbers)
		{
			selectedKeys.Clear();
			if (rowNumbers == null)
				return;
			foreach (string n in rowNumbers)
			{
				int index;
				if (int.TryParse(n, out index) && index >= 0 && index < rows.Count && rows[index].Key != null && !selectedKeys.Contains(rows[index].Key))
					selectedKeys.Add(rows[index].Key);
			}
		}

		/// <summary>The rows of a grid state.</summary>
		public class GridRowCollection : IEnumerable
		{
			readonly List<GridRow> list = new List<GridRow>();

			public int Count { get { return list.Count; } }
			public GridRow this[int index] { get { return list[index]; } }
			internal void Add(GridRow row) { list.Add(row); }
			internal void Clear() { list.Clear(); }

			/// <summary>Sorts the rows by the cell of the column (blanks first), keeping the order of equal ones.</summary>
			internal void SortBy(string columnId)
			{
				List<GridRow> sorted = new List<GridRow>(list);
				sorted.Sort((a, b) =>
				{
					GridCell x = a.Cells.GetByInternalColumnID(columnId);
					GridCell y = b.Cells.GetByInternalColumnID(columnId);
					int order = Comparer.Default.Compare(x != null ? x.Value : null, y != null ? y.Value : null);
					return order != 0 ? order : list.IndexOf(a).CompareTo(list.IndexOf(b));
				});
				list.Clear();
				list.AddRange(sorted);
			}
			public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
		}

		/// <summary>A row: its key and cells.</summary>
		public class GridRow
		{
			readonly GridCellCollection cells = new GridCellCollection();

			public object Key { get; internal set; }
			public GridCellCollection Cells { get { return cells; } }
		}

		/// <summary>The cells of a row, by position or by column id (or bind).</summary>
		public class GridCellCollection : IEnumerable
		{
			readonly List<GridCell> list = new List<GridCell>();

			public int Count { get { return list.Count; } }
			public GridCell this[int index] { get { return list[index]; } }
			public GridCell this[string columnId] { get { return GetByInternalColumnID(columnId); } }

			/// <summary>The cell of the column whose id (or else bind) is given; null when there is none.</summary>
			public GridCell GetByInternalColumnID(string columnId)
			{
				foreach (GridCell c in list)
					if (c.Column.ID == columnId)
						return c;
				foreach (GridCell c in list)
					if (c.Column.Bind == columnId)
						return c;
				return null;
			}

			internal void Add(GridCell cell) { list.Add(cell); }
			public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
		}

		/// <summary>A cell: its column and value.</summary>
		public class GridCell
		{
			internal GridCell(GridColumn column, object value)
			{
				Column = column;
				Value = value;
			}

			public GridColumn Column { get; private set; }
			public object Value { get; set; }
		}
	}
}
