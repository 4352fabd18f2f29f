using System;
using System.Collections;
using System.IO;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// A BIT STRING of numbits bits held in mValue, bit 0 being the most significant bit of the
	/// first octet. In BER the contents are an octet giving the number of unused bits in the last
	/// octet (0 to 7), then the octets.
	/// </summary>
	[System.Serializable]
	public class Asn1BitString : Asn1Type
	{
		public static readonly Asn1Tag _TAG = new Asn1Tag(Asn1Tag.UNIV, Asn1Tag.PRIM, Asn1TagValue.BITSTRING);
		public int numbits;
		public byte[] mValue;

		/// <summary>
		/// An empty bit string.
		/// </summary>
		public Asn1BitString()
		{
			numbits = 0;
			mValue = null;
		}

		/// <summary>
		/// One bit per element, element 0 first.
		/// </summary>
		public Asn1BitString(bool[] bitValues)
		{
			Init(bitValues.Length);
			for (int i = 0; i < bitValues.Length; i++)
			{
				if (bitValues[i])
					SetBit(i);
			}
		}

		/// <summary>
		/// One bit per element of bitArray, element 0 first.
		/// </summary>
		public Asn1BitString(BitArray bitArray)
		{
			Init(bitArray.Length);
			for (int i = 0; i < bitArray.Length; i++)
			{
				if (bitArray[i])
					SetBit(i);
			}
		}

		/// <summary>
		/// A string of '0' and '1' characters, one bit each, first character first.
		/// </summary>
		/// <exception cref="Asn1Exception">Another character is found.</exception>
		public Asn1BitString(String value_)
		{
			Init(value_.Length);
			for (int i = 0; i < value_.Length; i++)
			{
				if (value_[i] == '1')
					SetBit(i);
				else if (value_[i] != '0')
					throw new Asn1Exception("Invalid character in bit string: " + value_[i]);
			}
		}

		/// <summary>
		/// Takes data as the value itself, not a copy.
		/// </summary>
		public Asn1BitString(int numbits_, byte[] data)
		{
			numbits = numbits_;
			mValue = data;
		}

		/// <summary>
		/// Decode the contents of the object from a BER encoded stream.
		/// </summary>
		/// <param name="buffer">
		/// Input buffer/stream containing the encoded message.
		/// </param>
		/// <param name="explicitTagging">
		/// Set to true if explicit tagging was declared for this value,
		/// false otherwise.
		/// </param>
		/// <param name="implicitLength">
		/// If implicit tagging, the length of the element.  Otherwise
		/// ignored.
		/// </param>
		public override void Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			int length = explicitTagging ? MatchTag(buffer, _TAG) : implicitLength;
			Asn1Tag lastTag = buffer.LastTag;
			if ((lastTag != null) && lastTag.Constructed)
			{
				// The contents are BIT STRING segments; all but the last are whole octets.
				MemoryStream octets = new MemoryStream();
				int bits = 0;
				Asn1BerDecodeContext context = new Asn1BerDecodeContext(buffer, length);
				while (!context.Expired())
				{
					Asn1BitString segment = new Asn1BitString();
					segment.Decode(buffer, true, 0);
					bits = (int) octets.Length * 8 + segment.numbits;
					octets.Write(segment.mValue, 0, segment.mValue.Length);
				}
				if (length == Asn1Status.INDEFLEN)
				{
					MatchTag(buffer, Asn1Tag.EOC);
				}
				mValue = octets.ToArray();
				numbits = bits;
			}
			else
			{
				// At least the unused-bits octet, and no unused bits without an octet to hold them.
				if (length < 1)
				{
					throw new Asn1InvalidLengthException();
				}
				int unused = buffer.Read();
				if (unused < 0)
				{
					throw new Asn1EndOfBufferException(buffer);
				}
				if (unused > 7 || (length == 1 && unused != 0))
				{
					throw new Asn1Exception(buffer, "Invalid unused bit count " + unused + " in BIT STRING");
				}
				mValue = new byte[length - 1];
				buffer.Read(mValue, 0, length - 1);
				numbits = (length - 1) * 8 - unused;
			}
			buffer.TypeCode = Asn1TagValue.BITSTRING;
		}

		/// <summary>
		/// Encode the contents of the object to a BER encoded stream. The unused bits of the last
		/// octet are written as zeros. A DER buffer first drops the trailing zero bits
		/// (TrimBitString).
		/// </summary>
		/// <param name="buffer">
		/// Encoding buffer.
		/// </param>
		/// <param name="explicitTagging">
		/// Set to true if explicit tagging is to be applied to this
		/// value, false for implicitly tagging.
		/// </param>
		public override int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging)
		{
			int nbits = buffer.TrimBitString(this);
			int nbytes = (nbits + 7) / 8;
			int unused = nbytes * 8 - nbits;
			for (int i = nbytes - 1; i >= 0; i--)
			{
				byte b = mValue[i];
				if (i == nbytes - 1)
				{
					b &= (byte) (0xFF << unused);
				}
				buffer.Copy(b);
			}
			buffer.Copy((byte) unused);
			int length = nbytes + 1;
			if (explicitTagging)
			{
				length += buffer.EncodeTagAndLength(_TAG, length);
			}
			return length;
		}

		/// <summary>
		/// The value of bit bitno (0 is the first bit).
		/// </summary>
		public virtual bool Get(int bitno)
		{
			return (mValue[bitno / 8] & (0x80 >> (bitno % 8))) != 0;
		}

		private void Init(int nbits)
		{
			numbits = nbits;
			mValue = new byte[(nbits + 7) / 8];
		}

		private void SetBit(int bitno)
		{
			mValue[bitno / 8] |= (byte) (0x80 >> (bitno % 8));
		}
	}
}
