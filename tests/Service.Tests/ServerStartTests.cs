/*
 * Tests a running service shared through the "server" collection fixture, plus stream helpers. The
 * first test checks the started server end to end: its SQLite database has the ads and user
 * tables, and the adapter port accepts TCP. It also checks that the control interface reports
 * session start, session end and a logged line as events. The queue test rewinds ticket activation
 * times instead of waiting for leases to run out. The last tests feed bytes in varying chunks and
 * expect the same result however the input is split.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using NLog;
using Radius.Service;
using Xunit;

namespace Radius.Service.Tests
{
	[Collection("server")]
	public class ServerStartTests
	{
		readonly ServerFixture server;

		public ServerStartTests(ServerFixture server)
		{
			this.server = server;
		}

		[Fact]
		public void StartedServerHasSchemaAcceptsAdapterAndAnswersControl()
		{
			using (SQLiteConnection db = server.Db())
			{
				SQLiteDataReader reader = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type='table'", db).ExecuteReader();
				List<string> tables = new List<string>();
				while (reader.Read())
				{
					tables.Add((string)reader[0]);
				}
				reader.Close();
				Assert.Contains("ads", tables);
				Assert.Contains("user", tables);
			}

			using (TcpClient adapter = new TcpClient())
			{
				adapter.Connect("127.0.0.1", server.AdsPort);
				Assert.True(adapter.Connected);
			}

			// A fresh GUID keeps the marker unique, so the log-entry match cannot hit an earlier
			// line.
			string marker = "marker " + Guid.NewGuid();
			LogManager.GetLogger("test").Info(marker);
			IRadiusControl control = server.Control;
			control.Connect();
			UserSession user = new UserSession();
			Assert.Contains(control.SubscribeSessions().OfType<evtUserSessionReady>(), s => s.sessionId == user.Id);
			user.Disconnect();
			ServerEvent[] events = control.FetchEvents();
			Assert.Contains(events.OfType<evtLogEntry>(), e => e.message == marker && e.entity == "test" && e.level == "Info");
			Assert.Contains(events.OfType<evtUserSessionReady>(), e => e.sessionId == user.Id);
			Assert.Contains(events.OfType<evtUserSessionEnded>(), e => e.sessionId == user.Id);
			Assert.DoesNotContain(control.SubscribeSessions().OfType<evtUserSessionReady>(), s => s.sessionId == user.Id);
		}

		[Fact]
		public void TicketQueueGivesTheBusInTurnAndTakesItBackWhenUnused()
		{
			UserSession a = new UserSession(), b = new UserSession(), c = new UserSession();
			try
			{
				TicketQueue queue = new TicketQueue("A1/1");
				int position;
				// Queueing a user already in the queue returns its current position instead of
				// adding it again, as b's second call shows.
				Ticket head = queue.QueueUser(a, out position);
				Assert.Equal(0, position);
				Assert.True(head.Activated);
				Assert.False(queue.QueueUser(b, out position).Activated);
				Assert.Equal(1, position);
				queue.QueueUser(c, out position);
				Assert.Equal(2, position);
				queue.QueueUser(b, out position);
				Assert.Equal(1, position);

				// b leaves the queue; c moves up behind a
				queue.Remove(b);
				queue.QueueUser(c, out position);
				Assert.Equal(1, position);

				// a's bus goes unused past the lease: a's ticket expires and the bus passes to c
				Assert.False(head.Expired);
				// Moving activatedAt back by LEASE plus one second expires the ticket without
				// waiting.
				head.activatedAt = DateTime.Now - Ticket.LEASE - TimeSpan.FromSeconds(1);
				Assert.True(head.Expired);
				Ticket next = queue.GetHead();
				Assert.Same(c, next.userSession);
				Assert.True(next.Activated);
				Assert.False(next.Expired);

				// a user alone keeps an expired ticket until Send releases it
				next.activatedAt = head.activatedAt;
				Assert.Same(next, queue.GetHead());
				queue.DequeueUser(c);
				Assert.Null(queue.GetHead());
			}
			finally
			{
				a.Disconnect();
				b.Disconnect();
				c.Disconnect();
			}
		}
	}

	public class StreamRuleTests
	{
		[Theory]
		[InlineData(9)]
		[InlineData(4)]
		[InlineData(0)]
		public void Crc32GivesTheStandardCheckValueOverSplitUpdates(int split)
		{
			byte[] data = Encoding.ASCII.GetBytes("123456789");
			Radius.Service.Checksums.Crc32 crc = new Radius.Service.Checksums.Crc32();
			// With split 9 the second update is empty, and with 0 the first is, so an empty update
			// must leave the value unchanged; 0xCBF43926 is the standard CRC-32 check value for
			// "123456789".
			crc.Update(data, 0, split);
			crc.Update(data, split, data.Length - split);
			Assert.Equal(0xCBF43926L, crc.Value);
		}

		[Theory]
		[InlineData(1)]
		[InlineData(5)]
		[InlineData(1000)]
		public void AsnStreamReaderCutsWholeElementsOutOfAnyReads(int readSize)
		{
			// a container with a 3-octet identifier and short length, one with a long-form length, and a 1-octet tag
			byte[] first = { 0x7F, 0x81, 0x10, 0x03, 0x01, 0x02, 0x03 };
			// 0x81 0x80 is a long-form length: one length octet, value 128, matching the 128
			// content bytes appended.
			byte[] second = new byte[] { 0x7F, 0x81, 0x10, 0x81, 0x80 }.Concat(Enumerable.Range(0, 128).Select(i => (byte)i)).ToArray();
			byte[] third = { 0x04, 0x00 };
			byte[] stream = first.Concat(second).Concat(third).ToArray();
			List<byte[]> elements = new List<byte[]>();
			AsnStreamReader reader = new AsnStreamReader(elements.Add);
			// The stream is 142 bytes (7 + 133 + 2): read size 5 splits elements across calls, and
			// 1000 delivers everything in one call.
			for (int offset = 0; offset < stream.Length; offset += readSize)
			{
				reader.Process(stream, offset, Math.Min(readSize, stream.Length - offset));
			}
			Assert.Equal(new[] { first, second, third }, elements);
		}
	}
}
