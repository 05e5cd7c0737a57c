// Stand-in of the suite's portal (Welririx.UI.Web.Controls): the page controls, rendered as plain HTML.
// Every input posts under its decorated id; every button posts "__wxEvent" = its decorated id.
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	/// <summary>Data types of grid columns.</summary>
	public enum DataType { Number }

	/// <summary>Rendering helpers shared by the controls.</summary>
	internal static class Html
	{
		public static string Encode(string text) { return HttpUtility.HtmlEncode(text ?? ""); }
		public static string Attr(string text) { return HttpUtility.HtmlAttributeEncode(text ?? ""); }

		/// <summary>A submit button that posts "__wxEvent" = value.</summary>
		public static string EventButton(string value, string text, bool enabled, string cssClass)
		{
			return "<button type=\"submit\" name=\"__wxEvent\" value=\"" + Attr(value) + "\" class=\"" + cssClass + "\"" + (enabled ? "" : " disabled=\"disabled\"") + ">" + Encode(text) + "</button>";
		}

		/// <summary>The event button of a control: its id is the control's decorated id.</summary>
		public static string ControlButton(string id, string text, bool enabled, string cssClass)
		{
			return EventButton(id, text, enabled, cssClass).Replace("<button type=\"submit\"", "<button id=\"" + Attr(id) + "\" type=\"submit\"");
		}

		public static Page PageOf(Control control)
		{
			return control.Page as Page;
		}

		/// <summary>The validation message of a control, rendered after it.</summary>
		public static void Validation(HtmlTextWriter writer, Control control)
		{
			Page page = PageOf(control);
			string message = page != null ? page.ValidationFor(control) : null;
			if (message != null)
				writer.Write(" <span class=\"wx-validation\">" + Encode(message) + "</span>");
		}
	}

	/// <summary>A text box, optionally bound (Bind="Review.ReviewType.Code"), with a caption, a Required flag and a picker
	/// button (Popup="HandlerName": the handler runs with this box as the event source).</summary>
	[ParseChildren(true), PersistChildren(false)]
	public class EditBox : WebControl, IInputControl, IHasMethod, IKeepsState
	{
		public EditBox() : base(HtmlTextWriterTag.Span) { }

		public string Caption { get; set; }
		public string Bind { get; set; }
		public bool Required { get; set; }
		/// <summary>The handler of the picker button shown after the box (on a read-only box it opens a viewer, and stays usable).</summary>
		public string Popup { get; set; }
		/// <summary>More than one row gives a text area.</summary>
		public int Rows { get; set; }
		public bool ReadOnly { get; set; }

		object IInputControl.DefaultValue { get { return ""; } }
		object IInputControl.ToControlValue(string text) { return text; }
		string IHasMethod.MethodFor(string argument) { return Popup; }
		object IKeepsState.SaveControlState() { return Required; }
		void IKeepsState.LoadControlState(object state) { Required = (bool)state; }

		protected override void Render(HtmlTextWriter writer)
		{
			Page page = Html.PageOf(this);
			string id = ControlState.DecoratedId(this);
			string value = page != null ? page.DisplayValue(this) : "";
			bool disabled = !IsEnabled || ReadOnly || (!string.IsNullOrEmpty(Bind) && page != null && page.ReadOnlyView());
			writer.Write("<span class=\"wx-editbox\" id=\"" + Html.Attr(id) + "_Outer\">");
			if (!string.IsNullOrEmpty(Caption))
				writer.Write("<label for=\"" + Html.Attr(id) + "\">" + Html.Encode(Caption) + (Required ? " *" : "") + "</label> ");
			string off = disabled ? " disabled=\"disabled\"" : "";
			if (Rows > 1)
				writer.Write("<textarea name=\"" + Html.Attr(id) + "\" id=\"" + Html.Attr(id) + "\" rows=\"" + Rows + "\"" + off + ">" + Html.Encode(value) + "</textarea>");
			else
				writer.Write("<input type=\"text\" name=\"" + Html.Attr(id) + "\" id=\"" + Html.Attr(id) + "\" value=\"" + Html.Attr(value) + "\"" + off + " />");
			if (!string.IsNullOrEmpty(Popup))
				writer.Write(" " + Html.EventButton(id, "...", IsEnabled && (ReadOnly || !disabled), "wx-popup"));
			Html.Validation(writer, this);
			writer.Write("</span>");
		}
	}

	/// <summary>A check box (its control value is a bool), optionally bound. In a search form, a checked box bound to a
	/// common ID adds the criterion "common ID = Value".</summary>
	public class CheckBox : WebControl, IInputControl
	{
		public string Caption { get; set; }
		public string Bind { get; set; }
		public bool Checked { get; set; }
		public string Value { get; set; }

		object IInputControl.DefaultValue { get { return Checked; } }
		object IInputControl.ToControlValue(string text) { return text == "True" || text == "true" || text == "1"; }

		protected override void Render(HtmlTextWriter writer)
		{
			Page page = Html.PageOf(this);
			string id = ControlState.DecoratedId(this);
			bool on = Checked;
			if (page != null && page.Applet != null && page.Applet.ControlValues[id] is bool)
				on = (bool)page.Applet.ControlValues[id];
			writer.Write("<span class=\"wx-checkbox\" id=\"" + Html.Attr(id) + "_Outer\"><input type=\"hidden\" name=\"__wxCheck\" value=\"" + Html.Attr(id) + "\" />");
			writer.Write("<input type=\"checkbox\" name=\"" + Html.Attr(id) + "\" id=\"" + Html.Attr(id) + "\" value=\"on\"" + (on ? " checked=\"checked\"" : "") + (IsEnabled ? "" : " disabled=\"disabled\"") + " />");
			if (!string.IsNullOrEmpty(Caption))
				writer.Write(" <label for=\"" + Html.Attr(id) + "\">" + Html.Encode(Caption) + "</label>");
			Html.Validation(writer, this);
			writer.Write("</span>");
		}
	}

	/// <summary>A text, optionally bound to a CompList path.</summary>
	public class Label : WebControl
	{
		public string Text { get; set; }
		public string Bind { get; set; }

		protected override void Render(HtmlTextWriter writer)
		{
			Page page = Html.PageOf(this);
			string text = Text;
			if (!string.IsNullOrEmpty(Bind) && page != null && page.Applet != null)
				text = Binder.Format(Binder.GetValue(page.Applet, Bind));
			writer.Write("<span class=\"wx-label\" id=\"" + Html.Attr(ControlState.DecoratedId(this)) + "\">" + Html.Encode(text) + "</span>");
		}
	}

	/// <summary>Text that shows a bound value (or its own text); the comments of a record.</summary>
	public class TextTemplate : Label
	{
	}

	/// <summary>A comments box: a text area, optionally bound.</summary>
	public class HTMLComments : EditBox
	{
		public HTMLComments()
		{
			Rows = 5;
		}
	}

	/// <summary>A button that calls the applet handler named by Method. Menu commands inside it make it an action button.</summary>
	[ParseChildren(false), PersistChildren(true)]
	public class Button : WebControl, IHasMethod
	{
		public string Text { get; set; }
		public string Method { get; set; }

		string IHasMethod.MethodFor(string argument) { return Method; }

		protected override void Render(HtmlTextWriter writer)
		{
			string id = ControlState.DecoratedId(this);
			bool hasCommands = false;
			foreach (Control c in Controls)
				if (c is MenuCommand)
					hasCommands = true;
			if (!hasCommands)
			{
				writer.Write(Html.ControlButton(id, Text ?? ID, IsEnabled, "wx-button"));
				return;
			}
			writer.Write("<span class=\"wx-action\" id=\"" + Html.Attr(id) + "\">" + Html.Encode(Text) + ": ");
			foreach (Control c in Controls)
				if (c is MenuCommand && c.Visible)
					c.RenderControl(writer);
			writer.Write("</span>");
		}
	}

	/// <summary>A button shown as a link.</summary>
	public class TextButton : Button
	{
	}

	/// <summary>A command of an action button or a to-do list: a caption and the handler it calls.</summary>
	public class MenuCommand : WebControl, IHasMethod
	{
		public MenuCommand() { }

		public MenuCommand(string caption, string method)
		{
			Caption = caption;
			Method = method;
		}

		public string Caption { get; set; }
		public string Method { get; set; }

		string IHasMethod.MethodFor(string argument) { return Method; }

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write(Html.ControlButton(ControlState.DecoratedId(this), Caption ?? ID, IsEnabled, "wx-command"));
		}
	}

	/// <summary>The commands of a to-do list.</summary>
	public class MenuCommandCollection : CollectionBase
	{
		public int Add(MenuCommand command) { return List.Add(command); }
	}

	/// <summary>A bar of buttons (its internal buttons are the Buttons inside it) with an optional title.</summary>
	[ParseChildren(false), PersistChildren(true)]
	public class NavigationBar : WebControl
	{
		public string Title { get; set; }

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<div class=\"wx-navbar\" id=\"" + Html.Attr(ControlState.DecoratedId(this)) + "\">");
			if (!string.IsNullOrEmpty(Title))
				writer.Write("<span class=\"wx-navtitle\">" + Html.Encode(Title) + "</span> ");
			RenderChildren(writer);
			writer.Write("</div>");
		}
	}

	/// <summary>A titled group of controls.</summary>
	[ParseChildren(false), PersistChildren(true)]
	public class GroupBox : WebControl
	{
		public string Title { get; set; }

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<fieldset class=\"wx-group\" id=\"" + Html.Attr(ControlState.DecoratedId(this)) + "\">");
			if (!string.IsNullOrEmpty(Title))
				writer.Write("<legend>" + Html.Encode(Title) + "</legend>");
			RenderChildren(writer);
			writer.Write("</fieldset>");
		}
	}

	/// <summary>An untitled area of controls.</summary>
	[ParseChildren(false), PersistChildren(true)]
	public class GroupArea : WebControl
	{
		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<div class=\"wx-area\" id=\"" + Html.Attr(ControlState.DecoratedId(this)) + "\">");
			RenderChildren(writer);
			writer.Write("</div>");
		}
	}

	/// <summary>A choice of a drop-down edit box (a value and its text).</summary>
	public class DropDownItem : WebControl
	{
		public string Value { get; set; }
		public string Text { get; set; }

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<span class=\"wx-choice\" id=\"" + Html.Attr(ControlState.DecoratedId(this)) + "\" data-value=\"" + Html.Attr(Value) + "\">" + Html.Encode(Text ?? Value) + "</span> ");
		}
	}

	/// <summary>A from/to pair of search criteria on one common ID (Bind); posts "&lt;id&gt;_From" and "&lt;id&gt;_To".</summary>
	public class SearchRange : WebControl, INamingContainer
	{
		public string Caption { get; set; }
		public string Bind { get; set; }

		protected override void CreateChildControls()
		{
			Controls.Add(new EditBox { ID = "From", Caption = (Caption ?? "") + " from" });
			Controls.Add(new EditBox { ID = "To", Caption = "to" });
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			EnsureChildControls();
		}

		public override ControlCollection Controls { get { EnsureChildControls(); return base.Controls; } }

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<span class=\"wx-range\" id=\"" + Html.Attr(ControlState.DecoratedId(this)) + "\">");
			RenderChildren(writer);
			writer.Write("</span>");
		}
	}

	/// <summary>A map of the records on the page. The stand-in has no map host: it shows a plain box saying so.</summary>
	public class MapDrawer : WebControl
	{
		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<div class=\"wx-map\" id=\"" + Html.Attr(ControlState.DecoratedId(this)) + "\">(map not available)</div>");
		}
	}

	/// <summary>A container whose content is a user control loaded by the applet (SwapView, page extensions).</summary>
	[ParseChildren(false), PersistChildren(true)]
	public class UserControlContainer : WebControl
	{
		public string AppletId { get; set; }
		public string AppletMoniker { get; set; }

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<div class=\"wx-container\" id=\"" + Html.Attr(ControlState.DecoratedId(this)) + "\">");
			RenderChildren(writer);
			writer.Write("</div>");
		}
	}

	/// <summary>The attachments of a record (Bind = a collection path): a list of each attachment's FileName and Description.</summary>
	public class AttachmentsCtl : WebControl, IKeepsState
	{
		public string Bind { get; set; }
		public int ViewAccessId { get; set; }
		public int DeleteAccessId { get; set; }
		public int AddAccessId { get; set; }

		/// <summary>Sets the view, add or delete right ("view", "add", "delete").</summary>
		internal void SetCan(string what, bool value)
		{
			int id = value ? 0 : -1;
			if (what == "view") ViewAccessId = id;
			else if (what == "delete") DeleteAccessId = id;
			else if (what == "add") AddAccessId = id;
		}

		object IKeepsState.SaveControlState() { return new int[] { ViewAccessId, DeleteAccessId, AddAccessId }; }
		void IKeepsState.LoadControlState(object state)
		{
			int[] ids = (int[])state;
			ViewAccessId = ids[0];
			DeleteAccessId = ids[1];
			AddAccessId = ids[2];
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (ViewAccessId == -1)
				return;
			Page page = Html.PageOf(this);
			writer.Write("<div class=\"wx-attachments\" id=\"" + Html.Attr(ControlState.DecoratedId(this)) + "\">Attachments:");
			IEnumerable items = page != null && !string.IsNullOrEmpty(Bind) ? Binder.GetValue(page.Applet, Bind) as IEnumerable : null;
			int count = 0;
			if (items != null)
			{
				writer.Write("<ul>");
				foreach (object item in items)
				{
					writer.Write("<li>" + Html.Encode(Binder.Format(Binder.GetPath(item, "FileName"))) + " - " + Html.Encode(Binder.Format(Binder.GetPath(item, "Description"))) + "</li>");
					count++;
				}
				writer.Write("</ul>");
			}
			if (count == 0)
				writer.Write(" none");
			writer.Write("</div>");
		}
	}

	/// <summary>Tabs: the TabPages inside it. A tab is chosen by posting "__wxEvent" = "&lt;pane id&gt;|&lt;tab id&gt;";
	/// a tab whose content is not loaded calls its Method on the applet with the tab id.</summary>
	[ParseChildren(false), PersistChildren(true)]
	public class TabPane : WebControl, IKeepsState
	{
		/// <summary>The id of the tab shown (the first visible one when not set).</summary>
		public string CurrentTab { get; set; }

		object IKeepsState.SaveControlState() { return CurrentTab ?? ""; }
		void IKeepsState.LoadControlState(object state) { CurrentTab = (string)state == "" ? null : (string)state; }

		/// <summary>The tab page with the id (a direct child).</summary>
		public TabPage FindTab(string tabId)
		{
			foreach (Control c in Controls)
				if (c is TabPage && c.ID == tabId)
					return (TabPage)c;
			return null;
		}

		/// <summary>The tab shown: the current one when visible, else the first visible one.</summary>
		internal TabPage Current()
		{
			TabPage current = CurrentTab != null ? FindTab(CurrentTab) : null;
			if (current != null && current.Visible)
				return current;
			foreach (Control c in Controls)
				if (c is TabPage && c.Visible)
					return (TabPage)c;
			return null;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			string id = ControlState.DecoratedId(this);
			TabPage current = Current();
			writer.Write("<div class=\"wx-tabs\" id=\"" + Html.Attr(id) + "\"><div class=\"wx-tabbar\">");
			foreach (Control c in Controls)
			{
				TabPage tab = c as TabPage;
				if (tab == null || !tab.Visible)
					continue;
				writer.Write(Html.EventButton(id + "|" + tab.ID, tab.Caption ?? tab.ID, tab != current, tab == current ? "wx-tab wx-current" : "wx-tab"));
			}
			writer.Write("</div>");
			if (current != null)
				current.RenderControl(writer);
			writer.Write("</div>");
		}
	}

	/// <summary>A tab of a TabPane. Moniker and Method name the applet and handler that fill it; its content is its own
	/// markup or a user control loaded by LoadContent / FillTab (kept across post backs).</summary>
	[ParseChildren(false), PersistChildren(true)]
	public class TabPage : WebControl
	{
		public string Caption { get; set; }
		public string Moniker { get; set; }
		public string Method { get; set; }
		public string AppletId { get; set; }

		/// <summary>Loads the user control into this tab (replacing what was loaded before) and keeps it there.</summary>
		public Result LoadContent(string ascxPath)
		{
			Result result = Result.Success;
			Page page = Html.PageOf(this);
			TabPane pane = Parent as TabPane;
			if (page == null || page.Applet == null || pane == null)
				return new Result(-1, ResultSeverity.Error, "The tab page " + ID + " is not on an applet's page.");
			result = page.Applet.FillTab(ControlState.DecoratedId(pane), ID, ascxPath, false);
			return result;
		}

		/// <summary>True when a user control was loaded into the tab.</summary>
		internal bool HasContent()
		{
			return FindControl(ID + "_c") != null;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<div class=\"wx-tabpage\" id=\"" + Html.Attr(ControlState.DecoratedId(this)) + "\">");
			RenderChildren(writer);
			writer.Write("</div>");
		}
	}
}
