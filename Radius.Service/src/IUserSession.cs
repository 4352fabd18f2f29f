using System;
using System.ServiceModel;

namespace Radius.Service
{
	/// <summary>
	/// Служба пользователей: доступ к шинам RS-485 адаптеров через очередь.
	/// </summary>
	[ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(IUserSessionCallback))]
	public interface IUserSession
	{
		/// <summary>
		/// Список шин всех адаптеров и их состояние подключения.
		/// </summary>
		[OperationContract]
		CallResult EnumBuses(out string[] busIds, out bool[] conns);

		/// <summary>
		/// Подключена ли шина.
		/// </summary>
		[OperationContract]
		CallResult IsBusConnected(string busId, out bool isConnected);

		/// <summary>
		/// Постановка в очередь на шину; position - место в очереди (0 - шина выдана).
		/// </summary>
		[OperationContract]
		CallResult QueueUserBusRequest(string busId, out int position);

		/// <summary>
		/// Освобождение шины или выход из очереди.
		/// </summary>
		[OperationContract]
		CallResult ReleaseBus(string busId);

		/// <summary>
		/// Передача данных в шину (только владельцу шины).
		/// </summary>
		[OperationContract]
		CallResult Send(string busId, byte[] data);
	}

	/// <summary>
	/// Обратный вызов клиента службы пользователей.
	/// </summary>
	public interface IUserSessionCallback
	{
		/// <summary>
		/// Данные, принятые из шины.
		/// </summary>
		[OperationContract(IsOneWay = true)]
		void OnData(string busId, byte[] data);
	}
}
