using System;
using System.IO;

namespace Radius.Service
{
	/// <summary>
	/// Подготовка образа встроенного ПО для передачи адаптеру.
	/// </summary>
	static class FirmwarePreparer
	{
		/// <summary>
		/// Возвращает содержимое файла как поток с произвольным доступом.
		/// </summary>
		public static Stream GetFirmwareStream(string file)
		{
			return new MemoryStream(File.ReadAllBytes(file));
		}
	}
}
