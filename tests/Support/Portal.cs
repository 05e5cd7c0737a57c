/*
 * Drives the web program over HTTP the way a single browser would, for the tests. The constructor
 * runs start.sh on free ports against a new temporary database file, then polls until /Portal.axd
 * answers. Get, Launch and Post then fetch or submit pages through one client that keeps cookies.
 * Each response's HTML goes into Page and its final path into LastUrl, which Post and Send read,
 * so a Get or Launch must come first. Scalar reads the same database file directly, and Dispose
 * stops the server and deletes the file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Planning.Tests
{
	/// <summary>The program as a browser sees it: start.sh on a free port with a fresh database, one cookie session.</summary>
	public sealed class Portal : IDisposable
	{
		/// <summary>
		/// The path four directory levels above the test binaries' folder, where start.sh and src
		/// are looked up.
		/// </summary>
		public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
		readonly Process server;
		readonly string url;
		/// <summary>
		/// A GUID in the name gives every Portal instance its own database file in the temp folder.
		/// </summary>
		public readonly string DatabaseFile = Path.Combine(Path.GetTempPath(), "planning-test-" + Guid.NewGuid().ToString("N") + ".db");
		public HttpClient Http { get; private set; }
		public string Page { get; private set; }

		public Portal()
		{
			// FreePort lets the OS pick an unused loopback port by binding port 0, then releases
			// it so start.sh can bind it.
			int port = FreePort();
			url = "http://127.0.0.1:" + port;
			ProcessStartInfo psi = new ProcessStartInfo("sh", Path.Combine(Root, "start.sh")) { UseShellExecute = false, WorkingDirectory = Root };
			psi.EnvironmentVariables["PORT"] = port.ToString();
			psi.EnvironmentVariables["FCGI_PORT"] = FreePort().ToString();
			psi.EnvironmentVariables["PLANNING_DB"] = DatabaseFile;
			psi.EnvironmentVariables["SKIP_BUILD"] = "1";
			server = Process.Start(psi);
			// Redirects are followed, so Page and LastUrl describe the page the request finally
			// lands on.
			Http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = true }) { Timeout = TimeSpan.FromMinutes(3) };
			// Tries up to 600 times, one second apart. Connection errors are ignored while the
			// server starts, and the constructor returns on the first success status.
			for (int i = 0; i < 600; i++)
			{
				try { if (Http.GetAsync(url + "/Portal.axd").Result.IsSuccessStatusCode) return; }
				catch (Exception) { }
				Thread.Sleep(1000);
			}
			throw new Exception("the portal did not start");
		}

		static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		/// <summary>GETs a path and keeps the page it ends on.</summary>
		public string Get(string path)
		{
			HttpResponseMessage r = Http.GetAsync(url + path).Result;
			Page = r.Content.ReadAsStringAsync().Result;
			// RequestMessage.RequestUri is the URI after any redirects, and Send resolves the next
			// form action against it.
			LastUrl = r.RequestMessage.RequestUri.PathAndQuery;
			// Page and LastUrl are set before the assertion, so a failure message carries the
			// error page's body.
			Assert.True(r.IsSuccessStatusCode, path + ": " + (int)r.StatusCode + " " + Page);
			return Page;
		}

		public string LastUrl { get; private set; }

		/// <summary>Starts menu entry n of the home page with the values a user types in.</summary>
		public string Launch(int n, params string[] typed)
		{
			Get("/Portal.axd");
			// For example, Launch(3, "x", "y") posts menu=3, a1=x, a2=y.
			List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>> { Field("menu", n.ToString()) };
			for (int i = 0; i < typed.Length; i++)
				fields.Add(Field("a" + (i + 1), typed[i]));
			return Send("/Portal.axd", fields);
		}

		/// <summary>
		/// Submits the form of the page shown that holds the button posting eventValue, as a browser does: every
		/// input with its shown value, the changes given ("name=value"; a grid's "id$sel=2" selects row 2), and the button.
		/// </summary>
		public string Post(string eventValue, params string[] changes)
		{
			string form = null, action = null;
			// Takes the first form whose body contains value="eventValue", with the value either
			// HTML-encoded or raw.
			foreach (Match m in Regex.Matches(Page, "<form[^>]*action=\"([^\"]*)\"[^>]*>(.*?)</form>", RegexOptions.Singleline))
				if (m.Groups[2].Value.Contains("value=\"" + WebUtility.HtmlEncode(eventValue) + "\"") || m.Groups[2].Value.Contains("value=\"" + eventValue + "\""))
				{
					action = WebUtility.HtmlDecode(m.Groups[1].Value);
					form = m.Groups[2].Value;
					break;
				}
			Assert.True(form != null, "no button " + eventValue + " on " + LastUrl + ": " + Page);
			List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
			foreach (Match m in Regex.Matches(form, "<input([^>]*)>"))
			{
				string a = m.Groups[1].Value, name = Attr(a, "name"), type = Attr(a, "type") ?? "text";
				// Inputs without a name are skipped, a missing type counts as text, and checkboxes
				// or radios count only when their attribute text contains "checked".
				if (name == null || ((type == "checkbox" || type == "radio") && !a.Contains("checked")))
					continue;
				fields.Add(Field(name, Attr(a, "value") ?? ""));
			}
			foreach (Match m in Regex.Matches(form, "<textarea([^>]*)>(.*?)</textarea>", RegexOptions.Singleline))
				fields.Add(Field(Attr(m.Groups[1].Value, "name"), WebUtility.HtmlDecode(m.Groups[2].Value)));
			foreach (string change in changes)
			{
				// The name ends at the first '=' and everything after it is the value, so a value
				// may itself contain '='.
				string name = change.Substring(0, change.IndexOf('=')), value = change.Substring(change.IndexOf('=') + 1);
				// An ordinary name replaces every field of that name. A "$sel" name is added next
				// to any existing ones, and an empty "$sel" value adds nothing.
				if (!name.EndsWith("$sel"))
					fields.RemoveAll(f => f.Key == name);
				if (value.Length > 0 || !name.EndsWith("$sel"))
					fields.Add(Field(name, value));
			}
			// The button goes last, as __wxEvent carrying the event value.
			fields.Add(Field("__wxEvent", eventValue));
			return Send(action, fields);
		}

		string Send(string action, List<KeyValuePair<string, string>> fields)
		{
			// For example, action "Edit.axd?id=1" on LastUrl /app/Portal.axd resolves to
			// /app/Edit.axd?id=1.
			Uri target = new Uri(new Uri(url + LastUrl), action);
			HttpResponseMessage r = Http.PostAsync(target, new FormUrlEncodedContent(fields)).Result;
			Page = r.Content.ReadAsStringAsync().Result;
			LastUrl = r.RequestMessage.RequestUri.PathAndQuery;
			Assert.True(r.IsSuccessStatusCode, action + ": " + (int)r.StatusCode + " " + Page);
			return Page;
		}

		static KeyValuePair<string, string> Field(string name, string value) { return new KeyValuePair<string, string>(name, value); }

		static string Attr(string attributes, string name)
		{
			Match m = Regex.Match(attributes, "\\b" + name + "=\"([^\"]*)\"");
			return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
		}

		/// <summary>A value of the test's database.</summary>
		public object Scalar(string sql, params object[] values)
		{
			// Each call opens its own connection, and the values bind in order as @p0, @p1 and so
			// on.
			using (Mono.Data.Sqlite.SqliteConnection c = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + DatabaseFile))
			{
				c.Open();
				Mono.Data.Sqlite.SqliteCommand cmd = new Mono.Data.Sqlite.SqliteCommand(sql, c);
				for (int i = 0; i < values.Length; i++)
					cmd.Parameters.AddWithValue("@p" + i, values[i]);
				return cmd.ExecuteScalar();
			}
		}

		public void Dispose()
		{
			// Runs "start.sh stop" with the same PORT, kills the server process if it is still
			// running, and then deletes the database file.
			ProcessStartInfo stop = new ProcessStartInfo("sh", Path.Combine(Root, "start.sh") + " stop") { UseShellExecute = false, WorkingDirectory = Root };
			stop.EnvironmentVariables["PORT"] = server.StartInfo.EnvironmentVariables["PORT"];
			Process.Start(stop).WaitForExit();
			if (!server.HasExited) server.Kill();
			File.Delete(DatabaseFile);
		}
	}

	[CollectionDefinition("portal")]
	public class PortalCollection : ICollectionFixture<Portal> { }
}
