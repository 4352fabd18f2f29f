using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IdentityModel.Tokens;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Radius.Service;
using Radius.Stubs;
using Xunit;

namespace Radius.Service.Tests
{
	/// <summary>
	/// The user side through the real Server. The test hosts the real UserSession on a net.tcp binding of its own without
	/// security (Mono's WCF has no message security, so no client can open the program's secure binding); the adapter is
	/// the stand-in from stubs/.
	/// </summary>
	[Collection("server")]
	public class UserSessionTests : IDisposable
	{
		static readonly TimeSpan WAIT = TimeSpan.FromSeconds(10);

		static readonly NetTcpBinding binding = new NetTcpBinding(SecurityMode.None) { OpenTimeout = WAIT, SendTimeout = WAIT, CloseTimeout = WAIT };
		static readonly Uri uri = new Uri(string.Format("net.tcp://localhost:{0}/RadiusUser", ServerFixture.FreePort()));
		// one host for the whole run: closing or aborting a host lets Mono's listener threads throw on the pool and end the process
		static readonly ServiceHost host = new ServiceHost(typeof(UserSession));

		readonly ServerFixture server;
		readonly ChannelFactory<IRadiusControl> controlFactory = new ChannelFactory<IRadiusControl>(Helper.controlBinding, new EndpointAddress(Helper.controlUri));
		readonly IRadiusControl control;
		readonly List<ServerEvent> events = new List<ServerEvent>();
		readonly List<ICommunicationObject> factories = new List<ICommunicationObject>();

		static UserSessionTests()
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
			host.AddServiceEndpoint(typeof(IUserSession), binding, uri);
			host.Open();
		}

		public UserSessionTests(ServerFixture server)
		{
			this.server = server;
			control = controlFactory.CreateChannel();
			control.FetchEvents();
		}

		public void Dispose()
		{
			foreach (ICommunicationObject factory in factories)
			{
				factory.Abort();
			}
			controlFactory.Abort();
			// the ambient transaction that Mono's WCF left on this thread must not catch later tests' connections
			System.Transactions.Transaction.Current = null;
		}

		/// <summary>
		/// A user's client: its channel to the user service and the callback that collects the bus bytes pushed to it.
		/// </summary>
		[CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
		class UserClient : IUserSessionCallback
		{
			public IUserSession Service;
			public int SessionId;
			readonly StringBuilder received = new StringBuilder();

			public void OnData(string busId, byte[] data)
			{
				lock (received)
				{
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
			DuplexChannelFactory<IUserSession> factory = new DuplexChannelFactory<IUserSession>(new InstanceContext(user), binding, new EndpointAddress(uri));
			factories.Add(factory);
			user.Service = factory.CreateChannel();
			bool connected;
			Assert.Equal(ResultCode.RC_SUCCESS, user.Service.IsBusConnected("none/1", out connected).result);
			int known = events.OfType<evtUserSessionReady>().Count();
			waitEvent(e => events.OfType<evtUserSessionReady>().Count() > known);
			user.SessionId = events.OfType<evtUserSessionReady>().ElementAt(known).sessionId;
			return user;
		}

		ServerEvent waitEvent(Func<ServerEvent, bool> match)
		{
			DateTime deadline = DateTime.Now + WAIT;
			do
			{
				events.AddRange(control.FetchEvents());
				ServerEvent found = events.FirstOrDefault(match);
				if (found != null)
				{
					return found;
				}
				Thread.Sleep(50);
			} while (DateTime.Now < deadline);
			throw new TimeoutException("event not fetched");
		}

		static void waitUntil(Func<bool> condition, string what)
		{
			DateTime deadline = DateTime.Now + WAIT;
			while (!condition() && DateTime.Now < deadline)
			{
				Thread.Sleep(50);
			}
			Assert.True(condition(), what);
		}

		static void insert(string table, string id, string password)
		{
			// Mono's WCF leaves an ambient transaction on the thread that opens a host or channel factory; not enlisting in it
			// keeps the insert from staying uncommitted and locking the database
			using (SQLiteConnection db = new SQLiteConnection(Program.dbConnectionString + ";Enlist=False"))
			{
				db.Open();
				SQLiteCommand cmd = new SQLiteCommand("INSERT OR IGNORE INTO " + table + "(id, password) VALUES (@id, @password)", db);
				cmd.Parameters.AddWithValue("@id", id);
				cmd.Parameters.AddWithValue("@password", password);
				cmd.ExecuteNonQuery();
			}
		}

		static string newAdapterAccount()
		{
			string id = "U" + Guid.NewGuid().ToString("N").Substring(0, 8);
			insert("ads", id, "pw-" + id);
			return id;
		}

		[Fact]
		public void TwoUsersTakeTurnsOnOneBusAndGetTheAdaptersAnswerThroughTheCallback()
		{
			string adapterId = newAdapterAccount();
			string busId = adapterId + "/1";
			AdapterStub adapter = new AdapterStub { Port = server.AdsPort, Id = adapterId, Password = "pw-" + adapterId, Output = TextWriter.Null };
			adapter.Start();
			try
			{
				UserClient first = connect(), second = connect();
				bool connected = false;
				waitUntil(() => first.Service.IsBusConnected(busId, out connected).result == ResultCode.RC_SUCCESS && connected, "adapter's bus ready");
				string[] buses; bool[] conns;
				Assert.Equal(ResultCode.RC_SUCCESS, first.Service.EnumBuses(out buses, out conns).result);
				Assert.True(conns[Array.IndexOf(buses, busId)]);
				Assert.False(conns[Array.IndexOf(buses, adapterId + "/2")]);

				int position;
				Assert.Equal(ResultCode.RC_SUCCESS, first.Service.QueueUserBusRequest(busId, out position).result);
				Assert.Equal(0, position);
				Assert.Equal(ResultCode.RC_SUCCESS, second.Service.QueueUserBusRequest(busId, out position).result);
				Assert.Equal(1, position);

				// the head user's bytes reach the bus; the adapter's echo comes back to that user only, through its callback
				Assert.Equal(ResultCode.RC_SUCCESS, first.Service.Send(busId, Encoding.ASCII.GetBytes("ping")).result);
				waitUntil(() => first.Received == busId + ":ping;", "first user got the answer: " + first.Received);
				Assert.Equal(ResultCode.RC_ACCESS_DENIED, second.Service.Send(busId, Encoding.ASCII.GetBytes("pong")).result);

				Assert.Equal(ResultCode.RC_SUCCESS, first.Service.ReleaseBus(busId).result);
				Assert.Equal(ResultCode.RC_SUCCESS, second.Service.Send(busId, Encoding.ASCII.GetBytes("pong")).result);
				waitUntil(() => second.Received == busId + ":pong;", "second user got the answer: " + second.Received);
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
			string busId = newAdapterAccount() + "/2";
			UserClient leaving = connect(), kicked = connect();
			int position;
			leaving.Service.QueueUserBusRequest(busId, out position);
			kicked.Service.QueueUserBusRequest(busId, out position);
			Assert.Equal(1, position);
			Assert.Equal(ResultCode.RC_ACCESS_DENIED, kicked.Service.Send(busId, new byte[] { 1 }).result);

			// the user's connection ends: its ticket goes, the next user heads the queue
			((IClientChannel)leaving.Service).Abort();
			waitEvent(e => e is evtUserSessionEnded && ((evtUserSessionEnded)e).sessionId == leaving.SessionId);
			Assert.Equal(ResultCode.RC_BUS_NOT_CONNECTED, kicked.Service.Send(busId, new byte[] { 1 }).result);

			// the operator kicks the other user on the control endpoint: the server closes its channel
			control.KickUser(kicked.SessionId);
			waitEvent(e => e is evtUserSessionEnded && ((evtUserSessionEnded)e).sessionId == kicked.SessionId);
			Assert.DoesNotContain(control.SubscribeSessions().OfType<evtUserSessionReady>(), s => s.sessionId == kicked.SessionId || s.sessionId == leaving.SessionId);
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
			string adapterId = newAdapterAccount();
			UserSession user = new UserSession();
			try
			{
				int position;
				Assert.Equal(ResultCode.RC_INVALID_BUS_ID, user.QueueUserBusRequest("nosuch/1", out position).result);
				Assert.Equal(ResultCode.RC_INVALID_BUS_ID, user.QueueUserBusRequest(adapterId + "/3", out position).result);
				Assert.Equal(-1, position);
				Assert.Equal(ResultCode.RC_INVALID_BUS_ID, user.Send(adapterId + "/1", new byte[] { 1 }).result);
				Assert.Equal(ResultCode.RC_INVALID_BUS_ID, user.ReleaseBus(adapterId + "/1").result);

				Assert.Equal(ResultCode.RC_SUCCESS, user.QueueUserBusRequest(adapterId + "/1", out position).result);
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
			insert("user", "alice", "secret-a");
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
