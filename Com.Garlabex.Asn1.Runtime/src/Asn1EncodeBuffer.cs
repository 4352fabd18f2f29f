using System;
using System.IO;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Base of the encode buffers. The BER buffers fill mData from the end towards the start; the
	/// PER buffer fills it from the start. Either way the array grows by mSizeIncrement octets (at
	/// least) when it runs out of room.
	/// </summary>
	public abstract class Asn1EncodeBuffer : Asn1MessageBuffer
	{
		/// <summary>
		/// Default initial size and growth step of the buffer, in octets.
		/// </summary>
		private const int DEFAULT_BUFFER_SIZE = 1024;

		protected internal byte[] mData;
		/// <summary>
		/// Write position in mData. Its meaning belongs to the derived buffer: the next free
		/// octet for BER (moving down), the last written octet for PER (moving up).
		/// </summary>
		protected internal int mByteIndex;
		protected internal int mSizeIncrement;

		protected Asn1EncodeBuffer() : this(DEFAULT_BUFFER_SIZE)
		{
		}

		/// <param name="sizeIncrement">
		/// Initial size and least growth step of the buffer.
		/// </param>
		protected Asn1EncodeBuffer(int sizeIncrement)
		{
			mSizeIncrement = sizeIncrement;
			mData = new byte[mSizeIncrement];
			mByteIndex = 0;
		}

		/// <summary>
		/// Makes room for bytesRequired more octets after mByteIndex, for a buffer that fills
		/// from the start. The array grows by mSizeIncrement, or by more if that is not enough.
		/// </summary>
		protected internal virtual void CheckSize(int bytesRequired)
		{
			if (mByteIndex + bytesRequired > mData.Length)
			{
				int extra = Math.Max(mSizeIncrement, mByteIndex + bytesRequired - mData.Length);
				byte[] newData = new byte[mData.Length + extra];
				Array.Copy(mData, 0, newData, 0, mData.Length);
				mData = newData;
			}
		}

		public abstract void Copy(byte value);

		public abstract void Copy(byte[] value);

		/// <summary>
		/// Prints a hex dump of the encoded message to standard output.
		/// </summary>
		public virtual void HexDump()
		{
			HexDump(GetInputStream());
		}

		/// <summary>
		/// Writes the variable name and a hex dump of the encoded message to outs.
		/// </summary>
		public virtual void BinDump(StreamWriter outs, String varName)
		{
			outs.WriteLine(varName);
			HexDump(GetInputStream(), outs);
		}

		/// <summary>
		/// Empties the buffer so it can be used for another message.
		/// </summary>
		public abstract void Reset();

		/// <summary>
		/// Writes the encoded message to outs.
		/// </summary>
		public abstract void Write(Stream outs);

		/// <summary>
		/// A copy of the encoded message, first octet first.
		/// </summary>
		public abstract byte[] MsgCopy
		{
			get;
		}

		/// <summary>
		/// The number of octets encoded so far.
		/// </summary>
		public abstract int MsgLength
		{
			get;
		}
	}
}
