using System;
using System.Text;

namespace Com.Garlabex.Asn1.Runtime
{

	/// <summary>
	/// A BMPString character is one 16-bit code unit. In BER it takes two octets, high byte first.
	/// In PER it takes 16 bits, aligned or not.
	/// </summary>
	[System.Serializable]
	public class Asn1BMPString : Asn1CharString
	{
		/// <summary>
		/// The BMPString tag, used by BER tag matching and encoding.
		/// </summary>
		public static readonly Asn1Tag _TAG = new Asn1Tag(Asn1Tag.UNIV, Asn1Tag.PRIM, Asn1TagValue.BMPSTRING);

		/// <summary>
		/// Bits needed per character value(UTF-16BE).
		/// </summary>
		public const int BITSPERCHAR = 16;

		public Asn1BMPString() : base(Asn1TagValue.BMPSTRING)
		{
		}

		public Asn1BMPString(System.String data) : base(data, Asn1TagValue.BMPSTRING)
		{
		}

		/// <summary> 
		/// Decode a fixed length (size constraint) BMPString from an unaligned PER encoded stream.
		/// </summary>
		/// <param name="buffer">
		/// Input buffer/stream containing the encoded message.
		/// </param>
		public override void Decode(Asn1PerDecodeBuffer buffer)
		{
			// The same 16-bit width is used for aligned and unaligned PER. With a null charSet the
			// width comes from the two BITSPERCHAR arguments.
			Decode(buffer, BITSPERCHAR, BITSPERCHAR, null);
		}

		/// <summary> 
		/// Decodes a fixed length (size constraint) string from an 
		/// unaligned PER encoded stream.
		/// </summary>
		/// <param name="buffer">
		/// Input buffer/stream containing the encoded message.
		/// </param>
		/// <param name="charSet">
		/// Character set defining the legal character set for the
		/// particular string type.
		/// </param>
		public virtual void Decode(Asn1PerDecodeBuffer buffer, Asn1CharSet charSet)
		{
			Decode(buffer, BITSPERCHAR, BITSPERCHAR, charSet);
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
		public override void Decode(Asn1BerDecodeBuffer buffer,
									bool explicitTagging,
									int implicitLength)
		{
			int len;
			if (explicitTagging)
			{
				len = MatchTag(buffer, _TAG);
			}
			else
			{
				len = implicitLength;
			}
			int dataLen = len;
			
			// A new builder on each call, so no text from an earlier decode carries over.
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			
			/* Check if the encoding is constructed or primitive. If
			* constructed, we need to recursively decode the object.
			*/
			Asn1Tag tag = buffer.LastTag;
			// In constructed form the contents are a series of OCTET STRING segments, which are
			// decoded and appended in order.
			if ((tag != null) && tag.Constructed)
			{
				Asn1BerDecodeContext lcontext = new Asn1BerDecodeContext(buffer, len);
				
				while (!lcontext.Expired())
				{
					// Each segment must have a positive length. A zero or negative length ends
					// decoding with an error.
					int next_len = MatchTag(buffer, Asn1OctetString._TAG);
					if (next_len <= 0)
					{
						throw new Asn1Exception(buffer, "Invalid format of constructed value");
					}
					else
					{
						ReadSegment(buffer, sb, next_len);
					}
					
				}
				
				// Need to "match" the EOC after indefinite-length encoding
				if (len == Asn1Status.INDEFLEN)
				{
					// A length of -9999 marks indefinite-length form. Its contents end with an
					// end-of-contents tag that must be consumed here.
					MatchTag(buffer, Asn1Tag.EOC);
				}
			} // end if constructed
			else
			{
				/* not constructed, just decode the simple value */
				ReadSegment(buffer, sb, dataLen);
			}
			
			mValue = sb.ToString();
			buffer.TypeCode = Asn1TagValue.BMPSTRING;
		}

		/// <summary> 
		/// Decodes a string with a size constraint present from an 
		/// unaligned PER encoded stream.
		/// </summary>
		/// <param name="buffer">
		/// Input buffer/stream containing the encoded message.
		/// </param>
		/// <param name="charSet">
		/// Character set defining the legal character set for the
		/// particular string type.
		/// </param>
		/// <param name="lower">
		/// Lower size constraint value.  Set this value to -1 if no
		/// lower size constraint is specified.
		/// </param>
		/// <param name="upper">
		/// Upper size constraint value.	Set this value to -1 if no
		/// upper size constraint is specified.
		/// </param>
		public virtual void Decode(Asn1PerDecodeBuffer buffer, Asn1CharSet charSet, long lower, long upper)
		{
			Decode(buffer, BITSPERCHAR, BITSPERCHAR, charSet, lower, upper);
		}

		/// <summary> 
		/// Encode a fixed length (size constraint) BMPString into an unaligned PER encoded stream.
		/// </summary>
		/// <param name="buffer">
		/// Output buffer to contain the encoded message.
		/// </param>
		public override void Encode(Asn1PerEncodeBuffer buffer)
		{
			Encode(buffer, BITSPERCHAR, BITSPERCHAR, null);
		}
		public override void Encode(Asn1PerOutputStream outs)
		{
			// Encodes into the stream's own buffer, then WriteBuffer passes the result on to the
			// stream.
			Encode(outs.mBuffer, BITSPERCHAR, BITSPERCHAR, null);
			outs.WriteBuffer(false);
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
			// Characters are visited last to first, and each low byte is copied before its high
			// byte, which suits a buffer filled from the back. The output then reads high byte
			// first, as ReadSegment expects. For example, 'A' (0x0041) gives lowByte 0x41 and highByte
			// 0x00.
			int encodedLength = mValue.Length;
			for (int i = encodedLength - 1; i >= 0; i--)
			{
				char currentChar = mValue[i];
				int lowByte = currentChar % 256;
				int highByte = currentChar / 256;
				buffer.Copy((byte) lowByte);
				buffer.Copy((byte) highByte);
			}
			// Two octets per character, so a 3-character string has 6 content octets.
			encodedLength *= 2;
			if (explicitTagging)
			{
				encodedLength += buffer.EncodeTagAndLength(_TAG, encodedLength);
			}
			return encodedLength;
		}
		public override void Encode(Asn1BerOutputStream outs, bool explicitTagging)
		{
			outs.EncodeBMPString(mValue, explicitTagging, _TAG);
		}

		/// <summary> 
		/// Encodes a fixed length (size constraint) string into an 
		/// unaligned PER encoded stream.
		/// </summary>
		/// <param name="buffer">
		/// Output buffer/stream to contain the encoded message.
		/// </param>
		/// <param name="charSet">
		/// Character set defining the legal character set for the
		/// particular string type.
		/// </param>
		public virtual void Encode(Asn1PerEncodeBuffer buffer, Asn1CharSet charSet)
		{
			Encode(buffer, BITSPERCHAR, BITSPERCHAR, charSet);
		}
		public virtual void Encode(Asn1PerOutputStream outs, Asn1CharSet charSet)
		{
			Encode(outs.mBuffer, BITSPERCHAR, BITSPERCHAR, charSet);
			outs.WriteBuffer(false);
		}

		/// <summary> 
		/// Encodes a string with a size constraint present into an 
		/// unaligned PER encoded stream.
		/// </summary>
		/// <param name="buffer">
		/// Output buffer/stream to contain the encoded message.
		/// </param>
		/// <param name="charSet">
		/// Character set defining the legal character set for the
		/// particular string type.
		/// </param>
		/// <param name="lower">
		/// Lower size constraint value.  Set this value to -1 if no
		/// lower size constraint is specified.
		/// </param>
		/// <param name="upper">
		/// Upper size constraint value.	Set this value to -1 if no
		/// upper size constraint is specified.
		/// </param>
		public virtual void Encode(Asn1PerEncodeBuffer buffer, Asn1CharSet charSet, long lower, long upper)
		{
			Encode(buffer, BITSPERCHAR, BITSPERCHAR, charSet, lower, upper);
		}
		public virtual void Encode(Asn1PerOutputStream outs, Asn1CharSet charSet, long lower, long upper)
		{
			Encode(outs.mBuffer, BITSPERCHAR, BITSPERCHAR, charSet, lower, upper);
			outs.WriteBuffer(false);
		}

		/// <summary>
		/// Reads len octets as big-endian 16-bit characters. An odd len cannot hold whole
		/// characters and throws before anything is read. For example, octets 0x30 0x42 give
		/// character 0x3042.
		/// </summary>
		private void ReadSegment(Asn1BerDecodeBuffer buffer, System.Text.StringBuilder sb, int len)
		{
			if (len % 2 != 0)
			{
				throw new Asn1InvalidLengthException();
			}
			while (len > 0)
			{
				int octet = buffer.Read();
				// Read returns -1 at end of data, so a truncated pair throws instead of yielding
				// half a character.
				if (octet == - 1)
				{
					throw new Asn1EndOfBufferException(buffer);
				}
				int ch = octet * 256;
				len--;
				
				octet = buffer.Read();
				if (octet == - 1)
				{
					throw new Asn1EndOfBufferException(buffer);
				}
				ch += octet;
				len--;
				sb.Append((char) ch);
			}
		}
	} // end class Asn1BMPString
}
