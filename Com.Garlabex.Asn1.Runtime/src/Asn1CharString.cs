using System;
using System.Text;

namespace Com.Garlabex.Asn1.Runtime
{

	/// <summary> 
	/// Base class for all terminal characterstring types.
	/// </summary>
	[System.Serializable]
	public abstract class Asn1CharString : Asn1Type
	{
		public System.String mValue;
		/// <summary>
		/// Created on the first decode and reused by later ones.
		/// </summary>
		[System.NonSerialized]
		protected internal System.Text.StringBuilder mStringBuffer = null;
		private short mTypeCode;

		protected internal Asn1CharString(short typeCode)
		{
			// An empty string rather than null, so Length, ToString and Equals work before any
			// decode.
			mValue = "";
			mTypeCode = typeCode;
		}

		protected internal Asn1CharString(System.String data, short typeCode)
		{
			mValue = data;
			mTypeCode = typeCode;
		}

		/// <summary> 
		/// Align the buffer for a length (size or value) component.
		/// </summary>
		/// <param name="buffer">
		/// Buffer to contain the align operation.
		/// </param>
		/// <param name="nbitsPerChar">
		/// Number of bits per character.
		/// </param>
		/// <param name="lower">
		/// Lower size constraint, used to determine if alignment is
		/// needed.
		/// </param>
		/// <param name="upper">
		/// Upper size constraint, used to determine if alignment is
		/// needed.  If upper is -1, then alignment is not needed.
		/// </param>
		private static void ByteAlign(Asn1PerMessageBuffer buffer,
		                              int nbitsPerChar,
		                              long lower,
		                              long upper)
		{
			// Only aligned PER pads; unaligned never does. A fixed size (upper == lower) of up to
			// 16 bits in total stays unaligned, for example 2 characters of 8 bits. A variable
			// size aligns once upper times bits reaches 16, for example 0..2 characters of 8 bits.
			// An upper of -1 gives a negative product and no alignment.
			if (buffer.IsAligned())
			{
				bool alignNeeded = true;
				long upperTemp = upper * nbitsPerChar;
				if (upper == lower)
				{
					if (upperTemp <= 16)
						alignNeeded = false;
				}
				else
				{
					if (upperTemp < 16)
						alignNeeded = false;
				}
				if (alignNeeded)
					buffer.ByteAlign();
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
		protected internal virtual void Decode(Asn1BerDecodeBuffer buffer,
											   bool explicitTagging,
											   int implicitLength,
											   Asn1Tag tag)
		{
			int b;
			int len;
			
			if (explicitTagging)
			{
				len = MatchTag(buffer, tag);
			}
			else
			{
				len = implicitLength;
			}
			int dataLen = len;
			
			if (mStringBuffer == null)
				mStringBuffer = new System.Text.StringBuilder();

            Asn1Tag lastTag = buffer.LastTag;

            if ((lastTag != null) && lastTag.Constructed)
			{
				// In constructed form the contents are OCTET STRING segments, appended in order
				// until the outer length is used up, after text left from an earlier decode is cleared.
				mStringBuffer.Length = 0;
				Asn1BerDecodeContext lcontext = new Asn1BerDecodeContext(buffer, len);
				
				while (!lcontext.Expired())
				{
					int next_len = MatchTag(buffer, Asn1OctetString._TAG);
					if (next_len < 0)
					{
						throw new Asn1Exception(buffer, "Invalid format of constructed value");
					}
					else
					{
						while (--next_len >= 0)
						{
							b = buffer.Read();
							if (b == - 1)
							{
								throw new Asn1EndOfBufferException(buffer);
							}
							// Each octet becomes one character with a value from 0 to 255.
							mStringBuffer.Append((char)b);
						}
					}
				}
				
				// Need to "match" the EOC after indefinite-length encoding
				if (len == Asn1Status.INDEFLEN)
				{
					// -9999 marks indefinite length, so the end-of-contents tag after the segments
					// must be consumed here.
					MatchTag(buffer, Asn1Tag.EOC);
				}
				
			} // end if constructed
			else
			{
				/* not constructed, just decode the simple value */
				if (dataLen < 0)
				{
					// A negative length is valid only in constructed form; here it throws.
					throw new Asn1InvalidLengthException();
				}
				else
				{
					// Clears text left from an earlier decode of this object.
					mStringBuffer.Length = 0;
					for (; dataLen > 0; --dataLen)
					{
						b = buffer.Read();
						if (b == - 1)
						{
							throw new Asn1EndOfBufferException(buffer);
						}
						mStringBuffer.Append((char) b);
					}
				}
			}
			
			mValue = mStringBuffer.ToString();
			buffer.TypeCode = (short) tag.mIDCode;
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
		/// <param name="abpc">
		/// Aligned Basic PER number of bits needed to contain
		/// a character in this string.
		/// </param>
		/// <param name="ubpc">
		/// UnalignedBasic PER number of bits needed to contain
		/// a character in this string.
		/// </param>
		protected internal virtual void Decode(Asn1PerDecodeBuffer buffer, int abpc, int ubpc, Asn1CharSet charSet)
		{
			int b;
			int length = 0;
			
			if (mStringBuffer == null)
				mStringBuffer = new System.Text.StringBuilder();
			else
				mStringBuffer.Length = 0;
			
			do
			{
				// A count of 16384 or more is a fragment, and another length follows. A smaller
				// count, including 0, ends the string. For example, 20000 characters arrive as
				// 16384 then 3616.
				b = (int) buffer.DecodeLength();
				if (b > 0)
				{
					length += b;

					buffer.ByteAlign();
					mStringBuffer.EnsureCapacity(length);
					buffer.DecodeCharString(b, abpc, ubpc, charSet, mStringBuffer);
				}
			}
			while (b >= 16384);
			
			mValue = mStringBuffer.ToString();
			buffer.TypeCode = mTypeCode;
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
		/// <param name="abpc">
		/// Aligned Basic PER number of bits needed to contain
		/// a character in this string.
		/// </param>
		/// <param name="ubpc">
		/// UnalignedBasic PER number of bits needed to contain
		/// a character in this string.
		/// </param>
		/// <param name="lower">
		/// Lower size constraint value.  Set this value to -1 if no
		/// lower size constraint is specified.
		/// </param>
		/// <param name="upper">
		/// Upper size constraint value.	Set this value to -1 if no
		/// upper size constraint is specified.
		/// </param>
		protected internal virtual void Decode(Asn1PerDecodeBuffer buffer,
											   int abpc,
											   int ubpc,
											   Asn1CharSet charSet,
											   long lower,
											   long upper)
		{
			// Sizes with upper below 65536 use a constrained length, and larger ones use the
			// fragmented form, as does an upper of -1. The matching Encode splits at the same bound.
			if (upper >= 0 && upper < 65536)
			{
				int length = (int) buffer.DecodeLength(lower, upper);

				if (mStringBuffer == null)
					mStringBuffer = new System.Text.StringBuilder();
				else
					mStringBuffer.Length = 0;
				if (length > 0)
				{
					int bitsPerChar;
					if (charSet == null)
						bitsPerChar = (buffer.IsAligned()) ? abpc : ubpc;
					else
						bitsPerChar = charSet.GetNumBitsPerChar(buffer.IsAligned());
					// Alignment depends on the width actually used, so it is computed from charSet
					// when one is given.
					ByteAlign(buffer, bitsPerChar, lower, upper);
					mStringBuffer.EnsureCapacity(length);
					buffer.DecodeCharString(length, abpc, ubpc, charSet, mStringBuffer);
				}
				mValue = mStringBuffer.ToString();
				buffer.TypeCode = mTypeCode;
			}
			else
			{
				Decode(buffer, abpc, ubpc, charSet);
			}
		}

		/// <summary>  
		/// Decodes a XER encoded character string from the XER input stream.
		/// </summary>
		/// <param name="buffer">
		/// Input buffer/stream containing the encoded message.
		/// </param>
		public virtual void DecodeXER(System.String buffer, String attrs)
		{
			mValue = buffer;
		}

		/// <summary>  
		/// Decodes an XML encoded character string from the XML input stream.
		/// </summary>
		/// <param name="buffer">
		/// Input buffer/stream containing the encoded message.
		/// </param>
		public override void DecodeXML(System.String buffer, String attrs)
		{
			DecodeXER(buffer, attrs);
		}
		
		public override void Encode(Asn1XerEncoder buffer, String elemName)
		{
			buffer.EncodeStartElement(elemName);
			buffer.EncodeData(mValue);
			buffer.EncodeEndElement(elemName);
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
		/// <param name="tag">
		/// BER tag to associate with this value.
		/// </param>
		protected internal virtual int Encode(Asn1BerEncodeBuffer buffer,
											  bool explicitTagging,
											  Asn1Tag tag)
		{
			int encodedLength = mValue.Length;
			
			buffer.Copy(mValue);
			
			if (explicitTagging)
			{
				encodedLength += buffer.EncodeTagAndLength(tag, encodedLength);
			}
			return encodedLength;
		}
		public override void Encode(Asn1XmlEncoder buffer, String elemName, 
									String nsPrefix)
		{
			buffer.EncodeStartElement(elemName, nsPrefix, true);
			buffer.EncodeData(mValue);
			buffer.EncodeEndElement(elemName, nsPrefix);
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
		protected internal virtual void Encode(Asn1PerEncodeBuffer buffer, int abpc, int ubpc, Asn1CharSet charSet)
		{
			int nfrags;
			int length = mValue.Length;
			int ndx = 0;

			do
			{
				// EncodeLength returns how many characters this length covers, which may be only a
				// fragment of the whole.
				nfrags = (int) buffer.EncodeLength(length);
				if (nfrags > 0)
				{
					buffer.ByteAlign();
					buffer.EncodeCharString(mValue, nfrags, ndx, abpc, ubpc, charSet);
				}
				length -= nfrags;
				// Stops once every character is written; otherwise it continues from the next
				// unwritten index.
				if (length <= 0)
				{
					break;
				}
				ndx += nfrags;
			}
			while (true);
			
			// Closes the fragment sequence; the terminating zero length depends on the whole length.
			buffer.EncodeLengthEOM(mValue.Length);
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
		/// <param name="abpc">
		/// Aligned Basic PER number of bits needed to contain
		/// a character in this string.
		/// </param>
		/// <param name="ubpc">
		/// UnalignedBasic PER number of bits needed to contain
		/// a character in this string.
		/// </param>
		/// <param name="lower">
		/// Lower size constraint value.  Set this value to -1 if no
		/// lower size constraint is specified.
		/// </param>
		/// <param name="upper">
		/// Upper size constraint value.	Set this value to -1 if no
		/// upper size constraint is specified.
		/// </param>
		protected internal virtual void Encode(Asn1PerEncodeBuffer buffer,
											   int abpc,
											   int ubpc,
											   Asn1CharSet charSet,
											   long lower,
											   long upper)
		{
			int length = mValue.Length;
			// Checked before anything is written, so a violation leaves the buffer unchanged.
			if (length < lower || (upper >= 0 && length > upper))
			{
				throw new Asn1ConsVioException("Asn1CharString.length", length);
			}

			// Must take the same branch as the matching Decode, which also splits at 65536; an upper
			// of -1 (no upper size constraint) takes the unconstrained form.
			if (upper >= 0 && upper < 65536)
			{
				buffer.EncodeLength(length, lower, upper);
				if (length > 0)
				{
					int bitsPerChar;
					if (charSet == null)
						bitsPerChar = buffer.IsAligned() ? abpc : ubpc;
					else
						bitsPerChar = charSet.GetNumBitsPerChar(buffer.IsAligned());
					ByteAlign(buffer, bitsPerChar, lower, upper);
					buffer.EncodeCharString(mValue, length, 0, abpc, ubpc, charSet);
				}
			}
			else
			{
				Encode(buffer, abpc, ubpc, charSet);
			}
		}

		/// <summary> 
		/// Compares this value to another.
		/// </summary>
		/// <param name="value">The value to compare to.</param>
		/// <returns> True if both are equal, false otherwise.</returns>
		public override bool Equals(System.Object value)
		{
			Asn1CharString asn1Value = value as Asn1CharString;
			if (asn1Value == null) {
				return false;
			}
			// Compares only the text and ignores the type code, so two string types with equal
			// text are equal.
			return Equals(asn1Value.mValue);
		}

		/// <summary>
		/// Compares this value to another.
		/// </summary>
		/// <param name="value">The value to compare to.</param>
		/// <returns> True if both are equal, false otherwise.</returns>
		public bool Equals(System.String value)
		{
			return (mValue.Equals(value));
		}

		/// <summary>
		/// Returns a hash code value for this ASN.1 type.
		/// </summary>
		/// <returns>
		/// A hash code for this ASN.1 type.
		/// </returns>
		public override int GetHashCode()
		{
			// Handles a null mValue by falling back to the base hash.
			if (mValue == null)
				return base.GetHashCode();
			else
				return mValue.GetHashCode();
		}

		/// <summary>
		/// Returns a string representation of this ASN.1 type.
		/// </summary>
		/// <returns>
		/// A string representation of this ASN.1 type.
		/// </returns>
		public override System.String ToString()
		{
			return mValue;
		}

		public override int Length
		{
			get
			{
				return mValue.Length;
			}
		}
	} // end class Asn1CharString
}
