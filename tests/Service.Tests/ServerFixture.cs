using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using NLog;
using NLog.Config;
using Radius.Service;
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
	/// </summary>
	public class ServerFixture : IDisposable
	{
		public readonly string DbPath = Path.Combine(Path.GetTempPath(), "radius-test-" + Guid.NewGuid().ToString("N") + ".db");
		public readonly int AdsPort = FreePort();
		public readonly int ServicePort = FreePort();
		public readonly int ControlPort = FreePort();

		public ServerFixture()
		{
			// the xunit runner is the entry program here, so the service's NLog.config is loaded from beside the service
			LogManager.Configuration = new XmlLoggingConfiguration(Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "NLog.config"));
			Program.dbConnectionString = "Data Source=" + DbPath;
			Radius.Service.Properties.Settings.Default["radiusConnectionString"] = Program.dbConnectionString;
			Radius.Service.Properties.Settings.Default["ControlPort"] = ControlPort;
			Program.server = new Server(new ServiceSettings {
				ServiceInterface = ServiceSettings.AllInterfacesText, ServicePort = ServicePort,
				AdsInterface = ServiceSettings.AllInterfacesText, AdsPort = AdsPort });
			Program.server.TestStart();
		}

		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public void Dispose()
		{
			Program.server.TestStop();
			try { File.Delete(DbPath); } catch (Exception) { }
		}
	}
}
