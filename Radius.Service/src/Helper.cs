using System;
using System.Net;
using System.ServiceModel;

namespace Radius.Service
{
	/// <summary>
	/// Общие параметры WCF для службы и её клиентов: привязки, адреса, имя сертификата.
	/// </summary>
	public static class Helper
	{
		/// <summary>
		/// Привязка службы управления: net.tcp без защиты, только на localhost.
		/// </summary>
		public static readonly NetTcpBinding controlBinding = new NetTcpBinding(SecurityMode.None);

		/// <summary>
		/// Адрес службы управления; порт берётся из настроек (ControlPort).
		/// </summary>
		public static Uri controlUri
		{
			get { return new Uri(string.Format("net.tcp://localhost:{0}/RadiusControl", Properties.Settings.Default.ControlPort)); }
		}

		/// <summary>
		/// Привязка службы пользователей: защита сообщений, пользователь проверяется по имени и паролю.
		/// </summary>
		public static readonly NetTcpBinding secureTcpUserServiceBinding = createSecureTcpUserServiceBinding();

		/// <summary>
		/// Имя (CN) сертификата службы пользователей, которое ожидают клиенты.
		/// </summary>
		public const string userServiceIdentityName = "NortatraRadius";

		/// <summary>
		/// Адрес службы пользователей на заданном интерфейсе и порту. Для 0.0.0.0 берётся localhost:
		/// Mono не принимает net.tcp://0.0.0.0, а на localhost слушает все интерфейсы.
		/// </summary>
		public static Uri GetServiceUri(string host, int port)
		{
			if (host == IPAddress.Any.ToString())
			{
				host = "localhost";
			}
			return new Uri(string.Format("net.tcp://{0}:{1}/RadiusUser", host, port));
		}

		static NetTcpBinding createSecureTcpUserServiceBinding()
		{
			NetTcpBinding binding = new NetTcpBinding(SecurityMode.Message);
			binding.Security.Message.ClientCredentialType = MessageCredentialType.UserName;
			return binding;
		}
	}
}
