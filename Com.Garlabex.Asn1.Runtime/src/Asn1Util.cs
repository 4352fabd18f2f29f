using System;
using System.Collections;
using System.Text;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Small helpers used by the buffers and generated code.
	/// </summary>
	public class Asn1Util
	{
		/// <summary>
		/// Copies the items of collection into array from index 0; the array must be big enough.
		/// </summary>
		public static void ToArray(ICollection collection, Array array)
		{
			collection.CopyTo(array, 0);
		}

		/// <summary>
		/// Two lowercase hex digits, for example "0a".
		/// </summary>
		public static String ToHexString(byte b)
		{
			return b.ToString("x2");
		}

		/// <summary>
		/// The octets in hex separated by spaces, for example "30 03 02".
		/// </summary>
		public static String ToHexString(byte[] b, int offset, int count)
		{
			StringBuilder sb = new StringBuilder(count * 3);
			for (int i = 0; i < count; i++)
			{
				if (i > 0)
					sb.Append(' ');
				sb.Append(ToHexString(b[offset + i]));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Unsigned right shift: zeros come in from the left, whatever the sign.
		/// </summary>
		public static long URShift(long number, int bits)
		{
			return (long) ((ulong) number >> bits);
		}
	}
}
