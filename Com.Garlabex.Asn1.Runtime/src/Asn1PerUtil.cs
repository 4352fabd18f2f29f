/*
 * Converts a last-written byte index and a next-free-bit position into a total bit count.
 */
namespace Com.Garlabex.Asn1.Runtime
{
	public class Asn1PerUtil
	{
		public static int GetMsgBitCnt(int byteCount, int bitOffset)
		{
			// A negative offset means the byte at byteCount is full.
			if (bitOffset < 0)
			{
				// End of previous octet
				return ((byteCount + 1) * 8);
			}
			// Bits already used in the current byte, counting down from 7; for example, index 2
			// with offset 4 gives 16 + 3 = 19.
			int newBitOffset = (7 - bitOffset);
			return byteCount * 8 + newBitOffset;
		}
	}
}
