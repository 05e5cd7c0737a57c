// Stand-in of the suite's portal (Welririx.UI.Web): Portal.axd, the home page. It shows the signed-in user, the menu of
// the settings (Menu.1 .. Menu.N) and the to-do lists of the applets named in the settings (ToDoList.1 ..). A menu entry
// with a call: argument stands in for the GIS map host: it hands the reviews typed in to the applet's map handler.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	/// <summary>
	/// The home page. Settings (src/web.config appSettings):
	///   SignedInUser = the user id of the session (Portal.axd?signin=&lt;userid&gt; switches the session to another user);
	///   Menu.N = "Title|Applet moniker|argument|argument..." where an argument is
	///     bool:true (a constant), key:int, key:int[] (typed in by the user; int[] as "12,13"),
	///     load:&lt;component moniker&gt; (the component loaded by the key the user types in),
	///     list:&lt;component moniker&gt; (a ComponentList of those loaded by the keys typed in, as "12,13"),
	///     call:&lt;method&gt; (the map host: the applet starts with InitView() and that handler gets the arguments);
	///   ToDoList.N = "Title|Applet moniker" of an applet that implements IToDoList.
	/// A menu entry is started by posting (or getting) menu=N with a1, a2, ... for the arguments typed in.
	/// </summary>
	public class Portal : IHttpHandler, IRequiresSessionState
	{
		static readonly object startLock = new object();
		static bool started;

		/// <summary>The home page's address.</summary>
		public static string HomeUrl { get { return (HttpRuntime.AppDomainAppVirtualPath ?? "/").TrimEnd('/') + "/Portal.axd"; } }

		public bool IsReusable { get { return true; } }

		/// <summary>Makes the database on first use.</summary>
		internal static void Start(HttpContext context)
		{
			if (started)
				return;
			lock (startLock)
			{
				if (started)
					return;
				Result result = Database.EnsureCreated();
				if (result.HasFailed)
					throw new InvalidOperationException("The database could not be made: " + result.Description, result.Exception);
				started = true;
			}
		}

		/// <summary>The signed-in user of the session (the SignedInUser setting until signin= switches it).</summary>
		internal static AccessUser CurrentUser(HttpContext context)
		{
			if (context == null || context.Session == null)
				return null;
			AccessUser user = context.Session["wx.user"] as AccessUser;
			if (user == null)
			{
				Start(context);
				user = AccessUser.Load(ConfigurationManager.AppSettings["SignedInUser"]);
				context.Session["wx.user"] = user;
			}
			return user;
		}

		/// <summary>The entries of a numbered setting ("Menu", "ToDoList"), in number order.</summary>
		static List<KeyValuePair<int, string[]>> Entries(string prefix)
		{
			List<KeyValuePair<int, string[]>> entries = new List<KeyValuePair<int, string[]>>();
			for (int n = 1; n < 1000; n++)
			{
				string value = ConfigurationManager.AppSettings[prefix + "." + n];
				if (value == null)
				{
					if (n > 1 && ConfigurationManager.AppSettings[prefix + "." + (n + 1)] == null)
						break;
					continue;
				}
				entries.Add(new KeyValuePair<int, string[]>(n, value.Split('|')));
			}
			return entries;
		}

		public void ProcessRequest(HttpContext context)
		{
			Start(context);
			HttpSessionState session = context.Session;
			string signin = context.Request.QueryString["signin"];
			if (!string.IsNullOrEmpty(signin))
			{
				AccessUser other = AccessUser.Load(signin);
				if (other != null)
				{
					session.Clear();
					session["wx.user"] = other;
				}
				else
				{
					Outbox.Of(session).AddMessage("There is no user " + signin + ".", true);
				}
				context.Response.Redirect(HomeUrl, false);
				return;
			}

			AccessUser user = CurrentUser(context);
			List<KeyValuePair<VisualApplet, string>> toDos = ToDoLists(context, user);

			string menu = context.Request["menu"];
			string eventValue = context.Request.Form["__wxEvent"];
			if (!string.IsNullOrEmpty(menu))
				StartMenuEntry(context, Converter.CastToInt(menu));
			else if (!string.IsNullOrEmpty(eventValue))
				ToDoEvent(context, toDos, eventValue);

			string next = Navigation.Target(context);
			if (next != null && !next.Equals(HomeUrl, StringComparison.OrdinalIgnoreCase))
			{
				context.Response.Redirect(next, false);
				return;
			}
			Render(context, user, toDos);
		}

		/// <summary>The to-do applets of the session (made, with their grid, on the first showing).</summary>
		static List<KeyValuePair<VisualApplet, string>> ToDoLists(HttpContext context, AccessUser user)
		{
			List<KeyValuePair<VisualApplet, string>> lists = new List<KeyValuePair<VisualApplet, string>>();
			if (user == null)
				return lists;
			foreach (KeyValuePair<int, string[]> entry in Entries("ToDoList"))
			{
				string key = "wx.todo." + entry.Key;
				string gridId = "ToDo" + entry.Key;
				VisualApplet applet = AppletHost.Find(context.Session, context.Session[key] as string);
				IToDoList toDo = applet as IToDoList;
				if (applet == null)
				{
					applet = AppletHost.Create(context.Session, entry.Value.Length > 1 ? entry.Value[1] : "");
					toDo = applet as IToDoList;
					if (toDo == null)
						continue;
					context.Session[key] = applet.InstanceId;
					applet.BeginRequest(null, null);
					applet.CallSafely(applet.SetDefaultValuesInternal);
					applet.CallSafely(delegate { return toDo.SetToDoListGridId(gridId); });
					Grid grid = new Grid();
					grid.ID = gridId;
					GridState state = new GridState();
					grid.Use(state);
					applet.CallSafely(delegate { return toDo.InitializeToDoListGrid(grid, user, new StringDictionary()); });
					state.ID = gridId;
					state.KeyColumn = grid.KeyColumn;
					state.MultiSelect = grid.MultiSelect;
					state.SortColumn = grid.SortColumn;
					state.SetColumns(grid.Columns);
					applet.ControlValues[gridId] = state;
				}
				else
				{
					GridState state = applet.ControlValues[gridId] as GridState;
					applet.BeginRequest(null, null);
					applet.CallSafely(delegate { return toDo.UpdateToDoListGrid(gridId, state, user, new StringDictionary()); });
				}
				lists.Add(new KeyValuePair<VisualApplet, string>(applet, entry.Value[0]));
			}
			return lists;
		}

		/// <summary>An event of a to-do grid: "&lt;grid id&gt;|cmd|&lt;method&gt;" runs an action command, others are grid events.</summary>
		static void ToDoEvent(HttpContext context, List<KeyValuePair<VisualApplet, string>> toDos, string eventValue)
		{
			string[] parts = eventValue.Split('|');
			foreach (KeyValuePair<VisualApplet, string> toDo in toDos)
			{
				VisualApplet applet = toDo.Key;
				GridState state = applet.ControlValues[parts[0]] as GridState;
				if (state == null)
					continue;
				state.SetSelection(context.Request.Form.GetValues(parts[0] + "$sel"));
				applet.BeginRequest(null, parts[0]);
				if (parts.Length > 2 && parts[1] == "cmd")
					applet.CallSafely(delegate { return AppletHost.Invoke(applet, parts[2], new object[] { parts[0] }); });
				else if (parts.Length > 1)
					AppletHost.GridEvent(applet, state, eventValue.Substring(parts[0].Length + 1));
				return;
			}
		}

		/// <summary>Starts a menu entry with its arguments (constants, typed keys, components loaded by key).</summary>
		static void StartMenuEntry(HttpContext context, int number)
		{
			Outbox outbox = Outbox.Of(context.Session);
			string setting = ConfigurationManager.AppSettings["Menu." + number];
			if (setting == null)
			{
				outbox.AddMessage("There is no menu entry " + number + ".", true);
				return;
			}
			string[] parts = setting.Split('|');
			List<object> args = new List<object>();
			string handler = null;
			int typed = 0;
			for (int i = 2; i < parts.Length; i++)
			{
				string spec = parts[i].Trim();
				string kind = spec.Substring(0, Math.Max(spec.IndexOf(':'), 0));
				string what = spec.Substring(spec.IndexOf(':') + 1);
				string text = null;
				if (kind == "call")
				{
					handler = what;
					continue;
				}
				if (kind == "key" || kind == "load" || kind == "list")
					text = (context.Request["a" + (++typed)] ?? "").Trim();
				object value;
				string error = Argument(kind, what, text, out value);
				if (error != null)
				{
					outbox.AddMessage(parts[0] + ": " + error, true);
					return;
				}
				args.Add(value);
			}
			AppletHost.Launch(parts[1].Trim(), null, null, args.ToArray(), null, handler);
		}

		static string Argument(string kind, string what, string text, out object value)
		{
			value = null;
			switch (kind)
			{
				case "bool":
					value = what.Trim().Equals("true", StringComparison.OrdinalIgnoreCase);
					return null;
				case "key":
					if (what == "int[]")
					{
						List<int> keys = new List<int>();
						foreach (string k in text.Split(new char[] { ',', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries))
						{
							int key;
							if (!int.TryParse(k, NumberStyles.Integer, CultureInfo.InvariantCulture, out key))
								return "\"" + k + "\" is not a number.";
							keys.Add(key);
						}
						if (keys.Count == 0)
							return "Enter the numbers.";
						value = keys.ToArray();
						return null;
					}
					int number;
					if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
						return "Enter a number.";
					value = number;
					return null;
				case "load":
					IComponent component = ServerApplication.NewComponent(what, null, CurrentUser(HttpContext.Current)) as IComponent;
					if (component == null)
						return "There is no component " + what + ".";
					int id;
					component.PrimaryKey = int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out id) ? (object)id : text;
					Result loaded = component.LoadByKey();
					if (loaded.HasFailed || loaded.IsNoDataFound || !component.IsLoaded)
						return "There is no record " + text + ".";
					value = component;
					return null;
				case "list":
					ComponentList list = new ComponentList();
					foreach (string k in text.Split(new char[] { ',', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries))
					{
						object one;
						string error = Argument("load", what, k, out one);
						if (error != null)
							return error;
						list.Add(one, k);
					}
					value = list;
					return null;
			}
			return "The setting has an unknown argument \"" + kind + ":" + what + "\".";
		}

		static void Render(HttpContext context, AccessUser user, List<KeyValuePair<VisualApplet, string>> toDos)
		{
			context.Response.ContentType = "text/html";
			StringWriter body = new StringWriter();
			HtmlTextWriter w = new HtmlTextWriter(body);
			w.Write("<html><head><title>Portal</title></head><body><h1>Portal</h1>");
			w.Write("<p class=\"wx-user\">Signed in: " + Html.Encode(user != null ? user.UserId + " (" + user.Employee.EmployeeID + ")" : "nobody") + "</p>");
			Outbox outbox = Outbox.Of(context.Session);
			foreach (KeyValuePair<string, bool> m in outbox.Messages)
				w.Write("<p class=\"" + (m.Value ? "wx-error" : "wx-info") + "\">" + Html.Encode(m.Key) + "</p>");
			foreach (KeyValuePair<string, string> v in outbox.Validations)
				w.Write("<p class=\"wx-error\">" + Html.Encode(v.Value) + "</p>");
			outbox.Clear();

			w.Write("<h2>Menu</h2><ul class=\"wx-menu\">");
			foreach (KeyValuePair<int, string[]> entry in Entries("Menu"))
			{
				w.Write("<li><form method=\"post\" action=\"" + Html.Attr(HomeUrl) + "\"><input type=\"hidden\" name=\"menu\" value=\"" + entry.Key + "\" />");
				w.Write("<span class=\"wx-menutitle\">" + Html.Encode(entry.Value[0]) + "</span>");
				int typed = 0;
				for (int i = 2; i < entry.Value.Length; i++)
				{
					string spec = entry.Value[i].Trim();
					if (spec.StartsWith("key:") || spec.StartsWith("load:") || spec.StartsWith("list:"))
					{
						typed++;
						string caption = spec.StartsWith("load:") ? spec.Substring(spec.LastIndexOf('.') + 1) + " key" : (spec == "key:int[]" ? "keys" : "key");
						if (spec.StartsWith("list:"))
							caption = spec.Substring(spec.LastIndexOf('.') + 1) + " keys";
						w.Write(" <label>" + Html.Encode(caption) + " <input type=\"text\" name=\"a" + typed + "\" /></label>");
					}
				}
				w.Write(" <button type=\"submit\">Open</button></form></li>");
			}
			w.Write("</ul>");

			foreach (KeyValuePair<VisualApplet, string> toDo in toDos)
			{
				VisualApplet applet = toDo.Key;
				w.Write("<h2>" + Html.Encode(toDo.Value) + "</h2><form method=\"post\" action=\"" + Html.Attr(HomeUrl) + "\">");
				foreach (object value in applet.ControlValues.Values)
				{
					GridState state = value as GridState;
					if (state == null)
						continue;
					Grid.Render(w, state, null, false, false, null, null);
					MenuCommandCollection commands = new MenuCommandCollection();
					applet.CallSafely(delegate { return ((IToDoList)applet).PopulateToDoListActionCommands(commands); });
					foreach (MenuCommand command in commands)
						w.Write(Html.EventButton(state.ID + "|cmd|" + command.Method, command.Caption, true, "wx-command") + " ");
				}
				w.Write("</form>");
			}
			w.Write("</body></html>");
			context.Response.Write(body.ToString());
		}
	}
}
