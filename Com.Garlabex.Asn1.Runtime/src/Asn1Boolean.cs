using System;
using System.Text;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// A BOOLEAN is one bit in PER, one content octet in BER, and "true" or "false" in XER and XML.
	/// </summary>
	[System.Serializable]
	public class Asn1Boolean : Asn1Type
	{
		/// <summary>
		/// Static, so a change made by setTrueEncodedByte applies to every instance that encodes
		/// afterwards.
		/// </summary>
		private static byte trueEncodedByte = 0xFF;
		public static readonly Asn1Tag _TAG = new Asn1Tag(Asn1Tag.UNIV, Asn1Tag.PRIM, Asn1TagValue.BOOLEAN);
		public bool mValue;
		public static readonly Asn1Boolean FALSE_VALUE = new Asn1Boolean(false);
		public static readonly Asn1Boolean TRUE_VALUE = new Asn1Boolean(true);
		
		public Asn1Boolean()
		{
			mValue = false;
		}
		
		public Asn1Boolean(bool value_)
		{
			mValue = value_;
		}

		/// <summary> 
		/// Decodes a BOOLEAN value from an unaligned PER encoded stream.
		/// </summary>
		/// <param name="buffer">
		/// Input buffer/stream containing the encoded message.
		/// </param>
		public override void Decode(Asn1PerDecodeBuffer buffer)
		{
			mValue = buffer.DecodeBit();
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
			if (explicitTagging)
			{
				// Key off "BOOLEAN" type always...
				MatchTag(buffer, Asn1Boolean._TAG);
			}
			
			// Exactly one content octet is read, and implicitLength is not used.
			int b = buffer.Read();
			if (b < 0)
			{
				throw new Asn1EndOfBufferException(buffer);
			}
			buffer.TypeCode = Asn1TagValue.BOOLEAN;
			
			// Any non-zero octet decodes as true, not only trueEncodedByte, so values from other
			// encoders are accepted.
			mValue = (b == 0)?false:true;
		}

		/// <summary>  
		/// Decodes a BOOLEAN value from an unaligned XER encoded stream.
		/// </summary>
		/// <param name="buffer">
		/// Input buffer/stream containing the encoded message.
		/// </param>
		public virtual void DecodeXER(System.String buffer, String attrs)
		{
			// Surrounding whitespace is trimmed. The ordinal comparison is case-sensitive, so
			// "TRUE" or "True" throws.
			buffer = buffer.Trim();
			if (String.CompareOrdinal(buffer, "true") == 0)
			{
				mValue = true;
			}
			else if (String.CompareOrdinal(buffer, "false") == 0)
			{
				mValue = false;
			}
			else
			{
				throw new Asn1Exception("Invalid BOOLEAN value");
			}
		}

		/// <summary>  
		/// Decodes an XML encoded element the contents of this object.
		/// </summary>
		/// <param name="buffer">
		/// Input buffer/stream containing the encoded message.
		/// </param>
		public override void DecodeXML(System.String buffer, String attrs)
		{
			DecodeXER(buffer, attrs);
		}

		/// <summary> 
		/// Encodes a BOOLEAN value into an unaligned PER encoded stream.
		/// </summary>
		/// <param name="buffer">
		/// Output buffer/stream to contain the encoded message.
		/// </param>
		public override void Encode(Asn1PerEncodeBuffer buffer)
		{
			buffer.EncodeBit(mValue);
		}
		public override void Encode(Asn1PerOutputStream outs)
		{
			outs.mBuffer.EncodeBit(mValue);
			outs.WriteBuffer(false);
		}

		/// <summary> 
		/// Encodes the contents of this object to an XER encoded stream.
		/// </summary>
		/// <param name="buffer">
		/// Output buffer/stream to contain the encoded message.
		/// </param>
		public virtual void Encode(Asn1XerEncodeBuffer buffer)
		{
			buffer.EncodeNamedValueElement(mValue?"true":"false");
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
			// One content octet. Explicit tagging adds the tag and length octets, giving 3 octets
			// in all for the BOOLEAN tag.
			int encodedLength = 1;
			
			buffer.Copy(mValue ? Asn1Boolean.trueEncodedByte : (byte) 0x00);
			
			if (explicitTagging)
			{
				encodedLength += buffer.EncodeTagAndLength(_TAG, encodedLength);
			}
			return encodedLength;
		}
		public override void Encode(Asn1BerOutputStream outs, bool explicitTagging)
		{
			if (explicitTagging)
			{
				outs.EncodeTag(_TAG);
			}
			// The length octet is written even without explicit tagging; only the tag depends on
			// explicitTagging.
			outs.EncodeLength(1);
			outs.WriteByte(mValue?Asn1Boolean.trueEncodedByte:(byte) 0x00);
		}

		// xml encodings

		public override void Encode(Asn1XerEncoder buffer, String elemName)
		{
			if (elemName == null)
			{
				// A null element name falls back to "BOOLEAN".
				elemName = "BOOLEAN";
			}
			buffer.EncodeNamedValue(mValue?"true":"false", elemName);
		}
		public override void Encode(Asn1XmlEncoder buffer, String elemName, String nsPrefix)
		{
			if (elemName == null)
			{
				elemName = "BOOLEAN";
			}
			buffer.EncodeNamedValue(mValue?"true":"false", elemName, nsPrefix);
		}
		public override void EncodeAttribute(Asn1XmlEncoder buffer, String attrName)
		{
			// A null attribute name writes nothing.
			if (attrName != null)
			{
				if (mValue)
				{
					buffer.Copy(" " + attrName + "=\"true\"");
				}
				else
				{
					buffer.Copy(" " + attrName + "=\"false\"");
				}
			}
		}

		/// <summary>  
		/// Returns true if this value equals the passed in value, false
		/// otherwise.
		/// </summary>
		/// <param name="value">
		/// The value to test for equality,
		/// </param>
		/// <returns>
		/// True if the values are equal and false otherwise.
		/// </returns>
		public virtual bool Equals(bool value)
		{
			return ((mValue == value) ? true : false);
		}

		/// <summary>
		/// Returns true if this value equals the passed in value, false
		/// otherwise.
		/// </summary>
		/// <param name="value">
		/// The value to test for equality.
		/// </param>
		/// <returns>
		/// True if the values are equal and false otherwise.
		/// </returns>
		public override bool Equals(System.Object value)
		{
			// Any Asn1Boolean, subclasses included, is compared by mValue alone. Other types and
			// null give false.
			Asn1Boolean asn1Value = value as Asn1Boolean;
			if (asn1Value == null)
			{
				return false;
			}
			return ((mValue == asn1Value.mValue) ? true : false);
		}

		/// <summary>
		/// Returns a hash code value for this ASN.1 type.
		/// </summary>
		/// <returns>
		/// A hash code for this ASN.1 type.
		/// </returns>
		public override int GetHashCode()
		{
			// Consistent with Equals, so equal values hash alike.
			return mValue.GetHashCode();
		}

		public static void setTrueEncodedByte(byte b)
		{
			// Zero is replaced with 0xFF because a zero octet would decode as false.
			trueEncodedByte = (b == 0)?(byte) 0xFF:b;
		}

		/// <summary>  Returns a string representation of this ASN.1 type.
		///
		/// </summary>
		/// <returns>  A string representation of this ASN.1 type.
		/// </returns>
		public override System.String ToString()
		{
			// Uppercase, unlike the XER and XML forms, which DecodeXER accepts only in lowercase.
			return (mValue) ? "TRUE" : "FALSE";
		}
	} // Asn1Boolean
}
