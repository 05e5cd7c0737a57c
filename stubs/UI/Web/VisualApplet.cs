// Stand-in of the suite's portal (Welririx.UI.Web): the applet bases. An applet lives in the ASP.NET session under its
// instance id, keeps its components (CompList), state values and control values, and drives its pages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Page = Welririx.UI.Web.Controls.Page;
using Binder = Welririx.UI.Web.Controls.Binder;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	/// <summary>How a page's controls are validated: PageValidationMode.None stops only the checks the portal would make by itself
	/// while a view loads or swaps (this stand-in makes none); an explicit ValidatePageControls() always checks.</summary>
	public enum PageValidationMode { Page, None }

	/// <summary>The context of one applet call: the applet, the page being processed, the posted control values, the
	/// control that raised the event and the session.</summary>
	public class VisualContext : Context
	{
		public VisualContext(string instanceId, System.Web.UI.Page page, Hashtable controlValues, string appletId, string moniker, object sourceId, object arguments)
			: base(instanceId)
		{
			Page = page;
			ControlValues = controlValues ?? new Hashtable();
			AppletId = appletId ?? instanceId;
			SourceID = sourceId as string;
		}

		public System.Web.UI.Page Page { get; internal set; }
		public Hashtable ControlValues { get; internal set; }
		/// <summary>The decorated id of the control that raised the event (null on a first showing).</summary>
		public string SourceID { get; internal set; }
		public HttpSessionState Session { get { return HttpContext.Current != null ? HttpContext.Current.Session : null; } }
		/// <summary>The applet a call is meant for (CallEventProc).</summary>
		public string AppletId { get; private set; }
		/// <summary>The bind of the grid column a zoom came from.</summary>
		internal string ZoomColumn { get; set; }
	}

	/// <summary>An applet as its caller or child sees it: its instance id (which holds its moniker) and moniker.</summary>
	public class VisualDelegate
	{
		internal VisualDelegate(string appletId, string moniker, EventDelegate callback)
		{
			AppletID = appletId;
			Moniker = moniker;
			Callback = callback;
		}

		public string AppletID { get; private set; }
		public string Moniker { get; private set; }
		internal EventDelegate Callback { get; private set; }
	}

	/// <summary>The commands an applet sends to its page.</summary>
	public class PageCommands
	{
		readonly VisualApplet applet;

		internal PageCommands(VisualApplet applet)
		{
			this.applet = applet;
		}

		/// <summary>Messages go to the page shown next; the other commands to the applet's own page when it is shown.</summary>
		public Result AddCommand(Command command)
		{
			if (command is CmdUpdateRecordSuccess)
			{
				Outbox.Of(HttpContext.Current.Session).AddMessage("The record was saved.", false);
				applet.ClearStateValue("InfoViewerEditMode");
			}
			else if (command is CmdSetValidationMsg)
				Outbox.Of(HttpContext.Current.Session).AddValidation(((CmdSetValidationMsg)command).ControlId, ((CmdSetValidationMsg)command).Message);
			else
				applet.AddPendingCommand(command);
			return Result.Success;
		}
	}

	/// <summary>What an applet keeps of one of its pages: shown or not, the user controls loaded into it, its controls' state.</summary>
	internal class PageState
	{
		public bool Shown;
		public readonly Dictionary<string, string> Contents = new Dictionary<string, string>();
		public Dictionary<string, ControlSnapshot> Snapshot;
	}

	/// <summary>The base of every applet.</summary>
	public abstract class VisualApplet
	{
		readonly Dictionary<string, object> state = new Dictionary<string, object>();
		readonly Dictionary<string, PageState> pages = new Dictionary<string, PageState>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, string> knownIds = new Dictionary<string, string>();
		readonly Dictionary<string, string> binds = new Dictionary<string, string>();
		readonly List<Command> pendingCommands = new List<Command>();
		readonly List<VisualDelegate> children = new List<VisualDelegate>();
		readonly Stack<string> modal = new Stack<string>();
		readonly List<KeyValuePair<string, object[]>> deferred = new List<KeyValuePair<string, object[]>>();
		ComponentList compList;

		protected VisualApplet()
		{
			ControlValues = new Hashtable();
			BindErrors = new HashSet<string>();
			PageValidationMode = PageValidationMode.Page;
		}

		#region Portal bookkeeping

		internal string InstanceId { get; set; }
		internal string Moniker { get; set; }
		internal Hashtable ControlValues { get; private set; }
		internal HashSet<string> BindErrors { get; private set; }
		/// <summary>The path of the page the applet shows (without ?id=).</summary>
		internal string Url { get; private set; }
		internal string WindowTitle { get; private set; }
		internal bool Closed { get; private set; }
		/// <summary>The source control of the last child applet called (for SystemPopupClosed).</summary>
		internal string PopupSource { get; set; }
		internal bool InEditMode { get { return GetStateValue("InfoViewerEditMode") is bool && (bool)GetStateValue("InfoViewerEditMode"); } }

		internal PageState GetPageState(string url)
		{
			PageState ps;
			if (!pages.TryGetValue(url, out ps))
			{
				ps = new PageState();
				pages[url] = ps;
			}
			return ps;
		}

		/// <summary>Sets the context of a call: the page processed (null when it is not this applet's), the event source.</summary>
		internal void BeginRequest(System.Web.UI.Page page, string sourceId)
		{
			VContext = new VisualContext(InstanceId, page, ControlValues, InstanceId, Moniker, sourceId, null);
		}

		internal void RememberControl(string id, string decoratedId, string bind)
		{
			knownIds[id] = decoratedId;
			if (!string.IsNullOrEmpty(bind))
				binds[decoratedId] = bind;
			else
				binds.Remove(decoratedId);
		}

		internal void AddPendingCommand(Command command)
		{
			pendingCommands.Add(command);
		}

		internal List<Command> TakeCommands()
		{
			List<Command> taken = new List<Command>(pendingCommands);
			pendingCommands.Clear();
			return taken;
		}

		internal void AddChild(VisualDelegate child) { children.Add(child); }
		internal void RemoveChild(string appletId) { children.RemoveAll(c => c.AppletID == appletId); }

		/// <summary>Runs an applet call; an exception becomes an error message and a failed result's text is shown.</summary>
		internal Result CallSafely(Func<Result> call)
		{
			Result result;
			try
			{
				result = call();
			}
			catch (Exception e)
			{
				Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				Console.Error.WriteLine(inner);
				OpenErrorBox(inner);
				return new Result(-1, ResultSeverity.Error, inner.Message, inner);
			}
			if (result != null && result.HasFailed && !string.IsNullOrEmpty(result.Description))
				Outbox.Of(HttpContext.Current.Session).AddMessage(result.Description, true);
			return result ?? Result.Success;
		}

		internal Result RetrieveStateSettingsInternal() { return RetrieveStateSettings(); }
		internal Result InitialLoadInternal() { return InitialLoad(); }
		internal Result SetDefaultValuesInternal() { return SetDefaultValues(); }
		internal void SaveStateSettingsInternal() { SaveStateSettings(); }
		internal Result DeleteGridRowsInternal(GridState gs) { return DeleteGridRows(gs); }

		/// <summary>Runs the methods CloseModalView named ("SavePlanReview"), after the handler that closed the window.</summary>
		internal void RunDeferredCalls()
		{
			while (deferred.Count > 0)
			{
				KeyValuePair<string, object[]> call = deferred[0];
				deferred.RemoveAt(0);
				CallSafely(delegate { return AppletHost.Invoke(this, call.Key, call.Value); });
			}
		}

		/// <summary>Goes to one of the applet's pages (a new showing of it).</summary>
		void Show(string url, string title, bool overOwnPage)
		{
			string path = url;
			int query = path.IndexOf('?');
			if (query >= 0)
				path = path.Substring(0, query);
			if (overOwnPage && Url != null && !string.Equals(Url, path, StringComparison.OrdinalIgnoreCase))
				modal.Push(Url);
			Url = path;
			if (title != null)
				WindowTitle = title;
			pages.Remove(path);
			Navigation.Go(HttpContext.Current, AppletHost.UrlOf(this));
		}

		/// <summary>Closes the applet: its parent's callback gets the arguments, then it is cleaned up and the parent's page
		/// (or the home page) is shown.</summary>
		internal Result Close(object[] args)
		{
			Result result = Result.Success;
			if (Closed)
				return result;
			Closed = true;
			HttpContext http = HttpContext.Current;
			AppletHost.Remove(http.Session, InstanceId);
			VisualApplet parent = ParentDelegate != null ? AppletHost.Find(http.Session, ParentDelegate.AppletID) : null;
			Navigation.Go(http, parent != null && parent.Url != null ? AppletHost.UrlOf(parent) : Portal.HomeUrl);
			if (parent != null)
			{
				parent.RemoveChild(InstanceId);
				if (ParentDelegate.Callback != null)
				{
					System.Web.UI.Page page = VContext != null ? VContext.Page : null;
					Page portalPage = page as Page;
					parent.BeginRequest(portalPage != null && portalPage.Applet == parent ? page : null, parent.PopupSource);
					result = parent.CallSafely(delegate { return ParentDelegate.Callback(args ?? new object[0]); });
				}
			}
			CallSafely(delegate { CleanUpStateSettings(); return Result.Success; });
			return result;
		}

		#endregion

		#region Overridables

		/// <summary>The page the applet opens.</summary>
		protected virtual string PageUrl { get { return ""; } }

		protected virtual Result SetDefaultValues()
		{
			CompList.User = CurrentUser;
			return Result.Success;
		}

		/// <summary>Runs on the first showing of each page of the applet.</summary>
		protected virtual Result InitialLoad()
		{
			return Result.Success;
		}

		protected virtual void CleanUpStateSettings()
		{
		}

		protected virtual void SaveStateSettings()
		{
		}

		protected virtual Result RetrieveStateSettings()
		{
			return Result.Success;
		}

		public virtual Result GetMainBusObjPageCollection(out BusObjPageCollection coll)
		{
			coll = new BusObjPageCollection();
			return Result.Success;
		}

		/// <summary>Opens the applet's page.</summary>
		public virtual Result InitView()
		{
			return string.IsNullOrEmpty(PageUrl) ? Result.Success : OpenWindow(PageUrl, 0, 0);
		}

		/// <summary>Opens the applet's page for a key.</summary>
		public virtual Result InitView(object key)
		{
			return InitView();
		}

		/// <summary>Deletes the grid's deleted keys: the components of a bound collection (or the rows of added data).</summary>
		protected virtual Result DeleteGridRows(GridState gs)
		{
			Result result = Result.Success;
			IEnumerable items = gs.Source != null ? Binder.GetValue(this, gs.Source) as IEnumerable : null;
			List<object> toDelete = new List<object>();
			if (items != null)
			{
				foreach (object item in items)
				{
					IComponent component = item as IComponent;
					if (component == null)
						continue;
					foreach (object key in gs.DeletedKeys)
						if (ComponentMap.KeysEqual(component.PrimaryKey, key))
							toDelete.Add(component);
				}
			}
			foreach (IComponent component in toDelete)
			{
				result += component.Delete();
				MethodInfo remove = items.GetType().GetMethod("Remove");
				if (remove != null)
					remove.Invoke(items, new object[] { component });
			}
			// The deleted keys stay (a delete event clears them first).
			gs.Refresh(true);
			return result;
		}

		#endregion

		#region Properties

		/// <summary>The applet's components by id.</summary>
		public ComponentList CompList
		{
			get
			{
				if (compList == null)
					compList = new ComponentList { User = CurrentUser };
				return compList;
			}
		}

		/// <summary>The context of the current call.</summary>
		public VisualContext VContext { get; internal set; }

		/// <summary>The context (with the signed-in user).</summary>
		public Context Context { get { return VContext; } }

		/// <summary>The signed-in user.</summary>
		public AccessUser CurrentUser { get { return Portal.CurrentUser(HttpContext.Current); } }

		/// <summary>The page commands (Page.AddCommand).</summary>
		public PageCommands Page { get { return new PageCommands(this); } }

		/// <summary>The web path of the pages ("" for the site root), so that PagePath + "/X.aspx" is the page's path.</summary>
		public string PagePath { get { return (HttpRuntime.AppDomainAppVirtualPath ?? "/").TrimEnd('/'); } }

		public VisualDelegate ParentDelegate { get; internal set; }

		/// <summary>The child applets still open.</summary>
		public IList<VisualDelegate> ChildDelegates { get { return new List<VisualDelegate>(children); } }

		public PageValidationMode PageValidationMode { get; set; }
		public bool PerformToWindow { get; set; }
		public bool IsClean { get; set; }
		public string DefaultTitle { get; set; }

		/// <summary>True while the applet's own page is the page being processed.</summary>
		public bool InViewPage
		{
			get
			{
				Page page = VContext != null ? VContext.Page as Page : null;
				return page != null && page.Applet == this;
			}
		}

		#endregion

		#region State

		public object GetStateValue(string key)
		{
			object value;
			return key != null && state.TryGetValue(key, out value) ? value : null;
		}

		public void SaveStateValue(string key, object value)
		{
			state[key] = value;
		}

		public void ClearStateValue(string key)
		{
			state.Remove(key);
		}

		#endregion

		#region Components and strings

		public object NewComponent(string moniker)
		{
			return ServerApplication.NewComponent(moniker, null, CurrentUser);
		}

		public object NewComponent(string moniker, object user)
		{
			return ServerApplication.NewComponent(moniker, null, user);
		}

		public T NewComponent<T>() where T : class
		{
			return ServerApplication.NewComponent<T>(CurrentUser);
		}

		/// <summary>The local string of the key (formatted with the arguments); the key itself when there is none.</summary>
		public string LoadLocalString(string key, params object[] args)
		{
			string text = "";
			ServerApplication.Strings.LoadLocalString(ref text, this, key, args);
			return text;
		}

		#endregion

		#region Messages

		public Result OpenMessageBox(string text)
		{
			return OpenMessageBox(text, CmdShowMessageBox.MessageBoxType.Info);
		}

		public Result OpenMessageBox(string text, CmdShowMessageBox.MessageBoxType type)
		{
			Outbox.Of(HttpContext.Current.Session).AddMessage(text, type == CmdShowMessageBox.MessageBoxType.Error);
			return Result.Success;
		}

		public void OpenErrorBox(Exception e)
		{
			Outbox.Of(HttpContext.Current.Session).AddMessage("Error: " + e.Message, true);
		}

		public Result SetValidationMessage(string controlId, string message)
		{
			Outbox.Of(HttpContext.Current.Session).AddValidation(controlId, message);
			return Result.Success;
		}

		/// <summary>Checks the inputs of the applet's page: required boxes filled, typed values that convert.</summary>
		public bool ValidatePageControls()
		{
			if (!InViewPage)
				return true;
			bool valid = BindErrors.Count == 0;
			Page page = (Page)VContext.Page;
			foreach (KeyValuePair<string, Control> entry in page.Index())
			{
				EditBox box = entry.Value as EditBox;
				if (box == null || !box.Required || !ControlState.IsShown(box) || !box.Enabled)
					continue;
				if (Converter.CastToString(ControlValues[entry.Key]).Trim().Length == 0)
				{
					SetValidationMessage(entry.Key, (string.IsNullOrEmpty(box.Caption) ? box.ID : box.Caption) + " is required.");
					valid = false;
				}
			}
			return valid;
		}

		#endregion

		#region Control names and values

		/// <summary>The decorated id of a control of the page processed (or seen earlier by the applet); null when there is none.</summary>
		public string GetDecoratedName(string id)
		{
			if (id == null)
				return null;
			Page page = VContext != null ? VContext.Page as Page : null;
			if (page != null)
			{
				Control found = page.FindByDecoratedId(id);
				if (found != null)
					return ControlState.DecoratedId(found);
			}
			string decorated;
			if (knownIds.TryGetValue(id, out decorated))
				return decorated;
			foreach (object key in ControlValues.Keys)
				if ((string)key == id || ((string)key).EndsWith("_" + id))
					return (string)key;
			return null;
		}

		public object GetControlValue(string id)
		{
			if (id == null)
				return null;
			if (ControlValues.ContainsKey(id))
				return ControlValues[id];
			string decorated;
			return knownIds.TryGetValue(id, out decorated) ? ControlValues[decorated] : null;
		}

		/// <summary>The value of the control whose decorated id is, ends with or contains the text.</summary>
		public object GetControlValueContaining(string idPart)
		{
			string key = KeyContaining(idPart);
			return key != null ? ControlValues[key] : null;
		}

		public T GetControlValueContaining<T>(string idPart)
		{
			object value = GetControlValueContaining(idPart);
			return value is T ? (T)value : default(T);
		}

		public object GetControlValContaining(string idPart)
		{
			return GetControlValueContaining(idPart);
		}

		public T GetControlValContaining<T>(string idPart)
		{
			return GetControlValueContaining<T>(idPart);
		}

		string KeyContaining(string idPart)
		{
			if (string.IsNullOrEmpty(idPart))
				return null;
			if (ControlValues.ContainsKey(idPart))
				return idPart;
			string contains = null;
			foreach (object k in ControlValues.Keys)
			{
				string key = (string)k;
				if (key.EndsWith("_" + idPart))
					return key;
				if (contains == null && key.Contains(idPart))
					contains = key;
			}
			return contains;
		}

		/// <summary>Sets a control's value (and the bound component's property).</summary>
		public Result SetControlValue(string id, string value)
		{
			Result result = Result.Success;
			if (id == null)
				return result;
			string key = ControlValues.ContainsKey(id) || !knownIds.ContainsKey(id) ? id : knownIds[id];
			object old = ControlValues[key];
			ControlValues[key] = old is bool ? (object)(value == "True" || value == "true" || value == "1") : value;
			string bind;
			if (binds.TryGetValue(key, out bind) && !(this is Welririx.Search.SearchApplet))
			{
				string error;
				if (!Binder.SetValue(this, bind, value, out error))
					result = new Result(-1, ResultSeverity.Warning, error);
			}
			return result;
		}

		public Result SetControlValueContaining(string idPart, string value)
		{
			string key = KeyContaining(idPart);
			return key != null ? SetControlValue(key, value) : Result.NoDataFound;
		}

		/// <summary>A control of the page processed, by decorated or plain id.</summary>
		public Control FindControl(string id)
		{
			Page page = VContext != null ? VContext.Page as Page : null;
			return page != null ? page.FindByDecoratedId(id) : null;
		}

		public T FindControl<T>(string id) where T : class
		{
			return FindControl(id) as T;
		}

		public Result SetControlAttribute(string id, string attribute, bool value)
		{
			return Page.AddCommand(new CmdSetControlAttribute(id, attribute, value));
		}

		/// <summary>Shows or hides a control; "&lt;id&gt;_Outer" names the control's outer element, i.e. the control.</summary>
		public Result ShowControl(string id, bool visible)
		{
			if (id != null && id.EndsWith("_Outer"))
				id = id.Substring(0, id.Length - "_Outer".Length);
			return Page.AddCommand(new CmdSetControlAttribute(id, "Visible", visible));
		}

		/// <summary>Refreshes every grid bound to a collection.</summary>
		public void UpdateGridStates()
		{
			foreach (object value in ControlValues.Values)
				if (value is GridState)
					((GridState)value).Refresh(true);
		}

		/// <summary>The single element of a one-element array, else the value.</summary>
		public object UnwrapArray(object value)
		{
			Array array = value as Array;
			return array != null && array.Length == 1 ? array.GetValue(0) : value;
		}

		#endregion

		#region Tabs and views

		/// <summary>Loads the user control into the tab page of the tab pane, keeps it there and shows that tab.</summary>
		public Result FillTab(string tabPaneId, string tabPageId, string ascxPath)
		{
			return FillTab(tabPaneId, tabPageId, ascxPath, true);
		}

		internal Result FillTab(string tabPaneId, string tabPageId, string ascxPath, bool show)
		{
			Result result = Result.Success;
			Page page = VContext != null ? VContext.Page as Page : null;
			if (page == null || page.Applet != this || Url == null)
				return result;
			Control paneControl = page.FindByDecoratedId(tabPaneId);
			string paneId = paneControl != null ? ControlState.DecoratedId(paneControl) : tabPaneId;
			string key = "tab:" + paneId + "|" + tabPageId;
			try
			{
				if (page.LoadContentInto(key, ascxPath) == null)
					return new Result(-1, ResultSeverity.Error, "No tab page " + tabPageId + " in " + tabPaneId + ".");
			}
			catch (HttpException e)
			{
				return new Result(-1, ResultSeverity.Error, e.Message, e);
			}
			GetPageState(Url).Contents[key] = ascxPath;
			if (show && paneControl is TabPane)
				((TabPane)paneControl).CurrentTab = tabPageId;
			InfoViewerApplet viewer = this as InfoViewerApplet;
			if (viewer != null)
				result += viewer.InitialLoadForTab(tabPageId);
			return result;
		}

		/// <summary>Replaces the content of a user control container.</summary>
		public Result SwapView(string containerId, string ascxPath, out CmdSwapView cmd)
		{
			cmd = new CmdSwapView(containerId, ascxPath);
			Page page = VContext != null ? VContext.Page as Page : null;
			if (page == null || page.Applet != this || Url == null)
				return Result.Success;
			Control container = page.FindByDecoratedId(containerId);
			string key = "ucc:" + (container != null ? ControlState.DecoratedId(container) : containerId);
			if (page.LoadContentInto(key, ascxPath) != null)
				GetPageState(Url).Contents[key] = ascxPath;
			return Result.Success;
		}

		public Result SetCurrentTab(string tabPaneId, string tabPageId)
		{
			return Page.AddCommand(new CmdSetCurrentTab(tabPaneId, tabPageId));
		}

		#endregion

		#region Windows

		public Result OpenWindow(string url, int width, int height)
		{
			Show(url, DefaultTitle, false);
			return Result.Success;
		}

		public Result OpenModalWindow(string url, int width, int height, string title)
		{
			Show(url, title, true);
			return Result.Success;
		}

		public Result SetViewPage(string url)
		{
			Show(url, DefaultTitle, false);
			return Result.Success;
		}

		/// <summary>Closes a window opened over the applet's own page (and calls the applet method named first), otherwise
		/// closes the applet and answers its caller with the arguments.</summary>
		public Result CloseModalView(params object[] args)
		{
			if (modal.Count > 0)
			{
				Url = modal.Pop();
				Navigation.Go(HttpContext.Current, AppletHost.UrlOf(this));
				if (args != null && args.Length > 0 && args[0] is string && AppletHost.HasMethod(this, (string)args[0]))
				{
					object[] rest = new object[args.Length - 1];
					Array.Copy(args, 1, rest, 0, rest.Length);
					deferred.Add(new KeyValuePair<string, object[]>((string)args[0], rest));
				}
				return Result.Success;
			}
			return Close(args);
		}

		/// <summary>Closes the applet and answers its caller with the arguments.</summary>
		public Result CloseView(params object[] args)
		{
			return Close(args);
		}

		/// <summary>Closes the applet without answering its caller and shows the home page.</summary>
		public Result ReturnToHomePage()
		{
			EventDelegate none = null;
			if (ParentDelegate != null)
				ParentDelegate = new VisualDelegate(ParentDelegate.AppletID, ParentDelegate.Moniker, none);
			Result result = Close(new object[0]);
			Navigation.Go(HttpContext.Current, Portal.HomeUrl);
			return result;
		}

		#endregion

		#region Child applets

		/// <summary>Starts a child applet: SetDefaultValues, then the InitView overload that fits the arguments. The
		/// callback gets the child's closing arguments.</summary>
		public Result CallChildApplet(string moniker, EventDelegate callback, params object[] args)
		{
			PopupSource = VContext != null ? VContext.SourceID : null;
			return AppletHost.Launch(moniker, this, callback, args ?? new object[0], VContext);
		}

		/// <summary>Calls a method of an open child applet.</summary>
		public Result CallChildApplet(VisualDelegate child, string methodName, params object[] args)
		{
			return child != null ? CallMethodOf(child.AppletID, methodName, args) : Result.NoDataFound;
		}

		/// <summary>The first open child applet with the moniker (null when there is none).</summary>
		public VisualDelegate FindChild(string moniker)
		{
			foreach (VisualDelegate child in children)
				if (child.Moniker == moniker)
					return child;
			return null;
		}

		/// <summary>Calls a method of the applet the context names (null arguments: none).</summary>
		public static Result CallEventProc(VisualContext context, string methodName, object[] args, bool refresh)
		{
			return CallMethodOf(context.AppletId, methodName, args);
		}

		/// <summary>Calls a method of an applet of the session; no such applet is success with IsNoDataFound.</summary>
		static Result CallMethodOf(string appletId, string methodName, object[] args)
		{
			VisualApplet applet = AppletHost.Find(HttpContext.Current.Session, appletId);
			if (applet == null)
				return Result.NoDataFound;
			applet.BeginRequest(null, null);
			return AppletHost.Invoke(applet, methodName, args ?? new object[0]);
		}

		/// <summary>The answer of a system picker: the chosen key (or the first value) goes into the control that opened it.</summary>
		public Result SystemPopupClosed(params object[] args)
		{
			if (args == null || args.Length == 0 || PopupSource == null)
				return Result.Success;
			GridState grid = args[0] as GridState;
			if (grid != null)
				return grid.SelectedKey != null ? SetControlValue(PopupSource, Converter.CastToString(grid.SelectedKey)) : Result.Success;
			return SetControlValue(PopupSource, Converter.CastToString(args[0]));
		}

		#endregion
	}

	/// <summary>An applet opened by another one (popups, dialogs).</summary>
	public abstract class ChildVisualApplet : VisualApplet
	{
	}

	/// <summary>An applet that shows one record, with next/previous over the keys of the grid it was opened from, and
	/// edit (InfoEditButtonClicked) and save (DefaultSaveRule).</summary>
	public abstract class InfoViewerApplet : VisualApplet
	{
		/// <summary>Remembers the key shown, the component it loads, and the grid (and column) it was opened from.</summary>
		public virtual Result InitInfoViewer(object key, string componentName)
		{
			string source = VContext != null ? VContext.SourceID : null;
			SaveStateValue("InfoViewerGridName", source != null && AppletHost.FindGridState(source, ParentDelegate) != null ? source : null);
			SaveStateValue("InfoViewerInitVal", key);
			SaveStateValue("InfoViewerComponentName", componentName);
			SaveStateValue("LastZoomColumn", VContext != null ? VContext.ZoomColumn : null);
			return Result.Success;
		}

		/// <summary>Runs when a tab's content is loaded.</summary>
		protected virtual Result InitialLoad(string id)
		{
			return Result.Success;
		}

		internal Result InitialLoadForTab(string id)
		{
			return InitialLoad(id);
		}

		protected override void SaveStateSettings()
		{
			SaveStateSettings(false);
		}

		protected virtual void SaveStateSettings(bool final)
		{
		}

		/// <summary>Shows the record of the key: loads the viewer's component by it.</summary>
		public virtual Result InfoNextButtonClicked(object val, bool windowClosed)
		{
			return ShowKey(val);
		}

		public virtual Result InfoPreviousButtonClicked(object val, bool windowClosed)
		{
			return ShowKey(val);
		}

		Result ShowKey(object val)
		{
			Result result = Result.Success;
			if (val == null || val is string)
				return result;
			SaveStateValue("InfoViewerInitVal", val);
			IComponent component = CompList.GetByID(GetStateValue("InfoViewerComponentName") as string);
			if (component != null)
			{
				component.PrimaryKey = val;
				result = component.LoadByKey();
			}
			return result;
		}

		/// <summary>Turns edit mode on: the page's bound inputs can be changed.</summary>
		public virtual Result InfoEditButtonClicked(string editID)
		{
			SaveStateValue("InfoViewerEditMode", true);
			return Result.Success;
		}

		/// <summary>Saves the viewer's component and leaves edit mode.</summary>
		public Result DefaultSaveRule()
		{
			Result result = Result.Success;
			IComponent component = CompList.GetByID(GetStateValue("InfoViewerComponentName") as string);
			if (component != null)
				result = component.Update();
			if (result.IsSuccess)
			{
				ClearStateValue("InfoViewerEditMode");
				Page.AddCommand(new CmdUpdateRecordSuccess());
			}
			return result;
		}

		/// <summary>The key next to the one shown (step +1 or -1) among the keys of the grid the viewer came from.</summary>
		internal object NeighbourKey(int step)
		{
			string gridName = GetStateValue("InfoViewerGridName") as string;
			GridState grid = gridName != null ? AppletHost.FindGridState(gridName, ParentDelegate) : null;
			if (grid == null)
				return null;
			string column = GetStateValue("LastZoomColumn") as string;
			List<object> keys = new List<object>();
			foreach (GridState.GridRow row in grid.Rows)
			{
				GridState.GridCell cell = column != null ? row.Cells.GetByInternalColumnID(column) : null;
				keys.Add(cell != null ? cell.Value : row.Key);
			}
			object current = GetStateValue("InfoViewerInitVal");
			int index = keys.FindIndex(k => ComponentMap.KeysEqual(k, current));
			int next = index + step;
			return index >= 0 && next >= 0 && next < keys.Count ? keys[next] : null;
		}
	}

	/// <summary>Makes a tab of a tab pane the current one.</summary>
	internal class CmdSetCurrentTab : Command
	{
		readonly string paneId;
		readonly string tabId;

		public CmdSetCurrentTab(string paneId, string tabId)
		{
			this.paneId = paneId;
			this.tabId = tabId;
		}

		internal override void Apply(Page page)
		{
			TabPane pane = page.FindByDecoratedId(paneId) as TabPane;
			if (pane != null)
				pane.CurrentTab = tabId;
		}
	}
}
