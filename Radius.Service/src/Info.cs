using System;

namespace Radius.Service
{
	/// <summary>
	/// Учётная запись пользователя (таблица user).
	/// </summary>
	class UserInfo
	{
		public string id;
		public string password;
	}

	/// <summary>
	/// Учётная запись и сведения об адаптере (таблица ads).
	/// </summary>
	class AdsInfo
	{
		public string id;
		public string password;
		/// <summary>
		/// Хеш параметров конфигурации, сообщённый адаптером в HELLO.
		/// </summary>
		public int settingsHash;
		/// <summary>
		/// Описание типа адаптера.
		/// </summary>
		public string typeDesc;
		/// <summary>
		/// Заводской номер (нет, пока параметры не прочитаны).
		/// </summary>
		public int? serialNo;
		/// <summary>
		/// Код изготовителя.
		/// </summary>
		public int mfgCode;
		public DateTime lastSeen;
		/// <summary>
		/// Состояние ключа защиты.
		/// </summary>
		public string protectionSwitchState;
		/// <summary>
		/// Состояние ключа "Загрузка".
		/// </summary>
		public string bootSwitchState;
	}
}
