using System;

namespace Radius.Service.Checksums
{
	/// <summary>
	/// CRC-32 (IEEE 802.3, полином 0xEDB88320 в отражённой форме, начальное значение и финальный XOR 0xFFFFFFFF).
	/// </summary>
	public class Crc32
	{
		static readonly uint[] table = makeTable();

		uint crc;

		/// <summary>
		/// Текущее значение контрольной суммы всех переданных в Update байтов.
		/// </summary>
		public long Value
		{
			get { return crc; }
		}

		/// <summary>
		/// Добавляет count байтов буфера, начиная с offset.
		/// </summary>
		public void Update(byte[] buf, int offset, int count)
		{
			uint c = crc ^ 0xFFFFFFFF;
			for (int i = offset; i < offset + count; i++)
			{
				c = table[(c ^ buf[i]) & 0xFF] ^ (c >> 8);
			}
			crc = c ^ 0xFFFFFFFF;
		}

		static uint[] makeTable()
		{
			uint[] result = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
				{
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				}
				result[n] = c;
			}
			return result;
		}
	}
}
