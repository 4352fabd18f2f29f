using System;
using System.IO;
using System.Text;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Encode buffer for the Basic Encoding Rules (BER). The buffer fills from the end towards
	/// the start: a value's contents are written first, then the tag and length are put in front
	/// of them once the contents length is known. So the elements of a SEQUENCE are encoded last
	/// to first, and MsgCopy returns the message in order.
	/// </summary>
	public class Asn1BerEncodeBuffer : Asn1EncodeBuffer
	{
		/// <summary>
		/// mByteIndex is the next free octet, one below the first encoded octet. It starts at the
		/// last octet of the array.
		/// </summary>
		public Asn1BerEncodeBuffer() : base()
		{
			mByteIndex = mSizeIncrement - 1;
		}

		/// <param name="sizeIncrement">
		/// Initial size and least growth step of the buffer.
		/// </param>
		public Asn1BerEncodeBuffer(int sizeIncrement) : base(sizeIncrement)
		{
			mByteIndex = mSizeIncrement - 1;
		}

		/// <summary>
		/// Makes room for bytesRequired more octets in front of the encoded ones. A larger array
		/// is made and the encoded octets are moved to its end.
		/// </summary>
		protected internal override void CheckSize(int bytesRequired)
		{
			if (bytesRequired > mByteIndex + 1)
			{
				int extra = Math.Max(mSizeIncrement, bytesRequired - (mByteIndex + 1));
				int used = MsgLength;
				byte[] newData = new byte[mData.Length + extra];
				Array.Copy(mData, mByteIndex + 1, newData, newData.Length - used, used);
				mData = newData;
				mByteIndex += extra;
			}
		}

		public override void Copy(byte value)
		{
			CheckSize(1);
			mData[mByteIndex--] = value;
		}

		public override void Copy(byte[] value)
		{
			CheckSize(value.Length);
			mByteIndex -= value.Length;
			Array.Copy(value, 0, mData, mByteIndex + 1, value.Length);
		}

		/// <summary>
		/// Copies a string, one octet per character (its low 8 bits).
		/// </summary>
		public virtual void Copy(String value)
		{
			int length = value.Length;
			CheckSize(length);
			for (int i = length - 1; i >= 0; i--)
			{
				mData[mByteIndex--] = (byte) value[i];
			}
		}

		/// <summary>
		/// Encodes the contents octets of an INTEGER: the shortest two's complement form, most
		/// significant octet first. For example 127 gives 7F, 128 gives 00 80 and -129 gives
		/// FF 7F.
		/// </summary>
		/// <returns>The number of octets written.</returns>
		public virtual int EncodeIntValue(long ivalue)
		{
			int length = 0;
			long temp = ivalue;
			byte lb;
			do
			{
				lb = (byte) temp;
				Copy(lb);
				length++;
				temp >>= 8;
				// Done when the rest is only sign extension of the octet just written.
			}
			while (!((temp == 0 && (lb & 0x80) == 0) || (temp == -1 && (lb & 0x80) != 0)));
			return length;
		}

		/// <summary>
		/// Encodes a length: short form below 128, long form (0x80 + count, then the octets)
		/// from 128 up, or 0x80 for the indefinite length -9999.
		/// </summary>
		/// <returns>The number of octets written.</returns>
		public virtual int EncodeLength(int length)
		{
			if (length == Asn1Status.INDEFLEN)
			{
				Copy((byte) 0x80);
				return 1;
			}
			if (length < 0)
			{
				throw new Asn1InvalidLengthException();
			}
			if (length < 128)
			{
				Copy((byte) length);
				return 1;
			}
			int count = 0;
			for (int temp = length; temp > 0; temp >>= 8)
			{
				Copy((byte) temp);
				count++;
			}
			Copy((byte) (0x80 | count));
			return count + 1;
		}

		/// <summary>
		/// Encodes the identifier octets of a tag. Numbers below 31 fit in the first octet;
		/// larger ones put 31 there and follow it with the number in base 128, most significant
		/// group first, every group but the last with bit 8 set.
		/// </summary>
		/// <returns>The number of octets written.</returns>
		public virtual int EncodeTag(Asn1Tag tag)
		{
			byte first = (byte) (tag.mClass | tag.mForm);
			if (tag.mIDCode < 31)
			{
				Copy((byte) (first | tag.mIDCode));
				return 1;
			}
			int count = 0;
			int id = tag.mIDCode;
			do
			{
				Copy((byte) ((id & 0x7F) | (count == 0 ? 0 : 0x80)));
				id = (int) ((uint) id >> 7);
				count++;
			}
			while (id != 0);
			Copy((byte) (first | 0x1F));
			return count + 1;
		}

		/// <summary>
		/// Puts the tag and length in front of contents already encoded.
		/// </summary>
		/// <returns>The number of octets written.</returns>
		public virtual int EncodeTagAndLength(Asn1Tag tag, int length)
		{
			int count = EncodeLength(length);
			return count + EncodeTag(tag);
		}

		public override Stream GetInputStream()
		{
			return new MemoryStream(mData, mByteIndex + 1, MsgLength, false);
		}

		/// <summary>
		/// True for BER; the DER buffer returns false.
		/// </summary>
		public virtual bool isBER()
		{
			return true;
		}

		public override void Reset()
		{
			mByteIndex = mData.Length - 1;
		}

		/// <summary>
		/// The number of bits of a BIT STRING to encode. BER keeps every bit; DER drops the
		/// trailing zero bits.
		/// </summary>
		public virtual int TrimBitString(Asn1BitString bitstr)
		{
			return bitstr.numbits;
		}

		/// <summary>
		/// The encoded message in hex, for example "020105".
		/// </summary>
		public override String ToString()
		{
			StringBuilder str = new StringBuilder();
			for (int i = mByteIndex + 1; i < mData.Length; i++)
			{
				str.Append(Asn1Util.ToHexString(mData[i]));
			}
			return str.ToString();
		}

		public override void Write(Stream outs)
		{
			outs.Write(mData, mByteIndex + 1, MsgLength);
		}

		public override byte[] MsgCopy
		{
			get
			{
				byte[] msg = new byte[MsgLength];
				Array.Copy(mData, mByteIndex + 1, msg, 0, msg.Length);
				return msg;
			}
		}

		public override int MsgLength
		{
			get
			{
				return mData.Length - mByteIndex - 1;
			}
		}
	}
}
