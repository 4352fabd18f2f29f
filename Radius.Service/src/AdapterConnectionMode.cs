using System;

namespace Radius.Service
{
	/// <summary>
	/// Режим обработки данных, принятых от адаптера.
	/// </summary>
	enum AdapterConnectionMode
	{
		/// <summary>
		/// Обмен контейнерами ASN.1 (подключение, обновление ПО).
		/// </summary>
		AsnDecoder,
		/// <summary>
		/// Прозрачная передача данных шины пользователю.
		/// </summary>
		RawStream
	}
}
