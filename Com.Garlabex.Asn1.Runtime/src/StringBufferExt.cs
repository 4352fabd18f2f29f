using System;
using System.Text;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// StringBuilder helpers.
	/// </summary>
	public class StringBufferExt
	{
		/// <summary>
		/// Replaces the characters from start up to, not including, end (cut at the builder's
		/// length) with str.
		/// </summary>
		/// <returns>sb.</returns>
		public static StringBuilder Replace(StringBuilder sb, int start, int end, String str)
		{
			if (end > sb.Length)
				end = sb.Length;
			sb.Remove(start, end - start);
			sb.Insert(start, str);
			return sb;
		}
	}
}
