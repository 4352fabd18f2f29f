using System;
using System.Collections;
using System.IO;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Base of the decode buffers: reads the message octet by octet from a stream (a byte array
	/// is read through a MemoryStream), counts the octets read, and can go back to a mark on any
	/// stream, because the octets read after Mark are kept until Reset plays them again.
	/// </summary>
	public abstract class Asn1DecodeBuffer : Asn1MessageBuffer
	{
		protected internal Stream mInputStream;
		/// <summary>
		/// Octets read so far. Reset puts it back to its value at Mark.
		/// </summary>
		protected internal int mByteCount;
		private short mTypeCode;

		/// <summary>
		/// Octets read since Mark, or null when no mark is set.
		/// </summary>
		private MemoryStream mMarkData;
		private int mMarkByteCount;
		/// <summary>
		/// Octets given back by Reset; they are read again before the stream.
		/// </summary>
		private byte[] mReplay;
		private int mReplayIndex;
		private ArrayList mCaptureBufferList;

		protected Asn1DecodeBuffer(Stream inputStream)
		{
			Init(inputStream);
		}

		protected Asn1DecodeBuffer(byte[] msgdata)
		{
			Init(new MemoryStream(msgdata, false));
		}

		private void Init(Stream inputStream)
		{
			mInputStream = inputStream;
			mByteCount = 0;
			mMarkData = null;
			mReplay = null;
			mReplayIndex = 0;
		}

		/// <summary>
		/// From now on every octet read is also written to buffer.
		/// </summary>
		public virtual void AddCaptureBuffer(MemoryStream buffer)
		{
			if (mCaptureBufferList == null)
				mCaptureBufferList = new ArrayList();
			mCaptureBufferList.Add(buffer);
		}

		public virtual void RemoveCaptureBuffer(MemoryStream buffer)
		{
			if (mCaptureBufferList != null)
				mCaptureBufferList.Remove(buffer);
		}

		public override Stream GetInputStream()
		{
			return mInputStream;
		}

		/// <summary>
		/// Remembers the current position; Reset comes back to it. A new Mark replaces the old one.
		/// </summary>
		public virtual void Mark()
		{
			mMarkData = new MemoryStream();
			mMarkByteCount = mByteCount;
		}

		/// <summary>
		/// Reads the next octet.
		/// </summary>
		/// <returns>The octet (0 to 255), or -1 at the end of the data.</returns>
		public virtual int Read()
		{
			int b;
			if (mReplay != null)
			{
				b = mReplay[mReplayIndex++];
				if (mReplayIndex == mReplay.Length)
					mReplay = null;
			}
			else
			{
				b = mInputStream.ReadByte();
				if (b < 0)
					return -1;
			}
			mByteCount++;
			if (mMarkData != null)
				mMarkData.WriteByte((byte) b);
			if (mCaptureBufferList != null)
			{
				foreach (MemoryStream capture in mCaptureBufferList)
					capture.WriteByte((byte) b);
			}
			return b;
		}

		/// <summary>
		/// Reads nbytes octets into buffer at offset.
		/// </summary>
		/// <returns>nbytes.</returns>
		/// <exception cref="Asn1EndOfBufferException">The data ends first.</exception>
		public virtual int Read(byte[] buffer, int offset, int nbytes)
		{
			for (int i = 0; i < nbytes; i++)
			{
				int b = Read();
				if (b < 0)
					throw new Asn1EndOfBufferException(this);
				buffer[offset + i] = (byte) b;
			}
			return nbytes;
		}

		/// <summary>
		/// The next octet as used by integer decoding, -1 at the end of the data. Buffers that
		/// read bit fields return the next 8 bits instead.
		/// </summary>
		public virtual int ReadByte()
		{
			return Read();
		}

		/// <summary>
		/// Goes back to the position of the last Mark, so the octets read since are read again.
		/// The mark stays set. Without a mark this does nothing.
		/// </summary>
		public virtual void Reset()
		{
			if (mMarkData == null)
				return;
			byte[] marked = mMarkData.ToArray();
			int pending = (mReplay == null) ? 0 : mReplay.Length - mReplayIndex;
			if (marked.Length + pending > 0)
			{
				byte[] replay = new byte[marked.Length + pending];
				Array.Copy(marked, 0, replay, 0, marked.Length);
				if (pending > 0)
					Array.Copy(mReplay, mReplayIndex, replay, marked.Length, pending);
				mReplay = replay;
				mReplayIndex = 0;
			}
			mByteCount = mMarkByteCount;
			mMarkData = new MemoryStream();
		}

		/// <summary>
		/// Starts reading a new message from length octets of msgdata at offset.
		/// </summary>
		public virtual void SetInputStream(byte[] msgdata, int offset, int length)
		{
			Init(new MemoryStream(msgdata, offset, length, false));
		}

		/// <summary>
		/// Reads and drops up to nbytes octets.
		/// </summary>
		/// <returns>The number of octets skipped, less than nbytes at the end of the data.</returns>
		public virtual long Skip(long nbytes)
		{
			long count = 0;
			while (count < nbytes && Read() >= 0)
				count++;
			return count;
		}

		/// <summary>
		/// The octets read so far; decode errors report it as the offset.
		/// </summary>
		public virtual int ByteCount
		{
			get
			{
				return mByteCount;
			}
		}

		/// <summary>
		/// The type code (universal tag number or a runtime code such as 99 for an open type)
		/// of the value decoded last.
		/// </summary>
		public virtual short TypeCode
		{
			get
			{
				return mTypeCode;
			}
			set
			{
				mTypeCode = value;
			}
		}
	}
}
