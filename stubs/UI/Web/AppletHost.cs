// Stand-in of the suite's portal (Welririx.UI.Web): keeps the applets of a session, starts them and calls their
// handlers by name with the arguments that fit; the outbox of messages and the page to go to next.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	/// <summary>The messages and validation messages for the page shown next.</summary>
	internal class Outbox
	{
		public readonly List<KeyValuePair<string, bool>> Messages = new List<KeyValuePair<string, bool>>();
		public readonly List<KeyValuePair<string, string>> Validations = new List<KeyValuePair<string, string>>();

		public static Outbox Of(HttpSessionState session)
		{
			Outbox outbox = session["wx.outbox"] as Outbox;
			if (outbox == null)
			{
				outbox = new Outbox();
				session["wx.outbox"] = outbox;
			}
			return outbox;
		}

		public void AddMessage(string text, bool error)
		{
			Messages.Add(new KeyValuePair<string, bool>(text ?? "", error));
		}

		public void AddValidation(string controlId, string message)
		{
			Validations.Add(new KeyValuePair<string, string>(controlId, message ?? ""));
		}

		public void Clear()
		{
			Messages.Clear();
			Validations.Clear();
		}
	}

	/// <summary>The page the applets of a request asked to show next (the last one asked wins).</summary>
	internal static class Navigation
	{
		public static void Go(HttpContext context, string url)
		{
			if (context != null)
				context.Items["wx.next"] = url;
		}

		public static string Target(HttpContext context)
		{
			return context.Items["wx.next"] as string;
		}

		public static void Clear(HttpContext context)
		{
			context.Items.Remove("wx.next");
		}
	}

	/// <summary>The applets of the session: made, found, started, called.</summary>
	internal static class AppletHost
	{
		static Dictionary<string, VisualApplet> Applets(HttpSessionState session)
		{
			Dictionary<string, VisualApplet> applets = session["wx.applets"] as Dictionary<string, VisualApplet>;
			if (applets == null)
			{
				applets = new Dictionary<string, VisualApplet>();
				session["wx.applets"] = applets;
			}
			return applets;
		}

		public static VisualApplet Find(HttpSessionState session, string instanceId)
		{
			VisualApplet applet;
			return session != null && instanceId != null && Applets(session).TryGetValue(instanceId, out applet) ? applet : null;
		}

		public static IEnumerable<VisualApplet> All(HttpSessionState session)
		{
			return new List<VisualApplet>(Applets(session).Values);
		}

		public static void Remove(HttpSessionState session, string instanceId)
		{
			Applets(session).Remove(instanceId);
		}

		/// <summary>The address of the applet's page.</summary>
		public static string UrlOf(VisualApplet applet)
		{
			return applet.Url + "?id=" + HttpUtility.UrlEncode(applet.InstanceId);
		}

		/// <summary>Makes an applet by moniker and gives it an instance id ("&lt;moniker&gt;_&lt;n&gt;").</summary>
		public static VisualApplet Create(HttpSessionState session, string moniker)
		{
			Type type = ServerApplication.FindType(moniker);
			if (type == null || !typeof(VisualApplet).IsAssignableFrom(type))
				return null;
			VisualApplet applet = (VisualApplet)Activator.CreateInstance(type);
			int next = session["wx.seq"] is int ? (int)session["wx.seq"] + 1 : 1;
			session["wx.seq"] = next;
			applet.InstanceId = moniker + "_" + next;
			applet.Moniker = moniker;
			Applets(session)[applet.InstanceId] = applet;
			return applet;
		}

		/// <summary>Starts an applet (a child when parent is given): SetDefaultValues, then the InitView that fits; with a
		/// handler (the map host's), InitView() and then that handler with the arguments.</summary>
		public static Result Launch(string moniker, VisualApplet parent, EventDelegate callback, object[] args, VisualContext caller, string handler = null)
		{
			HttpContext http = HttpContext.Current;
			VisualApplet applet = Create(http.Session, moniker);
			if (applet == null)
			{
				Outbox.Of(http.Session).AddMessage("There is no applet " + moniker + ".", true);
				return new Result(-1, ResultSeverity.Error, "There is no applet " + moniker + ".");
			}
			if (parent != null)
			{
				applet.ParentDelegate = new VisualDelegate(parent.InstanceId, parent.Moniker, callback);
				parent.AddChild(new VisualDelegate(applet.InstanceId, moniker, null));
			}
			applet.BeginRequest(caller != null ? caller.Page : null, caller != null ? caller.SourceID : null);
			if (caller != null)
				applet.VContext.ZoomColumn = caller.ZoomColumn;
			Result result = applet.CallSafely(applet.SetDefaultValuesInternal);
			if (result.IsSuccess)
				result = applet.CallSafely(delegate { return Invoke(applet, "InitView", handler == null ? args : new object[0]); });
			if (result.IsSuccess && handler != null)
				result = applet.CallSafely(delegate { return Invoke(applet, handler, args); });
			if (applet.Url == null && !applet.Closed)
			{
				// Nothing to show: the applet ends here.
				Remove(http.Session, applet.InstanceId);
				if (parent != null)
					parent.RemoveChild(applet.InstanceId);
			}
			return result;
		}

		public static bool HasMethod(VisualApplet applet, string name)
		{
			return Candidates(applet, name).Count > 0;
		}

		static List<MethodInfo> Candidates(VisualApplet applet, string name)
		{
			List<MethodInfo> found = new List<MethodInfo>();
			foreach (MethodInfo m in applet.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
				if (m.Name == name && !m.IsGenericMethodDefinition)
					found.Add(m);
			return found;
		}

		/// <summary>Calls the public method of that name whose parameters fit: same number of arguments first (the most
		/// exact types win, then the most derived class), else one array parameter taking them all, else no parameters.</summary>
		public static Result Invoke(VisualApplet applet, string name, object[] args)
		{
			List<MethodInfo> candidates = Candidates(applet, name);
			if (candidates.Count == 0)
				return new Result(-1, ResultSeverity.Error, "The applet has no method " + name + ".");
			MethodInfo best = null;
			int bestScore = -1;
			foreach (MethodInfo m in candidates)
			{
				int score = Score(m.GetParameters(), args);
				if (score > bestScore || (score == bestScore && best != null && m.DeclaringType.IsSubclassOf(best.DeclaringType)))
				{
					best = m;
					bestScore = score;
				}
			}
			object[] call = args;
			if (best == null || bestScore < 0)
			{
				best = null;
				foreach (MethodInfo m in candidates)
				{
					ParameterInfo[] ps = m.GetParameters();
					Array packed;
					if (ps.Length == 1 && ps[0].ParameterType.IsArray && TryPack(args, ps[0].ParameterType.GetElementType(), out packed)
						&& (best == null || ps[0].ParameterType == typeof(object[]) || m.DeclaringType.IsSubclassOf(best.DeclaringType)))
					{
						best = m;
						call = new object[] { packed };
					}
				}
				if (best == null)
				{
					foreach (MethodInfo m in candidates)
						if (m.GetParameters().Length == 0 && (best == null || m.DeclaringType.IsSubclassOf(best.DeclaringType)))
						{
							best = m;
							call = new object[0];
						}
				}
			}
			if (best == null)
				return new Result(-1, ResultSeverity.Error, "No " + name + " of the applet takes these arguments.");
			object returned = best.Invoke(applet, call);
			return returned as Result ?? Result.Success;
		}

		/// <summary>-1 when the arguments do not fit the parameters; else 3 per exact type, 2 per assignable type, 1 per object or null.</summary>
		static int Score(ParameterInfo[] ps, object[] args)
		{
			if (ps.Length != args.Length)
				return -1;
			int score = 0;
			for (int i = 0; i < ps.Length; i++)
			{
				Type t = ps[i].ParameterType;
				object a = args[i];
				if (a == null)
				{
					if (t.IsValueType && Nullable.GetUnderlyingType(t) == null)
						return -1;
					score += 1;
				}
				else if (a.GetType() == t)
					score += 3;
				else if (t == typeof(object))
					score += 1;
				else if (t.IsInstanceOfType(a))
					score += 2;
				else
					return -1;
			}
			return score;
		}

		/// <summary>Puts the arguments into an array of the element type (converting numbers and numeric text).</summary>
		static bool TryPack(object[] args, Type element, out Array packed)
		{
			packed = Array.CreateInstance(element, args.Length);
			for (int i = 0; i < args.Length; i++)
			{
				object a = args[i];
				if (a != null && !element.IsInstanceOfType(a))
				{
					try { a = Convert.ChangeType(a, element); }
					catch (Exception) { return false; }
				}
				packed.SetValue(a, i);
			}
			return true;
		}

		/// <summary>Runs the handler of a button: Info* buttons of a viewer get their key; others get no arguments.</summary>
		public static Result RunHandler(VisualApplet applet, string method, string controlId)
		{
			InfoViewerApplet viewer = applet as InfoViewerApplet;
			if (viewer != null && (method == "InfoNextButtonClicked" || method == "InfoPreviousButtonClicked"))
			{
				object key = viewer.NeighbourKey(method == "InfoNextButtonClicked" ? 1 : -1);
				if (key == null)
				{
					applet.OpenMessageBox("There is no " + (method == "InfoNextButtonClicked" ? "next" : "previous") + " record.");
					return Result.Success;
				}
				return method == "InfoNextButtonClicked" ? viewer.InfoNextButtonClicked(key, false) : viewer.InfoPreviousButtonClicked(key, false);
			}
			if (viewer != null && method == "InfoEditButtonClicked")
				return viewer.InfoEditButtonClicked(controlId);
			return Invoke(applet, method, new object[0]);
		}

		/// <summary>A grid event: "select", "delete", "add", "row|n", "zoom|n|c".</summary>
		public static Result GridEvent(VisualApplet applet, GridState state, string arg)
		{
			Result result = Result.Success;
			if (state == null || arg == null)
				return result;
			string[] parts = arg.Split('|');
			int row = parts.Length > 1 ? Converter.CastToInt(parts[1]) : -1;
			GridState.GridRow gridRow = row >= 0 && row < state.Rows.Count ? state.Rows[row] : null;
			switch (parts[0])
			{
				case "delete":
					state.DeletedKeys.Clear();
					foreach (object key in state.SelectedKeys)
						state.DeletedKeys.Add(key);
					if (state.DeletedKeys.Count == 0)
						return applet.OpenMessageBox("Choose the rows to delete.");
					result = applet.CallSafely(delegate { return applet.DeleteGridRowsInternal(state); });
					state.ClearSelections();
					break;
				case "add":
					Grid grid = FindGrid(applet, state.ID);
					if (grid != null && !string.IsNullOrEmpty(grid.AddMethod))
						result = applet.CallSafely(delegate { return Invoke(applet, grid.AddMethod, new object[0]); });
					break;
				case "row":
					Grid rowGrid = FindGrid(applet, state.ID);
					if (gridRow != null && rowGrid != null && !string.IsNullOrEmpty(rowGrid.RowMethod))
						result = applet.CallSafely(delegate { return Invoke(applet, rowGrid.RowMethod, new object[] { gridRow.Key }); });
					break;
				case "zoom":
					int col = parts.Length > 2 ? Converter.CastToInt(parts[2]) : -1;
					if (gridRow != null && col >= 0 && col < state.Columns.Count)
					{
						GridColumn column = state.Columns[col];
						GridState.GridCell cell = !string.IsNullOrEmpty(column.ZoomColumn) ? gridRow.Cells.GetByInternalColumnID(column.ZoomColumn) : gridRow.Cells[col];
						if (cell == null)
							cell = gridRow.Cells[col];
						applet.VContext.ZoomColumn = cell.Column.Bind ?? cell.Column.ID;
						object value = cell.Value;
						result = applet.CallSafely(delegate { return applet.CallChildApplet(column.Zoom, null, value); });
					}
					break;
			}
			return result;
		}

		static Grid FindGrid(VisualApplet applet, string decoratedId)
		{
			Page page = applet.VContext != null ? applet.VContext.Page as Page : null;
			return page != null ? page.FindByDecoratedId(decoratedId) as Grid : null;
		}

		/// <summary>The grid state of that decorated id: the parent's first, else any applet's of the session.</summary>
		public static GridState FindGridState(string decoratedId, VisualDelegate parent)
		{
			HttpSessionState session = HttpContext.Current.Session;
			VisualApplet owner = parent != null ? Find(session, parent.AppletID) : null;
			if (owner != null && owner.ControlValues[decoratedId] is GridState)
				return (GridState)owner.ControlValues[decoratedId];
			foreach (VisualApplet applet in All(session))
				if (applet.ControlValues[decoratedId] is GridState)
					return (GridState)applet.ControlValues[decoratedId];
			return null;
		}
	}
}
