using System;
using System.ServiceModel;

namespace Radius.Service
{
	/// <summary>
	/// Служба управления сервером (клиент оператора).
	/// </summary>
	[ServiceContract]
	[ServiceKnownType(typeof(evtBusSessionReady))]
	[ServiceKnownType(typeof(evtAdsSessionEnded))]
	[ServiceKnownType(typeof(evtUserSessionReady))]
	[ServiceKnownType(typeof(evtUserSessionEnded))]
	[ServiceKnownType(typeof(evtLogEntry))]
	public interface IRadiusControl
	{
		/// <summary>
		/// Подключение клиента управления.
		/// </summary>
		[OperationContract]
		void Connect();

		/// <summary>
		/// Поддержание соединения.
		/// </summary>
		[OperationContract]
		void Keepalive();

		/// <summary>
		/// Выдаёт накопленные события (сессии, записи журнала) и удаляет их из очереди.
		/// </summary>
		[OperationContract]
		ServerEvent[] FetchEvents();

		/// <summary>
		/// Текущие сессии шин и пользователей.
		/// </summary>
		[OperationContract]
		evtSession[] SubscribeSessions();

		/// <summary>
		/// Отключение шины адаптера.
		/// </summary>
		[OperationContract]
		void KickBus(string adsId, int busNo);

		/// <summary>
		/// Отключение пользователя.
		/// </summary>
		[OperationContract]
		void KickUser(int sessionId);

		/// <summary>
		/// Обновление встроенного ПО адаптера из файла; результат пишется в журнал.
		/// </summary>
		[OperationContract(IsOneWay = true)]
		void AdapterUpgradeFirmware(string adapterId, string hexFilename);

		/// <summary>
		/// Перезапуск адаптера; результат пишется в журнал.
		/// </summary>
		[OperationContract(IsOneWay = true)]
		void AdapterReset(string adapterId);
	}
}
