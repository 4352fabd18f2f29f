/*
 * Picks a run mode from the first argument. "-config" applies schema.sql and opens the settings
 * window without creating a server. "-console" runs the server until Enter or Ctrl+C. Anything
 * else, including no argument, hands the server to the Windows service host. The connection string
 * and the server are kept in static fields for other code to reach.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("Service.Tests")]

namespace Radius.Service
{
	/// <summary>
	/// Точка входа: "-console" - работа в консоли, "-config" - окно настроек, без аргументов - служба Windows.
	/// </summary>
	static class Program
	{
		internal static Server server;
		internal static string dbConnectionString;

		[STAThread]
		static void Main(string[] args)
		{
			dbConnectionString = Properties.Settings.Default.radiusConnectionString;
			string mode = args.Length > 0 ? args[0] : "";

			if (mode == "-config")
			{
				using (SQLiteConnection connection = new SQLiteConnection(dbConnectionString))
				{
					connection.Open();
					ApplySchema(connection);
				}
				Application.EnableVisualStyles();
				Application.Run(new UI.SettingsForm());
				return;
			}

			server = new Server(new ServiceSettings());
			if (mode == "-console")
			{
				// остановка по Enter или Ctrl+C
				ManualResetEvent stop = new ManualResetEvent(false);
				// Cancelling the event keeps Ctrl+C from killing the process, so TestStop still
				// runs after WaitOne returns.
				Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
				// A background thread, so a ReadLine still waiting after Ctrl+C does not keep the
				// process alive.
				new Thread(() => { Console.ReadLine(); stop.Set(); }) { IsBackground = true }.Start();
				server.TestStart();
				Console.WriteLine("для остановки нажмите Enter или Ctrl+C");
				stop.WaitOne();
				server.TestStop();
			}
			else
			{
				ServiceBase.Run(server);
			}
		}

		/// <summary>
		/// Создаёт недостающие таблицы по schema.sql, который лежит рядом с программой.
		/// </summary>
		internal static void ApplySchema(SQLiteConnection connection)
		{
			// The path is built from the assembly's location, not the current directory, which for
			// a Windows service is not the program's folder.
			string schemaFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "schema.sql");
			new SQLiteCommand(File.ReadAllText(schemaFile), connection).ExecuteNonQuery();
		}
	}
}
