/*
 * Describes a PER message buffer: its input stream, alignment state, running bit count and trace
 * handler.
 */
using System.IO;
namespace Com.Garlabex.Asn1.Runtime
{
	public interface Asn1PerMessageBuffer
	{
		System.IO.Stream GetInputStream();
		bool IsAligned();
		void ByteAlign();
		int MsgBitCnt
		{
			get;
		}
		Asn1PerTraceHandler TraceHandler
		{
			get;
		}
	}
}
