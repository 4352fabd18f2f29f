/*
 * Runs a Windows service that connects hardware bus adapters to remote users. On start it opens
 * the SQLite database and a WCF control endpoint on this same instance. It also opens a
 * certificate-secured WCF endpoint for user sessions, whose logins UserValidator checks against
 * the user table, and a raw TCP listener for adapters. Each accepted adapter becomes a BusSession
 * that starts out non-authorized and moves into busSessions when it reports ready. Users queue for
 * a bus through per-bus TicketQueues: only the activated head ticket may Send, and data coming
 * back from the bus goes to that head's user. Session changes and log lines are appended to one
 * shared event list that the control client drains with FetchEvents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceProcess;
using System.Data;
using System.Data.SQLite;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.IdentityModel.Selectors;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Runtime.Remoting.Messaging;
using System.Reflection;
using System.Collections.Concurrent;
using System.Security.Cryptography.X509Certificates;


namespace Radius.Service
{

	/// <summary>
	/// There is one instance with single concurrency, so WCF serializes IRadiusControl calls on
	/// this object. The single instance is also required because the constructor of the control
	/// ServiceHost receives `this`. AddressFilterMode.Any accepts messages whatever their To
	/// address.
	/// </summary>
	[ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Single, InstanceContextMode = InstanceContextMode.Single, UseSynchronizationContext = false, AddressFilterMode = AddressFilterMode.Any)]
	public class Server : ServiceBase, IRadiusControl
	{
		internal static readonly Version Version = Assembly.GetExecutingAssembly().GetName().Version;

		internal static NLog.Logger logger = NLog.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType.Name);

		/// <summary>
		/// Interfaces and ports for both listeners; read only in OnStart and
		/// startListeningAdapters.
		/// </summary>
		ServiceSettings settings;
		ServiceHost controlServiceHost;
		ServiceHost userServiceHost;
		/// <summary>
		/// Shared by every query in this class and also used as their lock object, so database
		/// access is serialized.
		/// </summary>
		SQLiteConnection sqlConnection;
		RNGCryptoServiceProvider randomGenerator;
		UserValidator userValidator;

		/// <summary>
		/// Listener for adapter connections; closing it in OnStop ends the accept loop.
		/// </summary>
		Socket adsSocket;

		/// <summary>
		/// One args object is reused for every accept, which is why accept_Completed clears
		/// AcceptSocket before re-arming.
		/// </summary>
		SocketAsyncEventArgs asyncAcceptArgs = new SocketAsyncEventArgs();

		/// <summary>
		/// Holds accepted connections that have not yet reached onBusSessionReady; they leave it on
		/// ready or on end.
		/// </summary>
		HashSet<BusSession> nonAuthorizedBusSessions = new HashSet<BusSession>();
		/// <summary>
		/// Holds ready bus sessions keyed by BusSession.ID, which MakeID builds from adapter id and
		/// bus number and which QueueUserBusRequest expects as "adapter/bus".
		/// </summary>
		Dictionary<string, BusSession> busSessions = new Dictionary<string, BusSession>();

		//	USER
		Dictionary<int, UserSession> userSessions = new Dictionary<int, UserSession>();

		// EVENTS
		const int MAX_EVENTS_PER_CALL = 4000;
		/// <summary>
		/// A queue shared by session handlers and the NLog hook and drained by FetchEvents. Every
		/// access locks the list itself.
		/// </summary>
		List<ServerEvent> eventList = new List<ServerEvent>(MAX_EVENTS_PER_CALL);

		// TICKETS
		Dictionary<string, TicketQueue> busQueues = new Dictionary<string, TicketQueue>();

        public Server(ServiceSettings Settings)
		{
			// Sets the service name before the base class starts using it.
			InitializeComponent();
			settings = Settings;

			randomGenerator = new RNGCryptoServiceProvider();
			userValidator = new UserValidator();
		}

		protected override void OnStart(string[] args)
		{
			try
			{
				logger.Info("------------------------------------------------");
				logger.Info("запуск сервера, версия {0}", Version.ToString());

				//	USER MANAGEMENT
				controlServiceHost = new ServiceHost(this);

				//	OPEN DB CONNECTION
				sqlConnection = new SQLiteConnection(Program.dbConnectionString);
				// The database is opened and its schema applied before any host opens, because
				// UserValidator queries it on the first login.
				sqlConnection.Open();
				Program.ApplySchema(sqlConnection);

				// REGISTER CONTROL ENDPNT
				try
				{
					// A second running copy fails here when it tries to bind the same control
					// address. The failure is rethrown with a clearer message and then reaches the
					// outer catch.
					controlServiceHost.AddServiceEndpoint(typeof(IRadiusControl), Helper.controlBinding, Helper.controlUri);
					controlServiceHost.Open();
				}
				catch (AddressAlreadyInUseException err)
				{
					throw new Exception("приложение уже запущено", err);
				}

				// RESOLVE USER IP
				IPAddress [] allIps = Dns.GetHostAddresses("");
				// The AllInterfacesText setting maps to IPAddress.Any. Any other value must parse
				// as an IP address, or Parse throws and the start fails.
				IPAddress userServiceIpAddr = settings.ServiceInterface == ServiceSettings.AllInterfacesText ? IPAddress.Any : IPAddress.Parse(settings.ServiceInterface);
				// An address that is not among this host's addresses falls back to all interfaces
				// rather than failing the bind.
				if (userServiceIpAddr != IPAddress.Any && !allIps.Contains(userServiceIpAddr))
				{
					logger.Warn("запрошенный сетевой интерфейс {0} недоступен", userServiceIpAddr.ToString());
					userServiceIpAddr = IPAddress.Any;
				}

				// CREATE a Service host
				userServiceHost = new ServiceHost(typeof(UserSession));
				// Makes faults sent to user clients carry exception details. The existing behavior
				// is reused if present, otherwise one is added.
				ServiceDebugBehavior debugBehavior = userServiceHost.Description.Behaviors.Find<ServiceDebugBehavior>();
				if (debugBehavior == null)
				{
					userServiceHost.Description.Behaviors.Add(new ServiceDebugBehavior { IncludeExceptionDetailInFaults = true });
				}
				else if (!debugBehavior.IncludeExceptionDetailInFaults)
				{
					debugBehavior.IncludeExceptionDetailInFaults = true;
				}
				// A new self-signed certificate is built on every start and loaded into the
				// machine key set; it secures the user channel.
				X509Certificate2 srvCertificate = new X509Certificate2(Certificate.CreateSelfSignCertificatePfx(
					string.Format("CN={0}", Helper.userServiceIdentityName),
					new DateTime(2000, 1, 1),
					new DateTime(2100, 1, 1), Helper.userServiceIdentityName), Helper.userServiceIdentityName,
					X509KeyStorageFlags.MachineKeySet);
				userServiceHost.Credentials.ServiceCertificate.Certificate = srvCertificate;
				// With Custom mode, every user login goes through userValidator.Validate, which
				// checks the name and password against the user table.
				userServiceHost.Credentials.UserNameAuthentication.UserNamePasswordValidationMode = System.ServiceModel.Security.UserNamePasswordValidationMode.Custom;
				userServiceHost.Credentials.UserNameAuthentication.CustomUserNamePasswordValidator = userValidator;

				// REGISTER ENDPONT
				ServiceEndpoint userEp = userServiceHost.AddServiceEndpoint(
					typeof(IUserSession),
					Helper.secureTcpUserServiceBinding,
					Helper.GetServiceUri(userServiceIpAddr.ToString(), (int)settings.ServicePort)
				);
				userServiceHost.Open();
				logger.Info("ожидание подключений пользователей по адресу {0}", userEp.Address.ToString());

				// START READING ADAPTERS
				IPAddress ipAddr = settings.AdsInterface == ServiceSettings.AllInterfacesText ? IPAddress.Any : IPAddress.Parse(settings.AdsInterface);
				if (ipAddr != IPAddress.Any && !allIps.Contains(ipAddr))
				{
					logger.Warn("запрошенный сетевой интерфейс {0} недоступен", ipAddr.ToString());
					ipAddr = IPAddress.Any;
				}
				// startListeningAdapters catches and logs its own errors, so an adapter port that
				// cannot be bound does not fail the start.
				startListeningAdapters(ipAddr);
			}
			catch (Exception err)
			{
				// Any start failure tears down whatever was already opened, through OnStop, and is
				// then rethrown so the service controller sees it.
				logger.Error("Ошибка запуска службы : {0} {1} {2}", err.Message, err.StackTrace, err.InnerException != null ? err.InnerException.Message : "");
				OnStop();
				throw;
			}
		}

		/// <summary>
		/// Every resource is null-checked because OnStart may call this after a partial start. The
		/// hosts are aborted rather than closed, so calls in progress are cut off.
		/// </summary>
		protected override void OnStop()
		{
			try
			{
				if (adsSocket != null) adsSocket.Close();
				if (userServiceHost != null) userServiceHost.Abort();
				if (controlServiceHost != null) controlServiceHost.Abort();
				if (sqlConnection != null) sqlConnection.Close();
				logger.Info("служба остановлена");
			}
			finally
			{
				base.OnStop();
			}
		}

		void startListeningAdapters(IPAddress ipAddr)
		{
			IPEndPoint localEp = new IPEndPoint(ipAddr, (int)settings.AdsPort);
			try
			{
				// The listener is IPv4 only, with a backlog of 1024 pending connections.
				adsSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				adsSocket.Bind(localEp);
				adsSocket.Listen(1024);
				asyncAcceptArgs.Completed += accept_Completed;
				// AcceptAsync returns false when the accept finished synchronously; Completed is
				// not raised then, so the handler is called directly.
				if (!adsSocket.AcceptAsync(asyncAcceptArgs))
				{
					accept_Completed(adsSocket, asyncAcceptArgs);
				}
				logger.Info("ожидание подключений устройств по адресу {0}", localEp.ToString());
			}
			catch (Exception err)
			{
				logger.Error("Ошибка сокета для подключения устройств: {0}: {1} {2}", localEp.ToString(), err.Message, err.InnerException != null ? err.InnerException.Message : "");
			}
		}

		/// <summary>
		/// Takes the accepted socket, re-arms the accept first, and only then wraps the socket, so
		/// new connections are not held up behind session setup.
		/// </summary>
		void accept_Completed(object sender, SocketAsyncEventArgs sae)
		{
			Socket acceptedSocket = sae.AcceptSocket;
			// A reused SocketAsyncEventArgs must have a null AcceptSocket before the next
			// AcceptAsync.
			sae.AcceptSocket = null;
			try
			{
				// A synchronous completion recurses here. Exceptions from re-arming are swallowed,
				// so once OnStop closes the listener the loop simply ends.
				if (!adsSocket.AcceptAsync(sae))
				{
					accept_Completed(adsSocket, sae);
				}
			}
			catch (Exception)
			{ }
			if (sae.SocketError == SocketError.Success && acceptedSocket != null && acceptedSocket.Connected)
			{
				// A new session starts out non-authorized. It later reports through
				// onBusSessionReady or onBusSessionEnded.
				BusSession bs = new BusSession(acceptedSocket);
				lock (nonAuthorizedBusSessions)
				{
					nonAuthorizedBusSessions.Add(bs);
				}
				bs.StartReceiving();
			}
		}

		public int SessionCount { get { return -1; } }

		/// <summary>
		/// Для запуска в случае, если сервер работает как консольное приложение
		/// </summary>
		public void TestStart()
		{
			OnStart(new string[0]);
		}
		/// <summary>
		/// Для остановки в случае, если сервер работает как консольное приложение
		/// </summary>
		public void TestStop()
		{
			OnStop();
		}

		void InitializeComponent()
		{
			this.ServiceName = "NortatraRadius";
		}

		public byte [] GenerateChallenge()
		{
			// Returns 16 bytes from the cryptographic RNG on each call.
			byte[] challengeBytes = new byte[16];
			randomGenerator.GetBytes(challengeBytes);
			return challengeBytes;
		}

		/// <summary>
		/// Returns null when no row matches. A column whose value is not a string comes back as
		/// null through `as`.
		/// </summary>
		internal UserInfo GetUserInfo(string userId)
		{
			lock (sqlConnection)
			using (SQLiteCommand qry = new SQLiteCommand("select id, password from user where id=@id", sqlConnection))
			{
				qry.Parameters.AddWithValue("@id", userId);
				using (SQLiteDataReader sqlUserReader = qry.ExecuteReader())
				{
					UserInfo result = null;
					if( sqlUserReader.Read())
					{
						result = new UserInfo {
							id = sqlUserReader[0] as string,
							password = sqlUserReader[1] as string
						};
					}
					sqlUserReader.Close();
					return result;
				}
			}
		}

		internal AdsInfo GetAdapterInfo(string adsId)
		{
			AdsInfo result = null;
			lock (sqlConnection)
			using (SQLiteCommand qry = new SQLiteCommand("SELECT id, password FROM ads WHERE id=@id", sqlConnection))
			{
				qry.Parameters.AddWithValue("@id", adsId);
				using (SQLiteDataReader sqlAdsReader = qry.ExecuteReader())
				{
					if (sqlAdsReader.Read())
					{
						result = new AdsInfo {
							id = sqlAdsReader[0] as string,
							password = sqlAdsReader[1] as string
						};
					}
					sqlAdsReader.Close();
				}
			}
			return result;
		}

		internal void UpsertAdapterInfo(AdsInfo adsInfo)
		{
			// INSERT OR REPLACE overwrites any row whose key conflicts, so every column is
			// rewritten from adsInfo.
			lock (sqlConnection)
			using (SQLiteCommand qry = new SQLiteCommand("INSERT OR REPLACE INTO ads(id, password, stHash, hwType, hwSerial, hwMfgId, lastSeen) VALUES (@id, @password, @stHash, @hwType, @hwSerial, @hwMfgId, @lastSeen)", sqlConnection))
			{
				qry.Parameters.AddWithValue("@id", adsInfo.id);
				qry.Parameters.AddWithValue("@password", adsInfo.password);
				qry.Parameters.AddWithValue("@stHash", adsInfo.settingsHash);
				qry.Parameters.AddWithValue("@hwType", adsInfo.typeDesc);
				qry.Parameters.AddWithValue("@hwSerial", adsInfo.serialNo);
				qry.Parameters.AddWithValue("@hwMfgId", adsInfo.mfgCode);
				qry.Parameters.AddWithValue("@lastSeen", adsInfo.lastSeen);
				qry.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Called when a pending session passes authorization. It moves the session into
		/// busSessions and queues its ready event.
		/// </summary>
		internal	void	onBusSessionReady(BusSession newSession)
		{
			lock (nonAuthorizedBusSessions)
			{
				nonAuthorizedBusSessions.Remove(newSession);
			}
			lock (busSessions)
			{
				// Some bus id collision happened!
				// This means that broken or banned client wants to reconnect with the same BusId that was registered before and is now active
				//  (when a transport connection breaks down, we does not notice this at once; within 30seconds, we'll get the actual state)
				// Let's disable bus events handling for original session (so it will not kill our actual ads state and userns), then close
				//  the original connection and remove it from the active list). The newly created session will be added to the list normally and will kill new ADS data.
				BusSession originalSession = null;
				// When the ID is already taken by an earlier connection, that session's events are
				// disabled first, so its teardown cannot disturb the new one. It is then
				// disconnected and ended. For an authorized original, onBusSessionEnded removes
				// its entry, so the Add below does not throw on a duplicate key.
				if (busSessions.TryGetValue(newSession.ID, out originalSession))
				{
					logger.Warn("повторное подключение шины {0} {1}->{2}", originalSession.ID, originalSession.RemoteEndPoint, newSession.RemoteEndPoint);
					originalSession.DisableConnectionEvents();
					originalSession.Disconnect();
					onBusSessionEnded(originalSession);
				}
				busSessions.Add(newSession.ID, newSession);
			}

			lock (eventList)
			{
				eventList.Add(newSession.AsEvent);
			}
		}

		internal void onBusSessionEnded(BusSession endedSession)
		{
			lock (nonAuthorizedBusSessions)
			{
				nonAuthorizedBusSessions.Remove(endedSession);
			}
			// A session that never passed authorization was only ever in the pending set, so no
			// removal or event is needed beyond that.
			if (endedSession.AuthPassed)
			{
				lock (busSessions)
				{
					busSessions.Remove(endedSession.ID);
				}

				lock (eventList)
				{
					eventList.Add(new evtAdsSessionEnded { adapterId = endedSession.AdapterId, busId = endedSession.BusId });
				}
			}
			// Every ended session is disposed here, whether or not it passed authorization.
			endedSession.Dispose();
		}

		internal void onUserSessionReady(UserSession userSession)
		{
			lock (userSessions)
			{
				// Dictionary.Add throws if a session with the same Id is already registered.
				userSessions.Add(userSession.Id, userSession);

				lock (eventList)
				{
					evtUserSessionReady sessionReady = userSession.AsEvent;
					sessionReady.sessionId = userSession.Id;
					eventList.Add(sessionReady);
				}
			}
		}

		internal void onUserSessionEnded(UserSession userSession)
		{
			lock (userSessions)
			{
				lock (busQueues)
				{
					// Removes the user from every bus queue, so it no longer holds or waits for a
					// ticket on any bus.
					foreach (var bq in busQueues)
					{
						bq.Value.Remove(userSession);
					}
				}

				var userId = userSession.Id;

				userSessions.Remove(userId);

				lock (eventList)
				{
					eventList.Add(new evtUserSessionEnded { sessionId = userId });
				}
			}
		}

		ServerEvent [] IRadiusControl.FetchEvents()
		{
			ServerEvent [] evts;

			lock (eventList)
			{
				int allEventsCount = eventList.Count;
				// At most MAX_EVENTS_PER_CALL events go out per call; the rest stay queued in
				// order. For example, 5000 queued events return 4000 now and 1000 on the next
				// call.
				int ret_count = allEventsCount > MAX_EVENTS_PER_CALL ? MAX_EVENTS_PER_CALL : allEventsCount;
				evts = new ServerEvent[ret_count];
				eventList.CopyTo(0, evts, 0, ret_count);
				eventList.RemoveRange(0, ret_count);
			}
			
			return evts;
		}

		evtSession [] IRadiusControl.SubscribeSessions()
		{
			// Both locks are held together so that the snapshot of bus and user sessions is
			// consistent.
			lock (busSessions) lock (userSessions)
				return busSessions.Values.Select(b => b.AsEvent).Cast<evtSession>().Concat(userSessions.Values.Select(u => u.AsEvent)).ToArray();
		}

		void IRadiusControl.Connect()
		{
		}

		void IRadiusControl.KickBus(string adsId, int busNo)
		{
			lock (busSessions)
			{
				// Builds the same key that busSessions uses. Only Disconnect is called here; the
				// entry is not removed in this method.
				string busId = BusSession.MakeID(adsId, busNo);
				BusSession session = null;
				if (busSessions.TryGetValue(busId, out session))
				{
					logger.Info("шина {0} отключена", session.ID);
					session.Disconnect();
				}
			}
		}

		void IRadiusControl.KickUser(int sessionId)
		{
			lock (userSessions)
			{
				UserSession session = null;
				if (userSessions.TryGetValue(sessionId, out session))
				{
					logger.Info("пользователь {0} отключен", session.UserId);
					session.Disconnect();
				}
			}
		}

		static public void onNLogEntry(string timestamp, string entity, string level, string message)
		{
			// This is a static NLog hook, so it guards against log lines written before the server
			// exists. Entries reach the control client through FetchEvents.
			if (Program.server != null && Program.server.eventList != null)
			{
				lock (Program.server.eventList)
				{
					Program.server.eventList.Add(new evtLogEntry{ timestamp = timestamp, entity = entity, level = level, message = message });
				}
			}
		}

		void splitBusId(string busId, out string adapter, out int bus)
		{
			// The split happens at the last '/'. For example, "A1/2" gives adapter "A1" and bus 2.
			// "/2" and "A1/" throw because there is no adapter or no bus part. A bus part that is
			// not a number from 0 to 65535 throws from Convert.ToUInt16.
			int nsPos = busId.LastIndexOf('/');
			if (nsPos <= 0 || nsPos >= busId.Length - 1)
			{
				throw new ArgumentException("недопустимый формат идентификатора шины");
			}
			adapter = busId.Substring(0, nsPos);
			bus = Convert.ToUInt16(busId.Substring(nsPos + 1));
		}

		// вызывается из контекста входящего сообщения
		internal void OnBusDataReceived(string busId, byte[] data)
		{
			// эти данные предназначены для пользователя, который поставил шину в очередь
			TicketQueue ticketQueue = null;
			// Data is delivered only to the user whose ticket heads the bus queue. It is dropped
			// when there is no queue or no head.
			Ticket ticket = null;
			lock (busQueues)
			{
				busQueues.TryGetValue(busId, out ticketQueue);
			}
			try
			{
				if (ticketQueue != null)
				{
					ticket = ticketQueue.GetHead();
					if (ticket != null)
					{
						// Exceptions from the user callback are swallowed so that they cannot
						// reach the bus receive path.
						ticket.userSession.OnData(ticket, data);
					}
				}
			}
			catch (Exception)
			{ }
		}

		internal CallResult QueueUserBusRequest(UserSession sender, string busId, out int queuePosition)
		{
			TicketQueue q = null;
			queuePosition = -1;

			lock (busQueues)
			{
				// A queue is created lazily, and only for an adapter present in the database and a
				// bus number of 1 or 2. Malformed IDs throw from splitBusId instead of returning a
				// result code.
				if (!busQueues.TryGetValue(busId, out q))
				{
					string adapter; int bus;
					splitBusId(busId, out adapter, out bus);
					if (GetAdapterInfo(adapter) == null || bus < 1 || bus > 2)
					{
						return new CallResult(ResultCode.RC_INVALID_BUS_ID);
					}
					else
					{
						q = new TicketQueue(busId);
						busQueues.Add(busId, q);
					}
				}
			}
			// Runs outside the busQueues lock, so the shared dictionary is not held while the
			// queue updates itself.
			q.QueueUser(sender, out queuePosition);
			return new CallResult(ResultCode.RC_SUCCESS);
		}

		internal CallResult ReleaseBus(UserSession sender, string busId)
		{
			TicketQueue q = null;
			lock (busQueues)
			{
				if (!busQueues.TryGetValue(busId, out q))
				{
					return new CallResult(ResultCode.RC_INVALID_BUS_ID);
				}
			}

			q.DequeueUser(sender);
			return new CallResult(ResultCode.RC_SUCCESS);
		}

		internal CallResult Send(UserSession sender, string busId, byte[] data)
		{
			TicketQueue q = null;
			lock (busQueues)
			{
				if (!busQueues.TryGetValue(busId, out q))
				{
					return new CallResult(ResultCode.RC_INVALID_BUS_ID);
				}
			}

			// The checks run in order: there must be a ticket; it must belong to the sender and be
			// activated; it must not have expired; and the bus must be connected. An expired
			// ticket also releases the sender from the queue.
			Ticket head = q.GetHead();
			if (head == null)
			{
				return new CallResult(ResultCode.RC_NO_TICKET);
			}
			else if (head.userSession != sender || !head.Activated)
			{
				return new CallResult(ResultCode.RC_ACCESS_DENIED);
			}
			else if (head.Expired)
			{
				ReleaseBus(sender, busId);
				return new CallResult(ResultCode.RC_NO_TICKET);
			}


			BusSession bs = null;
			lock (busSessions)
			{
				if (!busSessions.TryGetValue(head.Queue.BusId, out bs))
				{
					return new CallResult(ResultCode.RC_BUS_NOT_CONNECTED);
				}
			}
			try
			{
				// A transport failure is returned as a protocol error carrying the exception
				// message, not thrown.
				bs.SendData(data);
			}
			catch (Exception err)
			{
				return new CallResult(ResultCode.RC_PROTOCOL_ERROR, err.Message);
			}
			return new CallResult(ResultCode.RC_SUCCESS);
		}

		internal CallResult IsBusConnected(string busId, out bool IsConnected)
		{
			IsConnected = false;
			lock (busSessions)
			{
				// A bus counts as connected exactly when a ready session is registered under its
				// ID.
				if (busSessions.ContainsKey(busId))
				{
					IsConnected = true;
				}
			}
			return new CallResult(ResultCode.RC_SUCCESS);
		}

		internal CallResult EnumBuses(out string [] busIds, out bool [] conns)
		{
			List<string> ridList = new List<string>();
			List<bool> connsList = new List<bool>();
			lock (sqlConnection)
			using (SQLiteCommand qry = new SQLiteCommand("SELECT id FROM ads", sqlConnection))
			using (SQLiteDataReader sqlbusReader = qry.ExecuteReader())
			{
				while (sqlbusReader.Read())
				{
					var adsId = sqlbusReader[0].ToString();
					// Each adapter row yields buses 1 and 2. For example, adapters A and B give
					// A/1, A/2, B/1 and B/2. IsBusConnected always returns success, so all of them
					// are listed.
					for (int bus = 1; bus <= 2; ++bus)
					{
						var busId = string.Format("{0}/{1}", adsId, bus);
						bool isBusConnected;
						if (IsBusConnected(busId, out isBusConnected).result == ResultCode.RC_SUCCESS)
						{
							ridList.Add(busId);
							connsList.Add(isBusConnected);
						}
					}
				}
				sqlbusReader.Close();
			}
			busIds = ridList.ToArray();
			conns = connsList.ToArray();
			return new CallResult(ResultCode.RC_SUCCESS);
		}

		private BusSession findAdapter(string adapterId)
		{
			lock (busSessions)
			{
				foreach (var entry in busSessions)
				{
					// Returns the first session whose AdapterId matches. When several match,
					// dictionary order decides which one is returned.
					if (entry.Value.AdapterId ==  adapterId)
					{
						return entry.Value;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// This is async void, so the control caller gets no result. Failures are only logged, and
		/// an adapter with no session is silently skipped.
		/// </summary>
		async void IRadiusControl.AdapterUpgradeFirmware(string adapterId, string hexFilename)
		{
			try
			{
				var bs = findAdapter(adapterId);
				if (bs != null)
				{
					using (var fileStream = FirmwarePreparer.GetFirmwareStream(hexFilename))
					{
						await bs.UpgradeFirmware(fileStream);
					}
				}
			}
			catch (Exception err)
			{
				logger.Error("ошибка обновления встроенного ПО адаптера '{0}': {1}", adapterId, err.Message);
			}
		}

		async void IRadiusControl.AdapterReset(string adapterId)
		{
			var bs = findAdapter(adapterId);
			if (bs != null)
			{
				// Does nothing when no session of this adapter is connected.
				await bs.ResetAdapter();
			}
		}

		void IRadiusControl.Keepalive()
		{
		}

	}


	class UserValidator : UserNamePasswordValidator
	{
		public override void Validate(string userName, string password)
		{
			UserInfo ui = Program.server.GetUserInfo(userName);
			// Login fails when no user row matches or when the stored password string differs. The
			// thrown token exception makes WCF reject the caller.
			if (ui == null || ui.password != password)
			{
				throw new System.IdentityModel.Tokens.SecurityTokenValidationException("ошибка авторизации");
			}
		}
	}

}
