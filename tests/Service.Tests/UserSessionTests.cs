using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using Radius.Service;
using Radius.Stubs;
using Xunit;

namespace Radius.Service.Tests
{
	/// <summary>
	/// The user side through the real Server: users reach the real UserSession on the fixture's user host; the adapter is
	/// the stand-in from stubs/.
	/// </summary>
	[Collection("server")]
	public class UserSessionTests : IDisposable
	{
		readonly ServerFixture server;
		/// <summary>
		/// Holds every duplex factory that connect creates; Dispose aborts each one, whatever state
		/// the test left it in.
		/// </summary>
		readonly List<ICommunicationObject> factories = new List<ICommunicationObject>();

		public UserSessionTests(ServerFixture server)
		{
			this.server = server;
			// Events is shared by the whole collection; clearing it stops events fetched by
			// earlier tests from matching this test's Event calls.
			server.Events.Clear();
		}

		public void Dispose()
		{
			foreach (ICommunicationObject factory in factories)
			{
				factory.Abort();
			}
		}

		/// <summary>
		/// A user's client: its channel to the user service and the callback that collects the bus bytes pushed to it.
		/// </summary>
		[CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
		class UserClient : IUserSessionCallback
		{
			public IUserSession Service;
			public int SessionId;
			/// <summary>
			/// ConcurrencyMode.Multiple lets callbacks run on several threads at once, so OnData
			/// and Received both lock the builder.
			/// </summary>
			readonly StringBuilder received = new StringBuilder();

			public void OnData(string busId, byte[] data)
			{
				lock (received)
				{
					// Each push appends "bus:text;", for example "S1/1:ping;", so a test can
					// compare the whole history with one string.
					received.AppendFormat("{0}:{1};", busId, Encoding.ASCII.GetString(data));
				}
			}

			public string Received
			{
				get { lock (received) return received.ToString(); }
			}
		}

		/// <summary>
		/// Connects a user; its first call makes the server's UserSession, whose id comes with evtUserSessionReady.
		/// </summary>
		UserClient connect()
		{
			UserClient user = new UserClient();
			DuplexChannelFactory<IUserSession> factory = new DuplexChannelFactory<IUserSession>(new InstanceContext(user), server.UserBinding, new EndpointAddress(server.UserUri));
			factories.Add(factory);
			user.Service = factory.CreateChannel();
			// the factory's opening leaves Mono's WCF ambient transaction on this thread
			System.Transactions.Transaction.Current = null;
			bool connected;
			// The bus "none/1" only gives the channel something to call: this first call is what
			// creates the server's session. Only the result is checked, not connected.
			Assert.Equal(ResultCode.RC_SUCCESS, user.Service.IsBusConnected("none/1", out connected).result);
			// Takes the highest session id seen so far, 0 when there is none because of
			// DefaultIfEmpty. The first ready event above it is taken as this user's: with 3 and 4
			// already seen, last is 4 and the user gets the first event with id 5 or more.
			int last = server.Events.OfType<evtUserSessionReady>().Select(e => e.sessionId).DefaultIfEmpty().Max();
			user.SessionId = server.Event<evtUserSessionReady>(e => e.sessionId > last).sessionId;
			return user;
		}

		[Fact]
		public void TwoUsersTakeTurnsOnOneBusAndGetTheAdaptersAnswerThroughTheCallback()
		{
			string adapterId = "S1";
			string busId = adapterId + "/1";
			server.Account("ads", adapterId, "pw-" + adapterId);
			AdapterStub adapter = new AdapterStub { Port = server.AdsPort, Id = adapterId, Password = "pw-" + adapterId, Output = TextWriter.Null };
			adapter.Start();
			try
			{
				UserClient first = connect(), second = connect();
				bool connected = false;
				// The adapter's bus is not necessarily ready when Start returns, so this polls
				// until IsBusConnected succeeds with connected true.
				server.WaitUntil(() => first.Service.IsBusConnected(busId, out connected).result == ResultCode.RC_SUCCESS && connected, "adapter's bus ready");
				string[] buses; bool[] conns;
				Assert.Equal(ResultCode.RC_SUCCESS, first.Service.EnumBuses(out buses, out conns).result);
				// Both buses of the adapter are listed; bus 1 shows as connected and /2 does not.
				Assert.True(conns[Array.IndexOf(buses, busId)]);
				Assert.False(conns[Array.IndexOf(buses, adapterId + "/2")]);

				int position;
				Assert.Equal(ResultCode.RC_SUCCESS, first.Service.QueueUserBusRequest(busId, out position).result);
				// Queue positions count from 0: the first ticket heads the queue and the second
				// waits at 1.
				Assert.Equal(0, position);
				Assert.Equal(ResultCode.RC_SUCCESS, second.Service.QueueUserBusRequest(busId, out position).result);
				Assert.Equal(1, position);

				// the head user's bytes reach the bus; the adapter's echo comes back to that user only, through its callback
				Assert.Equal(ResultCode.RC_SUCCESS, first.Service.Send(busId, Encoding.ASCII.GetBytes("ping")).result);
				server.WaitUntil(() => first.Received == busId + ":ping;", "first user got the answer: " + first.Received);
				// Only the ticket at the head of the queue may send; the waiting user gets
				// RC_ACCESS_DENIED.
				Assert.Equal(ResultCode.RC_ACCESS_DENIED, second.Service.Send(busId, Encoding.ASCII.GetBytes("pong")).result);

				Assert.Equal(ResultCode.RC_SUCCESS, first.Service.ReleaseBus(busId).result);
				Assert.Equal(ResultCode.RC_SUCCESS, second.Service.Send(busId, Encoding.ASCII.GetBytes("pong")).result);
				server.WaitUntil(() => second.Received == busId + ":pong;", "second user got the answer: " + second.Received);
				// The first user's history is unchanged: the echo of "pong" went to the second
				// user alone.
				Assert.Equal(busId + ":ping;", first.Received);
			}
			finally
			{
				adapter.Close();
			}
		}

		[Fact]
		public void LeavingOrKickedUserFreesItsTicketsAndIsReported()
		{
			// an account whose adapter is not connected: tickets queue, sending finds no bus
			string busId = "S2/2";
			server.Account("ads", "S2", "pw-S2");
			UserClient leaving = connect(), kicked = connect();
			int position;
			leaving.Service.QueueUserBusRequest(busId, out position);
			kicked.Service.QueueUserBusRequest(busId, out position);
			// The second ticket waits at position 1, so this user's Send is denied.
			Assert.Equal(1, position);
			Assert.Equal(ResultCode.RC_ACCESS_DENIED, kicked.Service.Send(busId, new byte[] { 1 }).result);

			// the user's connection ends: its ticket goes, the next user heads the queue
			((IClientChannel)leaving.Service).Abort();
			server.Event<evtUserSessionEnded>(e => e.sessionId == leaving.SessionId);
			// Once the leaving user's ticket is gone, this user heads the queue. Send now fails
			// only because no adapter serves the bus, so the result is RC_BUS_NOT_CONNECTED
			// instead of RC_ACCESS_DENIED.
			Assert.Equal(ResultCode.RC_BUS_NOT_CONNECTED, kicked.Service.Send(busId, new byte[] { 1 }).result);

			// the operator kicks the other user on the control endpoint: the server closes its channel
			server.Control.KickUser(kicked.SessionId);
			server.Event<evtUserSessionEnded>(e => e.sessionId == kicked.SessionId);
			Assert.DoesNotContain(server.Control.SubscribeSessions().OfType<evtUserSessionReady>(), s => s.sessionId == kicked.SessionId || s.sessionId == leaving.SessionId);
			// A UserSession made without any channel queues on the same bus; getting position 0
			// shows that both earlier tickets were removed.
			UserSession next = new UserSession();
			try
			{
				Assert.Equal(ResultCode.RC_SUCCESS, next.QueueUserBusRequest(busId, out position).result);
				Assert.Equal(0, position);
			}
			finally
			{
				next.Disconnect();
			}
		}

		[Fact]
		public void UnknownBusesAndCallsWithoutATicketGiveTheirResultCodes()
		{
			string adapterId = "S3";
			server.Account("ads", adapterId, "pw-" + adapterId);
			UserSession user = new UserSession();
			try
			{
				int position;
				Assert.Equal(ResultCode.RC_INVALID_BUS_ID, user.QueueUserBusRequest("nosuch/1", out position).result);
				// Adapter S3 is known but has no bus 3; a refused queue request reports position
				// -1.
				Assert.Equal(ResultCode.RC_INVALID_BUS_ID, user.QueueUserBusRequest(adapterId + "/3", out position).result);
				Assert.Equal(-1, position);
				Assert.Equal(ResultCode.RC_INVALID_BUS_ID, user.Send(adapterId + "/1", new byte[] { 1 }).result);
				Assert.Equal(ResultCode.RC_INVALID_BUS_ID, user.ReleaseBus(adapterId + "/1").result);

				Assert.Equal(ResultCode.RC_SUCCESS, user.QueueUserBusRequest(adapterId + "/1", out position).result);
				// Holding a ticket on a bus with no connected adapter gives RC_BUS_NOT_CONNECTED.
				// After ReleaseBus, the same Send gives RC_NO_TICKET.
				Assert.Equal(ResultCode.RC_BUS_NOT_CONNECTED, user.Send(adapterId + "/1", new byte[] { 1 }).result);
				Assert.Equal(ResultCode.RC_SUCCESS, user.ReleaseBus(adapterId + "/1").result);
				Assert.Equal(ResultCode.RC_NO_TICKET, user.Send(adapterId + "/1", new byte[] { 1 }).result);
			}
			finally
			{
				user.Disconnect();
			}
		}

		[Theory]
		[InlineData("alice", "secret-a", true)]
		[InlineData("alice", "secret-b", false)]
		[InlineData("bob", "secret-a", false)]
		public void ValidatorAcceptsOnlyANameAndPasswordFromTableUser(string name, string password, bool accepted)
		{
			// Only alice with secret-a is stored, and INSERT OR REPLACE lets every theory case
			// write it again. A wrong password or an unknown name makes Validate throw, and
			// acceptance means it returns without throwing.
			server.Account("user", "alice", "secret-a");
			UserValidator validator = new UserValidator();
			if (accepted)
			{
				validator.Validate(name, password);
			}
			else
			{
				Assert.Throws<SecurityTokenValidationException>(() => validator.Validate(name, password));
			}
		}
	}
}
