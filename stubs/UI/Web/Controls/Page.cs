// Stand-in of the suite's portal (Welririx.UI.Web.Controls): the page base. A page finds its applet in the session
// by ?id=<instance>, hands the posted values to it, calls the handler the control names, and renders itself as a
// plain HTML form.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.AccessControl;

namespace Welririx.UI.Web.Controls
{
	/// <summary>The context every applet call runs in (see VisualContext).</summary>
	public class Context
	{
		public Context(string instanceId)
		{
			InstanceId = instanceId;
		}

		/// <summary>The id of the applet instance.</summary>
		public string InstanceId { get; protected set; }

		/// <summary>The signed-in user.</summary>
		public AccessUser CurrentUser { get { return Portal.CurrentUser(HttpContext.Current); } }
	}

	/// <summary>A command an applet sends to its page; applied before the page is rendered.</summary>
	public abstract class Command
	{
		internal virtual void Apply(Page page)
		{
		}
	}

	/// <summary>Disables (or enables) a button, given alone or with the navigation bar that holds it.</summary>
	public class CmdSetInternalButtonDisabled : Command
	{
		public CmdSetInternalButtonDisabled(string buttonId, bool disabled)
		{
			ButtonId = buttonId;
			Disabled = disabled;
		}

		public CmdSetInternalButtonDisabled(string navigationBarId, string buttonId, bool disabled) : this(buttonId, disabled)
		{
			NavigationBarId = navigationBarId;
		}

		public string NavigationBarId { get; private set; }
		public string ButtonId { get; private set; }
		public bool Disabled { get; private set; }

		internal override void Apply(Page page)
		{
			Control scope = NavigationBarId != null ? page.FindByDecoratedId(NavigationBarId) : page;
			Control button = scope != null ? ControlState.FindById(scope, ButtonId) : null;
			if (button is System.Web.UI.WebControls.WebControl)
				((System.Web.UI.WebControls.WebControl)button).Enabled = !Disabled;
		}
	}

	/// <summary>The to-do list an applet shows on the portal's home page.</summary>
	public interface IToDoList
	{
		Result SetToDoListGridId(string gridId);
		Result InitializeToDoListGrid(Grid grid, IAccessUser user, StringDictionary parameters);
		Result UpdateToDoListGrid(string gridId, GridState gstate, IAccessUser user, StringDictionary parameters);
		Result PopulateToDoListActionCommands(MenuCommandCollection commands);
	}

	/// <summary>
	/// The base of every portal page. Markup needs no &lt;form runat="server"&gt;: the page renders the form itself.
	/// Buttons post "__wxEvent" = the decorated id of the control (plus "|argument"), inputs post under their decorated id.
	/// </summary>
	public class Page : System.Web.UI.Page
	{
		readonly List<KeyValuePair<string, bool>> messages = new List<KeyValuePair<string, bool>>();
		readonly Dictionary<string, string> validation = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		Dictionary<string, Control> byDecoratedId;
		PageState pageState;
		bool redirecting;

		/// <summary>The title shown at the top of the page.</summary>
		public string HeaderTitle { get; set; }

		/// <summary>The applet this page shows (null when the page is opened without ?id=).</summary>
		internal VisualApplet Applet { get; private set; }

		/// <summary>The form is read by the page itself: ASP.NET's own post back handling is not used.</summary>
		protected override NameValueCollection DeterminePostBackMode()
		{
			return null;
		}

		public override void VerifyRenderingInServerForm(Control control)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			EnableViewState = false;
			Portal.Start(Context);
			Applet = AppletHost.Find(Session, Request.QueryString["id"]);
			if (Applet != null)
			{
				pageState = Applet.GetPageState(Request.FilePath);
				foreach (KeyValuePair<string, string> content in new List<KeyValuePair<string, string>>(pageState.Contents))
				{
					try
					{
						LoadContentInto(content.Key, content.Value);
					}
					catch (HttpException failed)
					{
						pageState.Contents.Remove(content.Key);
						Outbox.Of(Session).AddMessage("Error: " + failed.Message, true);
					}
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (Applet == null)
				return;
			Applet.BeginRequest(this, null);
			if (pageState.Shown)
				ControlState.Restore(this, pageState.Snapshot, Index());
			RegisterControls();
			Applet.CallSafely(Applet.RetrieveStateSettingsInternal);
			InitControlValues();

			string eventValue = null;
			if (Request.HttpMethod == "POST" && pageState.Shown)
			{
				ReadPost();
				eventValue = Request.Form["__wxEvent"];
			}
			if (!pageState.Shown)
			{
				pageState.Shown = true;
				Applet.CallSafely(Applet.InitialLoadInternal);
			}
			else if (!string.IsNullOrEmpty(eventValue))
			{
				Dispatch(eventValue);
			}
			Applet.RunDeferredCalls();
			Applet.CallSafely(delegate { Applet.SaveStateSettingsInternal(); return Result.Success; });
			FollowNavigation();
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			foreach (Control c in ControlState.All(this))
				if (c is System.Web.UI.HtmlControls.HtmlForm)
					((System.Web.UI.HtmlControls.HtmlForm)c).Action = FormAction();
			if (Applet == null || redirecting)
				return;
			Applet.BeginRequest(this, Applet.VContext.SourceID);
			ApplyCommands();
			LoadCurrentTabs();
			ApplyCommands();
			RegisterControls();
			RefreshGridsAndValues();
			FollowNavigation();
			if (!redirecting)
				pageState.Snapshot = ControlState.Snapshot(this);
		}

		void ApplyCommands()
		{
			foreach (Command command in Applet.TakeCommands())
				command.Apply(this);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (redirecting)
				return;
			TakeOutbox();
			StringWriter body = new StringWriter();
			base.Render(new HtmlTextWriter(body));
			string html = body.ToString();

			StringWriter top = new StringWriter();
			HtmlTextWriter w = new HtmlTextWriter(top);
			string action = FormAction();
			int serverForm = html.IndexOf("<form", StringComparison.OrdinalIgnoreCase);
			if (serverForm < 0)
				w.Write("<form method=\"post\" action=\"" + HttpUtility.HtmlAttributeEncode(action) + "\">");
			w.Write("<div class=\"wx-top\"><a href=\"" + HttpUtility.HtmlAttributeEncode(Portal.HomeUrl) + "\">Home</a>");
			string title = HeaderTitle ?? (Applet != null ? Applet.WindowTitle : null);
			if (!string.IsNullOrEmpty(title))
				w.Write(" <h1 class=\"wx-title\">" + HttpUtility.HtmlEncode(title) + "</h1>");
			w.Write("</div>");
			if (Applet == null && !string.IsNullOrEmpty(Request.QueryString["id"]))
				messages.Add(new KeyValuePair<string, bool>("This window is closed.", true));
			RenderMessages(w);

			if (serverForm >= 0)
			{
				// The markup has its own <form runat="server"> (posting to this page): the top goes inside it.
				int formEnd = html.IndexOf('>', serverForm);
				writer.Write(html.Substring(0, formEnd + 1) + top + html.Substring(formEnd + 1));
				return;
			}
			int bodyTag = html.IndexOf("<body", StringComparison.OrdinalIgnoreCase);
			int bodyEnd = bodyTag >= 0 ? html.IndexOf('>', bodyTag) : -1;
			int closeBody = html.LastIndexOf("</body>", StringComparison.OrdinalIgnoreCase);
			if (bodyEnd >= 0 && closeBody > bodyEnd)
				writer.Write(html.Substring(0, bodyEnd + 1) + top + html.Substring(bodyEnd + 1, closeBody - bodyEnd - 1) + "</form>" + html.Substring(closeBody));
			else
				writer.Write("<html><body>" + top + html + "</form></body></html>");
		}

		/// <summary>The address the page's form posts to: the page with its applet's id.</summary>
		string FormAction()
		{
			return Request.FilePath + (Applet != null ? "?id=" + HttpUtility.UrlEncode(Applet.InstanceId) : "");
		}

		#region Messages

		void AddValidationMessage(string controlId, string message)
		{
			Control target = controlId != null ? FindByDecoratedId(controlId) : null;
			if (target != null)
				validation[ControlState.DecoratedId(target)] = message;
			else
				messages.Add(new KeyValuePair<string, bool>(message ?? "", true));
		}

		/// <summary>The validation message shown next to the control (null when none).</summary>
		internal string ValidationFor(Control control)
		{
			return ValidationFor(ControlState.DecoratedId(control));
		}

		internal string ValidationFor(string decoratedId)
		{
			string message;
			return decoratedId != null && validation.TryGetValue(decoratedId, out message) ? message : null;
		}

		void TakeOutbox()
		{
			Outbox outbox = Outbox.Of(Session);
			foreach (KeyValuePair<string, bool> m in outbox.Messages)
				messages.Add(m);
			foreach (KeyValuePair<string, string> v in outbox.Validations)
				AddValidationMessage(v.Key, v.Value);
			outbox.Clear();
		}

		void RenderMessages(HtmlTextWriter w)
		{
			if (messages.Count == 0)
				return;
			w.Write("<div class=\"wx-messages\">");
			foreach (KeyValuePair<string, bool> m in messages)
				w.Write("<p class=\"" + (m.Value ? "wx-error" : "wx-info") + "\">" + HttpUtility.HtmlEncode(m.Key) + "</p>");
			w.Write("</div>");
		}

		#endregion

		#region Controls

		/// <summary>Finds a control by its decorated id, or by its plain id anywhere on the page.</summary>
		internal Control FindByDecoratedId(string id)
		{
			if (id == null)
				return null;
			Control found;
			if (Index().TryGetValue(id, out found))
				return found;
			return ControlState.FindById(this, id);
		}

		/// <summary>The page's controls by decorated id.</summary>
		internal Dictionary<string, Control> Index()
		{
			if (byDecoratedId == null)
			{
				byDecoratedId = new Dictionary<string, Control>(StringComparer.Ordinal);
				foreach (Control c in ControlState.All(this))
					byDecoratedId[ControlState.DecoratedId(c)] = c;
			}
			return byDecoratedId;
		}

		/// <summary>Forgets the index after controls were added or removed.</summary>
		internal void ControlsChanged()
		{
			byDecoratedId = null;
		}

		/// <summary>Loads the user control of a recorded content key ("tab:pane|tab" or "ucc:container") into its container.</summary>
		internal Control LoadContentInto(string key, string ascxPath)
		{
			Control container = null;
			if (key.StartsWith("tab:"))
			{
				string[] parts = key.Substring(4).Split('|');
				TabPane pane = FindByDecoratedId(parts[0]) as TabPane;
				container = pane != null ? pane.FindTab(parts[1]) : null;
			}
			else if (key.StartsWith("ucc:"))
			{
				container = FindByDecoratedId(key.Substring(4));
			}
			if (container == null)
				return null;
			Control content = LoadControl(ascxPath);
			content.ID = container.ID + "_c";
			Control old = container.FindControl(content.ID);
			if (old != null)
				container.Controls.Remove(old);
			container.Controls.Add(content);
			ControlsChanged();
			return content;
		}

		/// <summary>Tells the applet the ids, binds and grids of this page.</summary>
		void RegisterControls()
		{
			ControlsChanged();
			foreach (KeyValuePair<string, Control> entry in Index())
			{
				Control c = entry.Value;
				if (string.IsNullOrEmpty(c.ID))
					continue;
				Applet.RememberControl(c.ID, entry.Key, ControlState.BindOf(c));
				Grid grid = c as Grid;
				if (grid != null)
				{
					GridState state = Applet.ControlValues[entry.Key] as GridState;
					if (state == null)
					{
						state = grid.State ?? new GridState();
						Applet.ControlValues[entry.Key] = state;
					}
					grid.Attach(state, entry.Key, Applet);
				}
			}
		}

		/// <summary>Gives every input on the page a value in the applet's control values.</summary>
		void InitControlValues()
		{
			foreach (KeyValuePair<string, Control> entry in Index())
			{
				IInputControl input = entry.Value as IInputControl;
				if (input == null)
					continue;
				string bind = input.Bind;
				if (!string.IsNullOrEmpty(bind) && !(Applet is Welririx.Search.SearchApplet))
					Applet.ControlValues[entry.Key] = input.ToControlValue(Binder.Format(Binder.GetValue(Applet, bind)));
				else if (!Applet.ControlValues.ContainsKey(entry.Key))
					Applet.ControlValues[entry.Key] = input.DefaultValue;
			}
		}

		/// <summary>Copies the posted values into the control values and the bound components.</summary>
		void ReadPost()
		{
			NameValueCollection form = Request.Form;
			HashSet<string> checkboxes = new HashSet<string>(form.GetValues("__wxCheck") ?? new string[0]);
			HashSet<string> grids = new HashSet<string>(form.GetValues("__wxGrid") ?? new string[0]);
			List<string> errors = new List<string>();
			foreach (KeyValuePair<string, Control> entry in Index())
			{
				IInputControl input = entry.Value as IInputControl;
				if (input != null)
				{
					string posted = form[entry.Key];
					bool isCheck = entry.Value is CheckBox;
					if (posted == null && !(isCheck && checkboxes.Contains(entry.Key)))
						continue;
					object value = isCheck ? (object)(posted != null) : posted;
					Applet.ControlValues[entry.Key] = value;
					string bind = input.Bind;
					if (!string.IsNullOrEmpty(bind) && !(Applet is Welririx.Search.SearchApplet))
					{
						string error;
						if (!Binder.SetValue(Applet, bind, isCheck ? (object)(posted != null) : posted, out error))
						{
							validation[entry.Key] = error;
							Applet.BindErrors.Add(entry.Key);
						}
					}
					continue;
				}
				Grid grid = entry.Value as Grid;
				if (grid != null && grids.Contains(entry.Key) && grid.State != null)
					grid.State.SetSelection(form.GetValues(entry.Key + "$sel"));
			}
		}

		/// <summary>Calls the handler the event names: "decoratedId" or "decoratedId|argument".</summary>
		void Dispatch(string eventValue)
		{
			string id = eventValue;
			string arg = null;
			int bar = eventValue.IndexOf('|');
			if (bar >= 0)
			{
				id = eventValue.Substring(0, bar);
				arg = eventValue.Substring(bar + 1);
			}
			Control source = FindByDecoratedId(id);
			if (source == null)
				return;
			string sourceId = ControlState.DecoratedId(source);
			Applet.BeginRequest(this, sourceId);

			if (source is TabPane)
			{
				SelectTab((TabPane)source, arg);
				return;
			}
			Grid grid = source as Grid;
			if (grid != null)
			{
				AppletHost.GridEvent(Applet, grid.State, arg);
				return;
			}
			IHasMethod control = source as IHasMethod;
			string method = control != null ? control.MethodFor(arg) : null;
			if (string.IsNullOrEmpty(method))
				return;
			if (source is EditBox)
			{
				// A picker names its edit box as the source: the caller writes the chosen value back into it.
				Applet.CallSafely(delegate { return AppletHost.Invoke(Applet, method, new object[0]); });
				return;
			}
			Applet.CallSafely(delegate { return AppletHost.RunHandler(Applet, method, source.ID); });
		}

		void SelectTab(TabPane pane, string tabId)
		{
			TabPage tab = pane.FindTab(tabId);
			if (tab == null)
				return;
			string paneId = ControlState.DecoratedId(pane);
			pane.CurrentTab = tabId;
			if (!pageState.Contents.ContainsKey("tab:" + paneId + "|" + tabId) && !string.IsNullOrEmpty(tab.Method) && AppletHost.HasMethod(Applet, tab.Method))
			{
				Applet.BeginRequest(this, paneId);
				Applet.CallSafely(delegate { return AppletHost.Invoke(Applet, tab.Method, new object[] { tabId }); });
			}
		}

		/// <summary>A shown tab whose content is not loaded yet gets it from its Method (as when it is chosen).</summary>
		void LoadCurrentTabs()
		{
			foreach (Control c in new List<Control>(Index().Values))
			{
				TabPane pane = c as TabPane;
				if (pane == null || !ControlState.IsShown(pane))
					continue;
				TabPage tab = pane.Current();
				if (tab == null || tab.HasContent() || string.IsNullOrEmpty(tab.Method))
					continue;
				SelectTab(pane, tab.ID);
			}
		}

		void RefreshGridsAndValues()
		{
			foreach (KeyValuePair<string, Control> entry in Index())
			{
				Grid grid = entry.Value as Grid;
				if (grid != null && grid.State != null)
				{
					if (grid.Columns.Count > 0)
						grid.State.SetColumns(grid.Columns);
					if (grid.KeyColumn != null)
						grid.State.KeyColumn = grid.KeyColumn;
					grid.State.MultiSelect = grid.MultiSelect;
					if (grid.State.Source != null)
						grid.State.Refresh(true);
				}
				IInputControl input = entry.Value as IInputControl;
				if (input != null && !string.IsNullOrEmpty(input.Bind) && !(Applet is Welririx.Search.SearchApplet) && !Applet.BindErrors.Contains(entry.Key))
					Applet.ControlValues[entry.Key] = input.ToControlValue(Binder.Format(Binder.GetValue(Applet, input.Bind)));
			}
			Applet.BindErrors.Clear();
		}

		/// <summary>Goes to the page the applets asked for, when it is not this one.</summary>
		void FollowNavigation()
		{
			string target = Navigation.Target(Context);
			if (target == null && Applet.Closed)
				target = Portal.HomeUrl;
			if (target == null || redirecting)
				return;
			string here = Request.FilePath + "?id=" + HttpUtility.UrlEncode(Applet.InstanceId);
			if (string.Equals(target, here, StringComparison.OrdinalIgnoreCase) && !Applet.Closed)
			{
				Navigation.Clear(Context);
				return;
			}
			redirecting = true;
			Response.Redirect(target, false);
			Context.ApplicationInstance.CompleteRequest();
		}

		/// <summary>The value the page shows for an input: its control value ("" when none).</summary>
		internal string DisplayValue(Control control)
		{
			if (Applet == null)
				return "";
			return Binder.Format(Applet.ControlValues[ControlState.DecoratedId(control)]);
		}

		/// <summary>True when the page offers an edit button and the applet is not in edit mode: bound inputs are read-only.</summary>
		internal bool ReadOnlyView()
		{
			InfoViewerApplet viewer = Applet as InfoViewerApplet;
			return this is InfoViewerPage && viewer != null && !viewer.InEditMode && ((InfoViewerPage)this).HasEditButton();
		}

		#endregion
	}

	/// <summary>The page of an InfoViewerApplet: one record, with next/previous and edit/save.</summary>
	public class InfoViewerPage : Page
	{
		internal bool HasEditButton()
		{
			foreach (Control c in ControlState.All(this))
			{
				IHasMethod m = c as IHasMethod;
				if (m != null && m.MethodFor(null) == "InfoEditButtonClicked")
					return true;
			}
			return false;
		}
	}
}
