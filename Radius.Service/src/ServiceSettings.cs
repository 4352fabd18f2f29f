using System;

namespace Radius.Service
{
	/// <summary>
	/// Сетевые параметры службы: интерфейсы и порты для пользователей и для устройств.
	/// </summary>
	public class ServiceSettings
	{
		/// <summary>
		/// Значение интерфейса, означающее "слушать на всех сетевых интерфейсах".
		/// </summary>
		public static readonly string AllInterfacesText = "все интерфейсы";

		/// <summary>
		/// IP-адрес интерфейса службы пользователей или AllInterfacesText.
		/// </summary>
		public string ServiceInterface { get; set; }
		/// <summary>
		/// TCP-порт службы пользователей.
		/// </summary>
		public decimal ServicePort { get; set; }
		/// <summary>
		/// IP-адрес интерфейса для подключения устройств или AllInterfacesText.
		/// </summary>
		public string AdsInterface { get; set; }
		/// <summary>
		/// TCP-порт для подключения устройств.
		/// </summary>
		public decimal AdsPort { get; set; }

		/// <summary>
		/// Параметры из конфигурации программы (Properties.Settings).
		/// </summary>
		public ServiceSettings()
		{
			Properties.Settings stored = Properties.Settings.Default;
			ServiceInterface = stored.ServiceInterface;
			ServicePort = stored.ServicePort;
			AdsInterface = stored.AdsInterface;
			AdsPort = stored.AdsPort;
		}
	}
}
