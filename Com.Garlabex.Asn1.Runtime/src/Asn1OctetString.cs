using System;
using System.IO;
using System.Text;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// An OCTET STRING. In BER it is primitive (the octets as they are) or constructed (a series
	/// of OCTET STRING segments, appended in order); the encoder writes the primitive form.
	/// </summary>
	[System.Serializable]
	public class Asn1OctetString : Asn1Type
	{
		/// <summary>
		/// Universal tag 4, primitive. The string types also read their constructed-form
		/// segments with it.
		/// </summary>
		public static readonly Asn1Tag _TAG = new Asn1Tag(Asn1Tag.UNIV, Asn1Tag.PRIM, Asn1TagValue.OCTETSTRING);
		public byte[] mValue;

		/// <summary>
		/// No value yet (mValue is null) until one is decoded or assigned.
		/// </summary>
		public Asn1OctetString()
		{
			mValue = null;
		}

		/// <summary>
		/// Takes data as the value itself, not a copy.
		/// </summary>
		public Asn1OctetString(byte[] data)
		{
			mValue = data;
		}

		/// <summary>
		/// Copies nbytes octets of data from offset.
		/// </summary>
		public Asn1OctetString(byte[] data, int offset, int nbytes)
		{
			mValue = new byte[nbytes];
			Array.Copy(data, offset, mValue, 0, nbytes);
		}

		/// <summary>
		/// One octet per character (its low 8 bits), as the runtime's 8-bit strings are encoded.
		/// </summary>
		public Asn1OctetString(String value_)
		{
			mValue = new byte[value_.Length];
			for (int i = 0; i < mValue.Length; i++)
			{
				mValue[i] = (byte) value_[i];
			}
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
				// The contents are segments; each one may itself be constructed.
				MemoryStream octets = new MemoryStream();
				Asn1BerDecodeContext context = new Asn1BerDecodeContext(buffer, length);
				while (!context.Expired())
				{
					Asn1OctetString segment = new Asn1OctetString();
					segment.Decode(buffer, true, 0);
					octets.Write(segment.mValue, 0, segment.mValue.Length);
				}
				if (length == Asn1Status.INDEFLEN)
				{
					MatchTag(buffer, Asn1Tag.EOC);
				}
				mValue = octets.ToArray();
			}
			else
			{
				if (length < 0)
				{
					// Only constructed contents may have an indefinite length.
					throw new Asn1InvalidLengthException();
				}
				mValue = new byte[length];
				buffer.Read(mValue, 0, length);
			}
			buffer.TypeCode = Asn1TagValue.OCTETSTRING;
		}

		/// <summary>
		/// Decodes an unconstrained OCTET STRING (also the form of an open type) from a PER
		/// buffer: a length determinant, then that many octets, octet aligned in aligned PER.
		/// Lengths of 16K and more come in fragments, each followed by another length.
		/// </summary>
		public override void Decode(Asn1PerDecodeBuffer buffer)
		{
			MemoryStream octets = new MemoryStream();
			int length;
			do
			{
				length = (int) buffer.DecodeLength();
				if (length > 0)
				{
					byte[] fragment = new byte[length];
					buffer.ByteAlign();
					buffer.DecodeBitsToOctetArray(fragment, 0, length * 8);
					octets.Write(fragment, 0, length);
				}
			}
			while (length >= 16384);
			mValue = octets.ToArray();
			buffer.TypeCode = Asn1TagValue.OCTETSTRING;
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
			int length = mValue.Length;
			buffer.Copy(mValue);
			if (explicitTagging)
			{
				length += buffer.EncodeTagAndLength(_TAG, length);
			}
			return length;
		}

		/// <summary>
		/// The number of octets.
		/// </summary>
		public override int Length
		{
			get
			{
				return mValue.Length;
			}
		}

		/// <summary>
		/// The octets in hex, for example "0a1b".
		/// </summary>
		public override String ToString()
		{
			StringBuilder str = new StringBuilder();
			if (mValue != null)
			{
				foreach (byte b in mValue)
				{
					str.Append(Asn1Util.ToHexString(b));
				}
			}
			return str.ToString();
		}
	}
}
