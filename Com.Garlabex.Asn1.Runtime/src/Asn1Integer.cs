using System;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// An INTEGER that fits in 64 bits. In BER its contents are the shortest two's complement
	/// form, most significant octet first.
	/// </summary>
	[System.Serializable]
	public class Asn1Integer : Asn1Type
	{
		public static readonly Asn1Tag _TAG = new Asn1Tag(Asn1Tag.UNIV, Asn1Tag.PRIM, Asn1TagValue.INTEGER);
		public long mValue;

		public Asn1Integer()
		{
			mValue = 0;
		}

		public Asn1Integer(long value_)
		{
			mValue = value_;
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
			mValue = Asn1RunTime.DecodeIntValue(buffer, length, true);
			buffer.TypeCode = Asn1TagValue.INTEGER;
		}

		/// <summary>
		/// Encode the contents of the object to a BER encoded stream.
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
			int length = buffer.EncodeIntValue(mValue);
			if (explicitTagging)
			{
				length += buffer.EncodeTagAndLength(_TAG, length);
			}
			return length;
		}

		/// <summary>
		/// The bits a two's complement field needs for value, not counting a sign bit that a
		/// whole octet would supply: the bits of value, or of ~value when it is negative, and at
		/// least 1. For example 3 and -4 need 2, 0 and -1 need 1, 128 needs 8.
		/// </summary>
		public static int GetBitCount(long value)
		{
			int count = GetUnsignedBitCount((value < 0) ? ~value : value);
			return (count == 0) ? 1 : count;
		}

		/// <summary>
		/// The bits value needs as an unsigned number: 0 for 0, 1 for 1, 8 for 255; 64 for a
		/// negative value.
		/// </summary>
		public static int GetUnsignedBitCount(long value)
		{
			int count = 0;
			for (ulong rest = (ulong) value; rest != 0; rest >>= 1)
			{
				count++;
			}
			return count;
		}
	}
}
