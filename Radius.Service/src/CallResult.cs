using System;
using System.Runtime.Serialization;

namespace Radius.Service
{
	/// <summary>
	/// Код результата вызова службы пользователей.
	/// </summary>
	[DataContract]
	public enum ResultCode
	{
		[EnumMember]
		RC_SUCCESS = 0,
		[EnumMember]
		RC_INVALID_BUS_ID,
		[EnumMember]
		RC_NO_TICKET,
		[EnumMember]
		RC_ACCESS_DENIED,
		[EnumMember]
		RC_BUS_NOT_CONNECTED,
		[EnumMember]
		RC_PROTOCOL_ERROR
	}

	/// <summary>
	/// Результат вызова службы пользователей.
	/// </summary>
	[DataContract]
	public class CallResult
	{
		[DataMember]
		public ResultCode result;
		/// <summary>
		/// Пояснение к ошибке (может отсутствовать).
		/// </summary>
		[DataMember]
		public string message;

		public CallResult(ResultCode result)
		{
			this.result = result;
		}

		public CallResult(ResultCode result, string message)
		{
			this.result = result;
			this.message = message;
		}
	}
}
