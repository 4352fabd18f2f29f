using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Transactions;
using NLog;
using NLog.Config;
using Radius.Service;
using Radius.Stubs;
using Xunit;

namespace Radius.Service.Tests
{
	/// <summary>
	/// Tests that need the running server join this collection.
	/// </summary>
	[CollectionDefinition("server")]
	public class ServerCollection : ICollectionFixture<ServerFixture>
	{
	}

	/// <summary>
	/// The real Server started as in console mode (TestStart) on free ports with a temporary database; Program.server is set.
	/// For the whole run it also hosts the real UserSession on a net.tcp binding without security (Mono's WCF has no message
	/// security, so no client can open the program's secure binding) and keeps one control channel.
	/// </summary>
	public class ServerFixture : IDisposable
	{
		public static readonly TimeSpan WAIT = TimeSpan.FromSeconds(10);

		public readonly string DbPath = Path.Combine(Path.GetTempPath(), "radius-test-" + Guid.NewGuid().ToString("N") + ".db");
		public readonly int AdsPort = FreePort();
		public readonly int ServicePort = FreePort();
		public readonly int ControlPort = FreePort();
		public readonly NetTcpBinding UserBinding = new NetTcpBinding(SecurityMode.None) { OpenTimeout = WAIT, SendTimeout = WAIT, CloseTimeout = WAIT };
		public readonly Uri UserUri = new Uri(string.Format("net.tcp://localhost:{0}/RadiusUser", FreePort()));
		// one host for the run: closing or aborting a host lets Mono's listener threads throw on the pool and end the process
		readonly ServiceHost userHost = new ServiceHost(typeof(UserSession));
		/// <summary>
		/// One control channel for the run, as the operator's client keeps one: Mono's net.tcp listener drops a new
		/// connection whose client end point equals that of a channel it still holds.
		/// </summary>
		public readonly IRadiusControl Control;
		/// <summary>
		/// The events Event has fetched; a test class clears it for each test.
		/// </summary>
		public readonly List<ServerEvent> Events = new List<ServerEvent>();

		public ServerFixture()
		{
			// Mono's WCF holds a pool thread in every open channel and listener, and Mono's pool then grows by about a thread
			// a second, at times not at all, which stalls BusSession's socket completions. A higher minimum takes effect once
			// the pool has run some work.
			ThreadPool.SetMinThreads(32, 32);
			DateTime until = DateTime.Now.AddMilliseconds(500);
			while (DateTime.Now < until)
			{
				Parallel.For(0, 64, i => Thread.Sleep(1));
			}
			// the xunit runner is the entry program here, so the service's NLog.config is loaded from beside the service
			LogManager.Configuration = new XmlLoggingConfiguration(Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "NLog.config"));
			Program.dbConnectionString = "Data Source=" + DbPath;
			Radius.Service.Properties.Settings.Default["radiusConnectionString"] = Program.dbConnectionString;
			Radius.Service.Properties.Settings.Default["ControlPort"] = ControlPort;
			Program.server = new Server(new ServiceSettings {
				ServiceInterface = ServiceSettings.AllInterfacesText, ServicePort = ServicePort,
				AdsInterface = ServiceSettings.AllInterfacesText, AdsPort = AdsPort });
			Program.server.TestStart();
			userHost.AddServiceEndpoint(typeof(IUserSession), UserBinding, UserUri);
			userHost.Open();
			Control = ControlClient.Open();
			((IClientChannel)Control).Open();
			// Mono's WCF leaves an ambient transaction on the thread that opens a host or channel factory; SQLite connections
			// opened later on that thread would enlist in it and lock the database
			Transaction.Current = null;
		}

		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// An open connection to the server's database.
		/// </summary>
		public SQLiteConnection Db()
		{
			SQLiteConnection db = new SQLiteConnection(Program.dbConnectionString);
			db.Open();
			return db;
		}

		/// <summary>
		/// Puts an account (id and password) into table ads or user.
		/// </summary>
		public void Account(string table, string id, string password)
		{
			using (SQLiteConnection db = Db())
			{
				SQLiteCommand cmd = new SQLiteCommand("INSERT OR REPLACE INTO " + table + "(id, password) VALUES (@id, @password)", db);
				cmd.Parameters.AddWithValue("@id", id);
				cmd.Parameters.AddWithValue("@password", password);
				cmd.ExecuteNonQuery();
			}
		}

		public void WaitUntil(Func<bool> condition, string what)
		{
			DateTime end = DateTime.Now + WAIT;
			while (!condition())
			{
				Assert.True(DateTime.Now < end, "timed out waiting for " + what);
				Thread.Sleep(20);
			}
		}

		/// <summary>
		/// Fetches events on the control channel into Events until one matches.
		/// </summary>
		public T Event<T>(Func<T, bool> match) where T : ServerEvent
		{
			T found = null;
			WaitUntil(() => { Events.AddRange(Control.FetchEvents()); return (found = Events.OfType<T>().FirstOrDefault(match)) != null; }, typeof(T).Name);
			return found;
		}

		public void Dispose()
		{
			((IClientChannel)Control).Abort();
			Program.server.TestStop();
			try { File.Delete(DbPath); } catch (Exception) { }
		}
	}
}
