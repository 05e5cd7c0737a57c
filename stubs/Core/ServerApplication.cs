// Stand-in of the suite's portal (Welririx.Core): the server application (component factory, dates, strings, schema loader).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Core
{
	/// <summary>The server application: makes components by moniker or interface, gives the date and the local strings.</summary>
	public static partial class ServerApplication
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		/// <summary>The local strings of the application (src/App_Data/Strings.txt).</summary>
		public static LocalStrings Strings { get; } = new LocalStrings();

		/// <summary>Makes the class whose full name is the moniker; the user is kept on the component.</summary>
		public static object NewComponent(string moniker, IComponent parent, object user)
		{
			Type type = FindType(moniker);
			if (type == null)
				return null;
			object component = Activator.CreateInstance(type);
			SetUser(component, user);
			return component;
		}

		/// <summary>Makes the (only) class that implements T.</summary>
		public static T NewComponent<T>(object user) where T : class
		{
			Type type = ComponentMap.ImplementationOf(typeof(T));
			if (type == null)
				return null;
			T component = (T)Activator.CreateInstance(type);
			SetUser(component, user);
			return component;
		}

		/// <summary>Today at midnight.</summary>
		public static DateTime GetDateToday() { return DateTime.Today; }

		/// <summary>Now.</summary>
		public static DateTime GetDateNow() { return DateTime.Now; }

		/// <summary>The schema loader that turns common IDs into joins.</summary>
		public static SchemaLoader GetSchemaLoader(object provider) { return new SchemaLoader(); }

		/// <summary>The type whose full name is given, searched in the loaded assemblies.</summary>
		public static Type FindType(string fullName)
		{
			lock (types)
			{
				Type found;
				if (types.TryGetValue(fullName, out found))
					return found;
				foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					found = assembly.GetType(fullName, false);
					if (found != null)
						break;
				}
				if (found != null)
					types[fullName] = found;
				return found;
			}
		}

		static void SetUser(object component, object user)
		{
			if (component is IUserOwned)
				((IUserOwned)component).User = user;
		}
	}

	/// <summary>The local strings: one "Key=Text" per line in App_Data/Strings.txt, {0} placeholders.</summary>
	public class LocalStrings
	{
		Dictionary<string, string> texts;
		string loadedFrom;

		/// <summary>Puts the text of the key into text (formatted with args). An unknown key leaves the key as text and says no data found.</summary>
		public Result LoadLocalString(ref string text, object owner, string key, params object[] args)
		{
			Result result = Result.Success;
			string found;
			if (key != null && Texts().TryGetValue(key, out found))
			{
				text = (args != null && args.Length > 0) ? string.Format(CultureInfo.CurrentCulture, found, args) : found;
			}
			else
			{
				text = key ?? "";
				result = Result.NoDataFound;
			}
			return result;
		}

		Dictionary<string, string> Texts()
		{
			string path = Path.Combine(Database.AppRoot, "App_Data", "Strings.txt");
			lock (this)
			{
				if (texts == null || loadedFrom != path)
				{
					Dictionary<string, string> read = new Dictionary<string, string>();
					if (File.Exists(path))
					{
						foreach (string line in File.ReadAllLines(path))
						{
							int equals = line.IndexOf('=');
							if (equals > 0 && !line.TrimStart().StartsWith("#"))
								read[line.Substring(0, equals).Trim()] = line.Substring(equals + 1);
						}
					}
					texts = read;
					loadedFrom = path;
				}
				return texts;
			}
		}
	}

	/// <summary>Conversions that never throw on blanks.</summary>
	public static class Converter
	{
		/// <summary>The text of a value; null is "".</summary>
		public static string CastToString(object value)
		{
			if (value == null || value == DBNull.Value)
				return "";
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>The integer of a value; blanks and non-numbers are 0.</summary>
		public static int CastToInt(object value)
		{
			if (value == null || value == DBNull.Value)
				return 0;
			if (value is string)
			{
				int parsed;
				return int.TryParse(((string)value).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed) ? parsed : 0;
			}
			try { return Convert.ToInt32(value, CultureInfo.InvariantCulture); }
			catch (Exception) { return 0; }
		}
	}

	/// <summary>The values that mean "not entered".</summary>
	public static class NullDefault
	{
		public static string StringDefault { get { return ""; } }
		public static DateTime DateTimeDefault { get { return DateTime.MinValue; } }
	}

	/// <summary>Something that is made for a signed-in user (collections and components).</summary>
	public interface IUserOwned
	{
		object User { get; set; }
	}
}
