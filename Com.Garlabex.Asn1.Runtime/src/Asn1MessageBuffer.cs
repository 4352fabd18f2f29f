using System;
using System.IO;
using System.Text;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Common base of the encode and decode buffers.
	/// </summary>
	public abstract class Asn1MessageBuffer
	{
		/// <summary>
		/// A stream over the message: the encoded bytes for an encode buffer, the input for a
		/// decode buffer.
		/// </summary>
		public abstract Stream GetInputStream();

		/// <summary>
		/// Prints a hex and text dump of the stream to standard output, 16 octets a line.
		/// </summary>
		public static void HexDump(Stream inputStream)
		{
			HexDump(inputStream, Console.Out);
		}

		/// <summary>
		/// Writes the dump of the stream to outs. Each line holds the octets in hex, then the same
		/// octets as text, where octets outside 32..126 show as '.'.
		/// </summary>
		protected internal static void HexDump(Stream inputStream, TextWriter outs)
		{
			StringBuilder hex = new StringBuilder(48);
			StringBuilder text = new StringBuilder(16);
			int b;
			while ((b = inputStream.ReadByte()) != -1)
			{
				hex.Append(Asn1Util.ToHexString((byte) b));
				hex.Append(' ');
				text.Append((b >= 32 && b < 127) ? (char) b : '.');
				if (text.Length == 16)
				{
					outs.WriteLine(hex + " " + text);
					hex.Length = 0;
					text.Length = 0;
				}
			}
			if (text.Length > 0)
			{
				// A short last line is padded so its text column lines up with full lines.
				outs.WriteLine(hex.ToString().PadRight(48) + " " + text);
			}
			outs.Flush();
		}
	}
}
