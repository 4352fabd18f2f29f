// Stands in for the operator's control client: one IRadiusControl call per run on the service's
// control endpoint (Helper.controlBinding at Helper.controlUri), printing what comes back.
using System;
using System.IO;
using System.ServiceModel;
using Radius.Service;

namespace Radius.Stubs
{
	/// <summary>
	/// The control client stand-in.
	/// </summary>
	public static class ControlClient
	{
		/// <summary>
		/// A channel to the control service, made the way the operator's client makes it.
		/// </summary>
		public static IRadiusControl Open()
		{
			return new ChannelFactory<IRadiusControl>(Helper.controlBinding, new EndpointAddress(Helper.controlUri)).CreateChannel();
		}

		public static int Run(string[] args)
		{
			string command = args.Length > 0 ? args[0] : "";
			IRadiusControl control = Open();
			switch (command)
			{
				case "connect":
					control.Connect();
					break;
				case "keepalive":
					control.Keepalive();
					break;
				case "fetch":
					Print(control.FetchEvents(), "events");
					break;
				case "sessions":
					Print(control.SubscribeSessions(), "sessions");
					break;
				case "kickbus":
					control.KickBus(args[1], int.Parse(args[2]));
					break;
				case "kickuser":
					control.KickUser(int.Parse(args[1]));
					break;
				case "upgrade":
					// The service opens the file itself, so it gets a full path.
					control.AdapterUpgradeFirmware(args[1], Path.GetFullPath(args[2]));
					break;
				case "reset":
					control.AdapterReset(args[1]);
					break;
				default:
					Console.WriteLine("unknown command '{0}'", command);
					return 2;
			}
			((IClientChannel)control).Close();
			Console.WriteLine("{0}: done", string.Join(" ", args));
			return 0;
		}

		static void Print(ServerEvent[] events, string what)
		{
			foreach (ServerEvent e in events)
			{
				Console.WriteLine(Describe(e));
			}
			Console.WriteLine("{0} {1}", events.Length, what);
		}

		/// <summary>
		/// One line per event.
		/// </summary>
		public static string Describe(ServerEvent e)
		{
			evtBusSessionReady busReady = e as evtBusSessionReady;
			if (busReady != null)
			{
				return string.Format("evtBusSessionReady id={0} bus={1} type={2} serial={3} prot={4} boot={5} peer={6} since={7:HH:mm:ss}",
					busReady.id, busReady.busId, busReady.typeDescription, busReady.serialNo, busReady.protSwState, busReady.bootSwState, busReady.peer, busReady.connectedSince);
			}
			evtAdsSessionEnded busEnded = e as evtAdsSessionEnded;
			if (busEnded != null)
			{
				return string.Format("evtAdsSessionEnded adapterId={0} bus={1}", busEnded.adapterId, busEnded.busId);
			}
			evtUserSessionReady userReady = e as evtUserSessionReady;
			if (userReady != null)
			{
				return string.Format("evtUserSessionReady session={0} user={1} since={2:HH:mm:ss}", userReady.sessionId, userReady.userId, userReady.connectedSince);
			}
			evtUserSessionEnded userEnded = e as evtUserSessionEnded;
			if (userEnded != null)
			{
				return string.Format("evtUserSessionEnded session={0}", userEnded.sessionId);
			}
			evtLogEntry log = e as evtLogEntry;
			if (log != null)
			{
				return string.Format("evtLogEntry {0} {1} {2}: {3}", log.timestamp, log.level, log.entity, log.message);
			}
			return e.GetType().Name;
		}
	}
}
