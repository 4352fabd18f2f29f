/*
 * Drives adapter sessions end to end against the shared server: each test registers an account
 * through the fixture, starts an AdapterStub on the adapter port, then waits on what the stub
 * received, on events fetched over the control channel, and on rows in the database. Start points
 * a stub at the server and records it so Dispose closes it, Line polls the stub's received lines,
 * and Ready waits until the bus is reported ready. The constructor clears the fixture's event
 * list, so each test sees only the events it fetched itself.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using Radius.Service.Checksums;
using Radius.Stubs;
using Xunit;

namespace Radius.Service.Tests
{
	/// <summary>
	/// Adapter sessions against the in-process server: the adapter stand-in on the adapter port, the
	/// control operations through the control client's channel.
	/// </summary>
	[Collection("server")]
	public class AdapterSessionTests : IDisposable
	{
		/// <summary>
		/// One fixture serves the whole "server" collection, whose tests xunit runs one after
		/// another.
		/// </summary>
		readonly ServerFixture server;
		/// <summary>
		/// Every stub started by Start, so Dispose closes them even when an assertion fails partway
		/// through a test.
		/// </summary>
		readonly List<AdapterStub> adapters = new List<AdapterStub>();

		public AdapterSessionTests(ServerFixture server)
		{
			this.server = server;
			// Events lives in the fixture for the whole run; without clearing it, a test could
			// match an event left by an earlier test for the same id.
			server.Events.Clear();
		}

		public void Dispose()
		{
			adapters.ForEach(a => a.Close());
		}

		AdapterStub Start(AdapterStub adapter)
		{
			adapter.Port = server.AdsPort;
			// The stub's output writer is discarded; the tests read what it received from Lines
			// instead.
			adapter.Output = TextWriter.Null;
			adapters.Add(adapter);
			adapter.Start();
			return adapter;
		}

		string Line(AdapterStub adapter, string part)
		{
			// Polls Lines under its lock until some line contains part, returning the first such
			// line; after the fixture's 10 s wait the assertion inside WaitUntil fails.
			string found = null;
			server.WaitUntil(() => { lock (adapter.Lines) return (found = adapter.Lines.FirstOrDefault(l => l.Contains(part))) != null; }, part);
			return found;
		}

		AdapterStub Ready(string id, int bus = 1)
		{
			// The stub gets the same "pw-" plus id password that the account is stored with.
			server.Account("ads", id, "pw-" + id);
			AdapterStub adapter = Start(new AdapterStub { Id = id, Password = "pw-" + id, Bus = bus });
			// Returns only once the server reports this id and bus ready, so the caller can issue
			// control operations at once.
			server.Event<evtBusSessionReady>(e => e.id == id && e.busId == bus);
			return adapter;
		}

		[Fact]
		public void HandshakeMakesBusReadyAndSavesAdapter()
		{
			server.Account("ads", "R1", "key1");
			// Hash 0x01020304 is 16909060 in decimal, the stHash expected in the row below; Serial
			// "4321" comes back as the number 4321 in the event.
			Start(new AdapterStub { Id = "R1", Password = "key1", Bus = 2, Type = "ADS98.3", Hash = 0x01020304, Serial = "4321", Maker = "55", Prot = "1", Boot = "0" });

			evtBusSessionReady ready = server.Event<evtBusSessionReady>(e => e.id == "R1");
			Assert.Equal(new object[] { 2, "ADS98.3", 4321, "1", "0" }, new object[] { ready.busId, ready.typeDescription, ready.serialNo, ready.protSwState, ready.bootSwState });
			Assert.Contains(server.Control.SubscribeSessions(), s => s is evtBusSessionReady && ((evtBusSessionReady)s).id == "R1");
			using (SQLiteConnection c = server.Db())
			{
				using (SQLiteDataReader row = new SQLiteCommand("SELECT hwType, hwSerial, hwMfgId, stHash, lastSeen FROM ads WHERE id = 'R1'", c).ExecuteReader())
				{
					Assert.True(row.Read());
					// The last column only records that lastSeen was set, not its value.
					Assert.Equal("ADS98.3|4321|55|16909060|True", string.Format("{0}|{1}|{2}|{3}|{4}", row[0], row[1], row[2], row[3], !row.IsDBNull(4)));
				}
			}
		}

		[Theory]
		[InlineData("NOSUCH", "x", false, "учетная запись не найдена")]
		[InlineData("J1", "wrong", false, "ошибка аутентификации")]
		[InlineData("J1", "pw-J1", true, "container CRC error")]
		public void RejectedAdapterIsDisconnected(string id, string password, bool badCrc, string reason)
		{
			server.Account("ads", "J1", "pw-J1");
			AdapterStub adapter = Start(new AdapterStub { Id = id, Password = password, BadCrc = badCrc });

			// Waits up to 10 s for the server to close the stub's connection.
			Assert.True(adapter.Closed.WaitOne(10000));
			server.Event<evtLogEntry>(e => e.message.Contains(reason));
			// A terminate "T" with status 900 for a refused account; nothing at all for a bad container.
			string[] received = adapter.Lines.Where(l => l.Contains("<- ")).Select(l => l.Substring(l.IndexOf("<- ") + 3)).Where(l => !l.StartsWith("AuthChallenge")).ToArray();
			Assert.Equal(badCrc ? new string[0] : new[] { "ConnectionTerminate \"T\" \"900\" (session end)" }, received);
			// Neither a ready nor an ended event may name the rejected id, among the events
			// fetched so far or any still queued on the control channel.
			Assert.DoesNotContain(server.Events.Concat(server.Control.FetchEvents()), e => e is evtBusSessionReady && ((evtBusSessionReady)e).id == id || e is evtAdsSessionEnded && ((evtAdsSessionEnded)e).adapterId == id);
		}

		[Fact]
		public void AdapterSilentOnSettingsIsDisconnectedAndNeverReady()
		{
			server.Account("ads", "H1", "pw-H1");
			AdapterStub adapter = Start(new AdapterStub { Id = "H1", Password = "pw-H1", NoSettings = true });

			// The service waits 15 s for the settings.
			Assert.True(adapter.Closed.WaitOne(25000));
			server.Event<evtAdsSessionEnded>(e => e.adapterId == "H1");
			// Leaves time for a second ended event to arrive; the Single check below then counts
			// exactly one.
			Thread.Sleep(300);
			ServerEvent[] events = server.Events.Concat(server.Control.FetchEvents()).ToArray();
			Assert.Single(events.OfType<evtAdsSessionEnded>(), e => e.adapterId == "H1");
			Assert.DoesNotContain(events.OfType<evtBusSessionReady>(), e => e.id == "H1");
			using (SQLiteConnection c = server.Db())
			{
				// lastSeen stays NULL because the adapter never became ready.
				Assert.IsType<DBNull>(new SQLiteCommand("SELECT lastSeen FROM ads WHERE id = 'H1'", c).ExecuteScalar());
			}
		}

		[Fact]
		public void KickBusEndsTheSessionOnce()
		{
			AdapterStub adapter = Ready("K1", 2);
			server.Control.KickBus("K1", 2);

			Assert.True(adapter.Closed.WaitOne(10000));
			server.Event<evtAdsSessionEnded>(e => e.adapterId == "K1" && e.busId == 2);
			// The log entry of the kick arrives through NLog's target as an event.
			server.Event<evtLogEntry>(e => e.level == "Info" && e.entity == "Server" && e.message.Contains("K1/2"));
			// A second end would follow at once.
			Thread.Sleep(300);
			// Counts the events fetched earlier together with any fetched after the pause.
			Assert.Single(server.Events.Concat(server.Control.FetchEvents()).OfType<evtAdsSessionEnded>(), e => e.adapterId == "K1");
		}

		[Fact]
		public void UpgradeSendsTheWholeFileThenStartsTheBootloader()
		{
			AdapterStub adapter = Ready("U1");
			// A missing file is logged, and the service goes on.
			server.Control.AdapterUpgradeFirmware("U1", Path.Combine(Path.GetTempPath(), "radius-no-such-firmware.bin"));
			server.Event<evtLogEntry>(e => e.level == "Error" && e.message.Contains("'U1'"));
			// Random seeded with 1 gives the same 1000-byte image on every run; its CRC is
			// computed here to compare with what FTClose carried.
			byte[] image = new byte[1000];
			new Random(1).NextBytes(image);
			string file = Path.GetTempFileName();
			File.WriteAllBytes(file, image);
			Crc32 crc = new Crc32();
			crc.Update(image, 0, image.Length);

			server.Control.AdapterUpgradeFirmware("U1", file);
			// The bootloader start command comes only after the transfer, so the whole file has
			// arrived once this line is seen.
			Line(adapter, "ServiceCommand bootldrStart");
			server.Event<evtLogEntry>(e => e.entity == "BusSession" && e.message.Contains("'U1' успешно"));
			File.Delete(file);
			Assert.Equal(image, adapter.ReceivedFile);
			// 15 blocks of 64 bytes and one of 40; the CRC sent in FTClose is the file's.
			Assert.Contains(string.Format("FTClose CRC {0:X8}; received 16 blocks, 1000 of 1000 bytes, CRC {0:X8}", crc.Value), Line(adapter, "FTClose"));
			lock (adapter.Lines)
			{
				// Skip(1) drops the first ReadSettings request the stub received; exactly one more
				// must follow, with 8202 as its last word.
				Assert.Equal(new[] { 8202 }, adapter.Lines.Where(l => l.Contains("<- ReadSettings")).Skip(1).Select(l => int.Parse(l.Split(' ').Last())));
			}
		}

		[Fact]
		public void ResetIsConfirmedAndRelayResumes()
		{
			AdapterStub adapter = Ready("Z1");
			using (BusUser user = new BusUser(server))
			{
				int position;
				// Queues this user for bus Z1/1 so the bus bytes are pushed to its OnData
				// callback; the queue position is not checked.
				user.Service.QueueUserBusRequest("Z1/1", out position);

				server.Control.AdapterReset("Z1");
				Line(adapter, "<- ConnectionTerminate \"R\"");
				// The confirmation is taken as a container, not relayed to the bus user; raw relay then resumes.
				server.WaitUntil(() => { user.Service.Send("Z1/1", Encoding.ASCII.GetBytes("x")); return user.Text.Length > 0; }, "relay after the reset");
				Assert.Matches("^x+$", user.Text);
			}
		}

		/// <summary>
		/// A bus user's client on the fixture's user host, and the callback keeping the bus bytes pushed to the user.
		/// </summary>
		[CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
		class BusUser : IUserSessionCallback, IDisposable
		{
			readonly DuplexChannelFactory<IUserSession> factory;
			readonly StringBuilder text = new StringBuilder();
			public readonly IUserSession Service;

			public BusUser(ServerFixture server)
			{
				// The InstanceContext wraps this object, so the server's pushes for the bus land
				// in OnData.
				factory = new DuplexChannelFactory<IUserSession>(new InstanceContext(this), server.UserBinding, new EndpointAddress(server.UserUri));
				Service = factory.CreateChannel();
				// the factory's opening leaves Mono's WCF ambient transaction on this thread
				System.Transactions.Transaction.Current = null;
			}

			public void OnData(string busId, byte[] data)
			{
				// With ConcurrencyMode.Multiple, callbacks can run on several threads at once, so
				// appends and the Text getter both lock text.
				lock (text) text.Append(Encoding.ASCII.GetString(data));
			}

			public string Text
			{
				get { lock (text) return text.ToString(); }
			}

			public void Dispose()
			{
				// Aborts the factory and its channels without a closing exchange.
				factory.Abort();
			}
		}
	}
}
