using System;
using System.Net;
using System.Runtime.Serialization;

namespace Radius.Service
{
	/// <summary>
	/// Событие сервера для клиента управления.
	/// </summary>
	[DataContract]
	[KnownType(typeof(evtBusSessionReady))]
	[KnownType(typeof(evtAdsSessionEnded))]
	[KnownType(typeof(evtUserSessionReady))]
	[KnownType(typeof(evtUserSessionEnded))]
	[KnownType(typeof(evtLogEntry))]
	public class ServerEvent
	{
	}

	/// <summary>
	/// Сессия (шины или пользователя), готовая к работе.
	/// </summary>
	[DataContract]
	[KnownType(typeof(evtBusSessionReady))]
	[KnownType(typeof(evtUserSessionReady))]
	public class evtSession : ServerEvent
	{
		/// <summary>
		/// Время установления соединения.
		/// </summary>
		[DataMember]
		public DateTime connectedSince;
	}

	/// <summary>
	/// Шина адаптера подключена и прошла аутентификацию.
	/// </summary>
	[DataContract]
	public class evtBusSessionReady : evtSession
	{
		[DataMember]
		public string id;
		[DataMember]
		public string typeDescription;
		[DataMember]
		public int busId;
		[DataMember]
		public IPEndPoint peer;
		[DataMember]
		public int serialNo;
		[DataMember]
		public string protSwState;
		[DataMember]
		public string bootSwState;
	}

	/// <summary>
	/// Сессия шины адаптера завершена.
	/// </summary>
	[DataContract]
	public class evtAdsSessionEnded : ServerEvent
	{
		[DataMember]
		public string adapterId;
		[DataMember]
		public int busId;
	}

	/// <summary>
	/// Пользователь подключился.
	/// </summary>
	[DataContract]
	public class evtUserSessionReady : evtSession
	{
		[DataMember]
		public int sessionId;
		[DataMember]
		public string userId;
	}

	/// <summary>
	/// Пользователь отключился.
	/// </summary>
	[DataContract]
	public class evtUserSessionEnded : ServerEvent
	{
		[DataMember]
		public int sessionId;
	}

	/// <summary>
	/// Запись журнала (NLog).
	/// </summary>
	[DataContract]
	public class evtLogEntry : ServerEvent
	{
		[DataMember]
		public string timestamp;
		[DataMember]
		public string entity;
		[DataMember]
		public string level;
		[DataMember]
		public string message;
	}
}
