// Stand-in of the suite's portal (Welririx.UI.Web.Controls): decorated ids, control attributes kept across post backs,
// and binding of controls to the applet's components ("Review.ReviewType.Code": component "Review", then properties).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core.Business;

namespace Welririx.UI.Web.Controls
{
	/// <summary>A control that posts a value under its decorated id.</summary>
	internal interface IInputControl
	{
		/// <summary>The CompList path the control shows and saves (null or "" when unbound).</summary>
		string Bind { get; }
		/// <summary>The value of an unbound control before anything was posted.</summary>
		object DefaultValue { get; }
		/// <summary>The control value for a shown text (a check box keeps a bool).</summary>
		object ToControlValue(string text);
	}

	/// <summary>A control that names an applet handler.</summary>
	internal interface IHasMethod
	{
		/// <summary>The handler for the event argument (null when there is none).</summary>
		string MethodFor(string argument);
	}

	/// <summary>A control with state of its own that is kept across post backs.</summary>
	internal interface IKeepsState
	{
		object SaveControlState();
		void LoadControlState(object state);
	}

	/// <summary>What the page keeps of one control between showings.</summary>
	internal class ControlSnapshot
	{
		public bool Visible;
		public bool? Enabled;
		public object Own;
	}

	/// <summary>Decorated ids, attribute changes and the snapshot of control state kept across post backs.</summary>
	internal static class ControlState
	{
		/// <summary>The decorated id: the ids of the naming containers below the page and the control's id, joined by "_".
		/// A control directly on the page keeps its plain id.</summary>
		public static string DecoratedId(Control control)
		{
			string id = control.ID ?? "";
			Control container = control.NamingContainer;
			while (container != null && !(container is System.Web.UI.Page))
			{
				id = (container.ID ?? "") + "_" + id;
				container = container.NamingContainer;
			}
			return id;
		}

		/// <summary>Every control below root (depth first).</summary>
		public static IEnumerable<Control> All(Control root)
		{
			foreach (Control c in root.Controls)
			{
				yield return c;
				foreach (Control d in All(c))
					yield return d;
			}
		}

		/// <summary>The first control below root with the plain id.</summary>
		public static Control FindById(Control root, string id)
		{
			foreach (Control c in All(root))
				if (c.ID == id)
					return c;
			return null;
		}

		/// <summary>True when the control and all its parents are visible.</summary>
		public static bool IsShown(Control control)
		{
			return control.Visible;
		}

		public static string BindOf(Control control)
		{
			IInputControl input = control as IInputControl;
			if (input != null)
				return input.Bind;
			Grid grid = control as Grid;
			return grid != null ? grid.Bind : null;
		}

		/// <summary>Sets a named attribute of a control (case does not matter).</summary>
		public static void SetAttribute(Control control, string attribute, bool value)
		{
			if (control == null || attribute == null)
				return;
			switch (attribute.ToLowerInvariant())
			{
				case "visible":
					control.Visible = value;
					break;
				case "required":
					if (control is EditBox)
						((EditBox)control).Required = value;
					break;
				case "canview":
				case "candelete":
				case "canadd":
					AttachmentsCtl target = control as AttachmentsCtl;
					if (target != null)
						target.SetCan(attribute.Substring(3).ToLowerInvariant(), value);
					break;
			}
		}

		/// <summary>The visibility, enabling and own state of every control with an id (not below hidden controls).</summary>
		public static Dictionary<string, ControlSnapshot> Snapshot(Control root)
		{
			Dictionary<string, ControlSnapshot> snapshot = new Dictionary<string, ControlSnapshot>();
			Snap(root, snapshot);
			return snapshot;
		}

		static void Snap(Control parent, Dictionary<string, ControlSnapshot> snapshot)
		{
			foreach (Control c in parent.Controls)
			{
				if (!string.IsNullOrEmpty(c.ID))
				{
					ControlSnapshot s = new ControlSnapshot { Visible = c.Visible };
					if (c is WebControl)
						s.Enabled = ((WebControl)c).Enabled;
					if (c is IKeepsState)
						s.Own = ((IKeepsState)c).SaveControlState();
					snapshot[DecoratedId(c)] = s;
				}
				if (c.Visible)
					Snap(c, snapshot);
			}
		}

		/// <summary>Puts back what Snapshot kept.</summary>
		public static void Restore(Control root, Dictionary<string, ControlSnapshot> snapshot, Dictionary<string, Control> index)
		{
			if (snapshot == null)
				return;
			foreach (KeyValuePair<string, ControlSnapshot> entry in snapshot)
			{
				Control c;
				if (!index.TryGetValue(entry.Key, out c))
					continue;
				c.Visible = entry.Value.Visible;
				if (entry.Value.Enabled.HasValue && c is WebControl)
					((WebControl)c).Enabled = entry.Value.Enabled.Value;
				if (entry.Value.Own != null && c is IKeepsState)
					((IKeepsState)c).LoadControlState(entry.Value.Own);
			}
		}
	}

	/// <summary>Reads and writes CompList paths and turns values into the text a page shows.</summary>
	internal static class Binder
	{
		/// <summary>The value at the path: the first name is the component id in the applet's CompList, then properties.</summary>
		public static object GetValue(VisualApplet applet, string path)
		{
			if (applet == null || string.IsNullOrEmpty(path))
				return null;
			string[] names = path.Split('.');
			object current = applet.CompList.GetById<object>(names[0]);
			for (int i = 1; i < names.Length && current != null; i++)
				current = GetProperty(current, names[i]);
			return current;
		}

		/// <summary>The value of a property path from an object (used for grid rows).</summary>
		public static object GetPath(object item, string path)
		{
			object current = item;
			if (string.IsNullOrEmpty(path))
				return null;
			foreach (string name in path.Split('.'))
			{
				if (current == null)
					return null;
				current = GetProperty(current, name);
			}
			return current;
		}

		/// <summary>Sets the value at the path, converting text to the property's type. False (with an error text) when it does not convert.</summary>
		public static bool SetValue(VisualApplet applet, string path, object value, out string error)
		{
			error = null;
			string[] names = path.Split('.');
			object current = applet.CompList.GetById<object>(names[0]);
			for (int i = 1; i < names.Length - 1 && current != null; i++)
				current = GetProperty(current, names[i]);
			if (current == null || names.Length < 2)
				return true;
			PropertyInfo property = FindProperty(current.GetType(), names[names.Length - 1]);
			if (property == null || !property.CanWrite)
				return true;
			object converted;
			if (!TryConvert(value, property.PropertyType, out converted))
			{
				error = "\"" + Format(value) + "\" is not a valid value.";
				return false;
			}
			property.SetValue(current, converted, null);
			return true;
		}

		public static object GetProperty(object target, string name)
		{
			PropertyInfo property = FindProperty(target.GetType(), name);
			return property != null && property.CanRead ? property.GetValue(target, null) : null;
		}

		/// <summary>A public property by name, or an explicit interface property whose name ends with ".name".</summary>
		public static PropertyInfo FindProperty(Type type, string name)
		{
			PropertyInfo found = null;
			foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
				if (p.Name == name && p.GetIndexParameters().Length == 0 && (found == null || p.DeclaringType.IsSubclassOf(found.DeclaringType)))
					found = p;
			if (found != null)
				return found;
			foreach (PropertyInfo p in type.GetProperties(BindingFlags.NonPublic | BindingFlags.Instance))
				if (p.Name.EndsWith("." + name) && p.GetIndexParameters().Length == 0)
					return p;
			return null;
		}

		/// <summary>Converts posted text (or a bool) to a property type; blank is "" for text, 0 for numbers, null or the blank date for dates.</summary>
		public static bool TryConvert(object value, Type type, out object converted)
		{
			converted = null;
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			bool nullable = target != type || !type.IsValueType;
			if (value is bool && target == typeof(bool))
			{
				converted = value;
				return true;
			}
			string text = value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
			if (target == typeof(string))
			{
				converted = text;
				return true;
			}
			if (text.Trim().Length == 0)
			{
				if (nullable)
					converted = null;
				else
					converted = Activator.CreateInstance(target);
				return true;
			}
			text = text.Trim();
			try
			{
				if (target == typeof(bool))
					converted = text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase) || text.Equals("on", StringComparison.OrdinalIgnoreCase);
				else if (target == typeof(DateTime))
					converted = DateTime.Parse(text, CultureInfo.InvariantCulture);
				else if (target.IsEnum)
					converted = Enum.Parse(target, text, true);
				else if (typeof(IConvertible).IsAssignableFrom(target))
					converted = Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
				else
					return false;
				return true;
			}
			catch (FormatException)
			{
				return false;
			}
			catch (OverflowException)
			{
				return false;
			}
			catch (ArgumentException)
			{
				return false;
			}
		}

		/// <summary>The text a page shows for a value: dates as yyyy-MM-dd (with the time when there is one), the blank date as "".</summary>
		public static string Format(object value)
		{
			if (value == null || value == DBNull.Value)
				return "";
			if (value is DateTime)
			{
				DateTime d = (DateTime)value;
				if (d == DateTime.MinValue)
					return "";
				return d.TimeOfDay == TimeSpan.Zero ? d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : d.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
			}
			if (value is IComponent)
				return Format(((IComponent)value).PrimaryKey);
			if (value is IFormattable)
				return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
			return value.ToString();
		}
	}
}
