using System;
using System.Collections.Generic;

namespace Radius.Service
{
	/// <summary>
	/// Выделяет из потока байтов целые элементы BER (тег, длина, содержимое) и передаёт каждый обработчику.
	/// Тег любой длины, длина только определённая (краткая или длинная форма).
	/// </summary>
	public class AsnStreamReader
	{
		readonly Action<byte[]> onElement;
		readonly List<byte> pending = new List<byte>();

		/// <param name="onElement">обработчик целого элемента; его исключения передаются вызвавшему Process</param>
		public AsnStreamReader(Action<byte[]> onElement)
		{
			this.onElement = onElement;
		}

		/// <summary>
		/// Принимает очередную порцию байтов потока; каждый завершённый элемент передаётся обработчику.
		/// </summary>
		public void Process(byte[] buffer, int offset, int count)
		{
			for (int i = offset; i < offset + count; i++)
			{
				pending.Add(buffer[i]);
			}
			int elementLength;
			while ((elementLength = completeElementLength()) > 0)
			{
				byte[] element = pending.GetRange(0, elementLength).ToArray();
				pending.RemoveRange(0, elementLength);
				onElement(element);
			}
		}

		/// <summary>
		/// Длина первого элемента в буфере, если он принят целиком, иначе 0.
		/// </summary>
		int completeElementLength()
		{
			int pos = 0;
			if (pending.Count == 0)
			{
				return 0;
			}
			// идентификатор: при номере тега 31 далее следуют октеты номера, пока старший бит равен 1
			if ((pending[pos++] & 0x1F) == 0x1F)
			{
				do
				{
					if (pos >= pending.Count)
					{
						return 0;
					}
				} while ((pending[pos++] & 0x80) != 0);
			}
			if (pos >= pending.Count)
			{
				return 0;
			}
			// длина
			int first = pending[pos++];
			long contentLength;
			if (first < 0x80)
			{
				contentLength = first;
			}
			else
			{
				int lengthOctets = first & 0x7F;
				if (lengthOctets == 0)
				{
					throw new FormatException("неопределённая длина элемента не поддерживается");
				}
				if (lengthOctets > 4)
				{
					throw new FormatException("слишком большая длина элемента");
				}
				if (pos + lengthOctets > pending.Count)
				{
					return 0;
				}
				contentLength = 0;
				for (int i = 0; i < lengthOctets; i++)
				{
					contentLength = (contentLength << 8) | pending[pos++];
				}
				if (contentLength > int.MaxValue - pos)
				{
					throw new FormatException("слишком большая длина элемента");
				}
			}
			long total = pos + contentLength;
			return total <= pending.Count ? (int)total : 0;
		}
	}
}
