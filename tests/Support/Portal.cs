using System;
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
		public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
		readonly Process server;
		readonly string url;
		public readonly string DatabaseFile = Path.Combine(Path.GetTempPath(), "planning-test-" + Guid.NewGuid().ToString("N") + ".db");
		public HttpClient Http { get; private set; }
		public string Page { get; private set; }

		public Portal()
		{
			int port = FreePort();
			url = "http://127.0.0.1:" + port;
			ProcessStartInfo psi = new ProcessStartInfo("bash", Path.Combine(Root, "start.sh")) { UseShellExecute = false, WorkingDirectory = Root };
			psi.EnvironmentVariables["PORT"] = port.ToString();
			psi.EnvironmentVariables["FCGI_PORT"] = FreePort().ToString();
			psi.EnvironmentVariables["PLANNING_DB"] = DatabaseFile;
			psi.EnvironmentVariables["RUN_DIR"] = Path.Combine(Path.GetTempPath(), "planning-run-" + port);
			server = Process.Start(psi);
			Http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = true }) { Timeout = TimeSpan.FromMinutes(3) };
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
			LastUrl = r.RequestMessage.RequestUri.PathAndQuery;
			Assert.True(r.IsSuccessStatusCode, path + ": " + (int)r.StatusCode + " " + Page);
			return Page;
		}

		public string LastUrl { get; private set; }

		public void Dispose()
		{
			Process.Start(new ProcessStartInfo("bash", Path.Combine(Root, "start.sh") + " stop") { UseShellExecute = false, WorkingDirectory = Root, EnvironmentVariables = { { "RUN_DIR", server.StartInfo.EnvironmentVariables["RUN_DIR"] } } }).WaitForExit();
			if (!server.HasExited) server.Kill();
			File.Delete(DatabaseFile);
		}
	}

	[CollectionDefinition("portal")]
	public class PortalCollection : ICollectionFixture<Portal> { }
}
