// Stand-in of the suite's portal (Welririx.UI.Web.Events): the commands an applet sends to the page shown next,
// and the delegate a child applet answers its caller with.
using System.Web.UI;
using Page = Welririx.UI.Web.Controls.Page;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web.Events
{
	/// <summary>The callback a caller gives a child applet; the child's closing arguments are passed to it.</summary>
	public delegate Result EventDelegate(params object[] args);

	/// <summary>Sets an attribute ("Visible", "Required", "CanView", "CanAdd", "CanDelete") of a control.</summary>
	public class CmdSetControlAttribute : Command
	{
		public CmdSetControlAttribute(string controlId, string attribute, bool value)
		{
			ControlId = controlId;
			Attribute = attribute;
			Value = value;
		}

		public string ControlId { get; private set; }
		public string Attribute { get; private set; }
		public bool Value { get; private set; }

		internal override void Apply(Page page)
		{
			ControlState.SetAttribute(page.FindByDecoratedId(ControlId), Attribute, Value);
		}
	}

	/// <summary>Shows or hides a tab page of a tab pane.</summary>
	public class CmdShowTab : Command
	{
		public CmdShowTab(string tabPaneId, string tabPageId, bool visible)
		{
			TabPaneId = tabPaneId;
			TabPageId = tabPageId;
			Visible = visible;
		}

		public string TabPaneId { get; private set; }
		public string TabPageId { get; private set; }
		public bool Visible { get; private set; }

		internal override void Apply(Page page)
		{
			TabPane pane = page.FindByDecoratedId(TabPaneId) as TabPane;
			TabPage tab = pane != null ? pane.FindTab(TabPageId) : null;
			if (tab != null)
				tab.Visible = Visible;
		}
	}

	/// <summary>Shows a message next to a control (or at the top of the page when the control is not there).</summary>
	public class CmdSetValidationMsg : Command
	{
		public CmdSetValidationMsg(string controlId, string message)
		{
			ControlId = controlId;
			Message = message;
		}

		public string ControlId { get; private set; }
		public string Message { get; private set; }
	}

	/// <summary>Calls a client method of a control. The stand-in renders its controls from their state on every
	/// showing, so there is nothing left to refresh on the client: the command does nothing.</summary>
	public class CmdInvokeMethod : Command
	{
		public CmdInvokeMethod(string controlId, string clientMethod)
		{
		}
	}

	/// <summary>Shows or hides one menu command of an action button.</summary>
	public class CmdSetActionButtonCommandsVisibility : Command
	{
		public CmdSetActionButtonCommandsVisibility(string actionButtonId, bool buttonVisible, string menuCommandId, bool visible)
		{
			ActionButtonId = actionButtonId;
			ButtonVisible = buttonVisible;
			MenuCommandId = menuCommandId;
			Visible = visible;
		}

		public string ActionButtonId { get; private set; }
		public bool ButtonVisible { get; private set; }
		public string MenuCommandId { get; private set; }
		public bool Visible { get; private set; }

		internal override void Apply(Page page)
		{
			Control button = page.FindByDecoratedId(ActionButtonId);
			if (button == null)
				return;
			button.Visible = ButtonVisible;
			Control command = button.FindControl(MenuCommandId);
			if (command != null)
				command.Visible = Visible;
		}
	}

	/// <summary>Tells the page that its record was saved: it shows so and leaves edit mode (PageCommands.AddCommand does it).</summary>
	public class CmdUpdateRecordSuccess : Command
	{
	}

	/// <summary>A message box: the kinds OpenMessageBox shows at the top of the page shown next.</summary>
	public class CmdShowMessageBox
	{
		public enum MessageBoxType { Info, Error }
	}

	/// <summary>The swap of a user control container's content (SwapView gives it back; the swap is already done).</summary>
	public class CmdSwapView : Command
	{
		public CmdSwapView(string containerId, string ascxPath)
		{
		}
	}
}
