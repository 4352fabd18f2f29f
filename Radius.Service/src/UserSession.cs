/*
 * Serves one authenticated user's WCF session. The constructor takes a unique id, the caller's
 * identity and callback channel, hooks the close and fault events, and registers the session with
 * Program.server. Each IUserSession operation is passed on to Program.server together with this
 * session. A successful Send records a per-bus time in lastSend, and Ticket.Expired reads it
 * through LastSend to extend the lease. Disconnect closes the channel, and channelClosed reports
 * the end to the server only once, however many close events arrive.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;

namespace Radius.Service
{
	/// <summary>
	/// Сессия пользователя службы пользователей (один экземпляр на сессию WCF).
	/// </summary>
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
	public class UserSession : IUserSession
	{
		/// <summary>
		/// Shared by all sessions and incremented atomically, so sessions built at the same time
		/// still get distinct ids starting at 1.
		/// </summary>
		static int lastId;

		readonly IUserSessionCallback callback;
		readonly IContextChannel channel;
		readonly DateTime connectedSince = DateTime.Now;
		/// <summary>
		/// ConcurrencyMode.Multiple lets Send and ticket expiry checks run on different threads, so
		/// every access to this dictionary takes its lock.
		/// </summary>
		readonly Dictionary<string, DateTime> lastSend = new Dictionary<string, DateTime>();
		/// <summary>
		/// Starts at 0 and becomes 1 on the first close notification.
		/// </summary>
		int ended;

		/// <summary>
		/// Уникальный номер сессии.
		/// </summary>
		public int Id { get; private set; }

		/// <summary>
		/// Имя пользователя, прошедшего проверку.
		/// </summary>
		public string UserId { get; private set; }

		public UserSession()
		{
			Id = Interlocked.Increment(ref lastId);
			if (ServiceSecurityContext.Current != null)
			{
				UserId = ServiceSecurityContext.Current.PrimaryIdentity.Name;
			}
			// Outside a WCF call there is no context, so callback and channel stay null: OnData
			// then does nothing, and Disconnect ends the session directly.
			OperationContext context = OperationContext.Current;
			if (context != null)
			{
				callback = context.GetCallbackChannel<IUserSessionCallback>();
				channel = context.Channel;
				channel.Closed += channelClosed;
				channel.Faulted += channelClosed;
				context.InstanceContext.Closed += channelClosed;
			}
			Program.server.onUserSessionReady(this);
		}

		/// <summary>
		/// Событие подключения пользователя.
		/// </summary>
		internal evtUserSessionReady AsEvent
		{
			get { return new evtUserSessionReady { sessionId = Id, userId = UserId, connectedSince = connectedSince }; }
		}

		/// <summary>
		/// Отключает пользователя: закрывает канал его сессии.
		/// </summary>
		internal void Disconnect()
		{
			if (channel == null)
			{
				channelClosed(this, EventArgs.Empty);
				return;
			}
			try
			{
				// Waits at most 5 seconds for a graceful close; on timeout or error the channel is
				// aborted instead.
				channel.Close(TimeSpan.FromSeconds(5));
			}
			catch (Exception)
			{
				channel.Abort();
			}
		}

		void channelClosed(object sender, EventArgs e)
		{
			// Close, Faulted and the instance context's Closed can each fire, and only the call
			// that swaps 0 to 1 notifies the server.
			if (Interlocked.Exchange(ref ended, 1) == 0)
			{
				Program.server.onUserSessionEnded(this);
			}
		}

		/// <summary>
		/// Передаёт клиенту данные, принятые из шины, на которую у него билет.
		/// </summary>
		internal void OnData(Ticket ticket, byte[] data)
		{
			if (callback != null)
			{
				callback.OnData(ticket.Queue.BusId, data);
			}
		}

		/// <summary>
		/// Время последней успешной передачи пользователя в шину (DateTime.MinValue, если не было).
		/// </summary>
		internal DateTime LastSend(string busId)
		{
			DateTime time;
			lock (lastSend)
			{
				// With no send recorded, MinValue makes Ticket.Expired measure the lease from
				// activatedAt.
				return lastSend.TryGetValue(busId, out time) ? time : DateTime.MinValue;
			}
		}

		public CallResult EnumBuses(out string[] busIds, out bool[] conns)
		{
			return Program.server.EnumBuses(out busIds, out conns);
		}

		public CallResult IsBusConnected(string busId, out bool isConnected)
		{
			return Program.server.IsBusConnected(busId, out isConnected);
		}

		public CallResult QueueUserBusRequest(string busId, out int position)
		{
			return Program.server.QueueUserBusRequest(this, busId, out position);
		}

		public CallResult ReleaseBus(string busId)
		{
			return Program.server.ReleaseBus(this, busId);
		}

		public CallResult Send(string busId, byte[] data)
		{
			CallResult result = Program.server.Send(this, busId, data);
			// Only successful sends renew the lease, so a refused send does not keep a bus.
			if (result.result == ResultCode.RC_SUCCESS)
			{
				// передача продлевает срок билета
				lock (lastSend)
				{
					lastSend[busId] = DateTime.Now;
				}
			}
			return result;
		}
	}
}
