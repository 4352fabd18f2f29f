// Stand-ins for what is outside the service: RadiusStubs.exe runs either as the TCP/IP-to-RS-485
// adapter device ("adapter", AdapterStub.cs) or as the operator's control client ("control",
// ControlClient.cs).
using System;
using System.Linq;

namespace Radius.Stubs
{
	static class Program
	{
		static int Main(string[] args)
		{
			string mode = args.Length > 0 ? args[0] : "";
			if (mode == "adapter")
			{
				return AdapterStub.Run(args.Skip(1).ToArray());
			}
			if (mode == "control")
			{
				return ControlClient.Run(args.Skip(1).ToArray());
			}
			Console.WriteLine("usage: RadiusStubs.exe adapter [--host H] [--port N] [--id A1] [--password P] [--bus 1|2] [--type ADS99.x]");
			Console.WriteLine("                                [--serial N] [--maker N] [--prot 0|1] [--boot 0|1] [--block N] [--hash N] [--send TEXT] [--badcrc]");
			Console.WriteLine("       RadiusStubs.exe control connect|keepalive|fetch|sessions|kickbus ID BUS|kickuser SESSION|upgrade ID FILE|reset ID");
			return 2;
		}
	}
}
