using System;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Base of all ASN.1 value types, runtime and generated. A type overrides the encodings it
	/// supports; the others throw Asn1Exception.
	/// </summary>
	[System.Serializable]
	public abstract class Asn1Type
	{
		protected Asn1Type()
		{
		}

		/// <summary>
		/// Decodes the value from a BER encoded message.
		/// </summary>
		/// <param name="buffer">
		/// Input buffer/stream containing the encoded message.
		/// </param>
		/// <param name="explicitTagging">
		/// True if the value's own tag and length come first and are read here; false if the
		/// caller has read them (implicit tagging).
		/// </param>
		/// <param name="implicitLength">
		/// With explicitTagging false, the contents length (-9999 for indefinite length).
		/// </param>
		public abstract void Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength);

		/// <summary>
		/// Decodes a whole value, tag included: Decode(buffer, true, 0).
		/// </summary>
		public virtual void Decode(Asn1BerDecodeBuffer buffer)
		{
			Decode(buffer, true, 0);
		}

		public virtual void Decode(Asn1PerDecodeBuffer buffer)
		{
			throw NotSupported("PER decoding");
		}

		public virtual void DecodeXML(String buffer, String attrs)
		{
			throw NotSupported("XML decoding");
		}

		/// <summary>
		/// Encodes the value into a BER buffer, which fills from the end.
		/// </summary>
		/// <param name="explicitTagging">
		/// True to put the value's own tag and length in front of its contents.
		/// </param>
		/// <returns>The number of octets written.</returns>
		public virtual int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging)
		{
			throw NotSupported("BER encoding");
		}

		/// <summary>
		/// Encodes the whole value, tag included: Encode(buffer, true).
		/// </summary>
		/// <returns>The number of octets written.</returns>
		public virtual int Encode(Asn1BerEncodeBuffer buffer)
		{
			return Encode(buffer, true);
		}

		/// <summary>
		/// Writes the BER encoding to a stream. With explicitTagging true it writes tag, length
		/// and contents; otherwise the caller has written the tag, and length and contents follow.
		/// This form encodes through a BER buffer and copies the octets out.
		/// </summary>
		public virtual void Encode(Asn1BerOutputStream outs, bool explicitTagging)
		{
			Asn1BerEncodeBuffer buffer = new Asn1BerEncodeBuffer();
			int length = Encode(buffer, explicitTagging);
			if (!explicitTagging)
			{
				outs.EncodeLength(length);
			}
			buffer.Write(outs);
		}

		public virtual void Encode(Asn1PerEncodeBuffer buffer)
		{
			throw NotSupported("PER encoding");
		}

		/// <summary>
		/// Encodes into the stream's buffer, then writes the buffer to the stream.
		/// </summary>
		public virtual void Encode(Asn1PerOutputStream outs)
		{
			Encode(outs.mBuffer);
			outs.WriteBuffer(false);
		}

		public virtual void Encode(Asn1XerEncoder buffer, String elemName)
		{
			throw NotSupported("XER encoding");
		}

		public virtual void Encode(Asn1XmlEncoder buffer, String elemName, String nsPrefix)
		{
			throw NotSupported("XML encoding");
		}

		public virtual void EncodeAttribute(Asn1XmlEncoder buffer, String attrName)
		{
			throw NotSupported("XML attribute encoding");
		}

		/// <summary>
		/// Reads the tag and length of this value, which must carry the given tag.
		/// </summary>
		/// <returns>The contents length, -9999 for indefinite length.</returns>
		/// <exception cref="Asn1TagMatchFailedException">Another tag was found.</exception>
		protected internal virtual int MatchTag(Asn1BerDecodeBuffer buffer, Asn1Tag tag)
		{
			return buffer.MatchTag(tag);
		}

		/// <summary>
		/// Reads the tag and length of this value, which must carry the tag given by class, form
		/// (for example Asn1Tag.CONTEXT, Asn1Tag.CONSTRUCTED) and number.
		/// </summary>
		/// <returns>The contents length, -9999 for indefinite length.</returns>
		protected internal virtual int MatchTag(Asn1BerDecodeBuffer buffer, short tagClass, short tagForm, int tagIDCode)
		{
			return buffer.MatchTag(new Asn1Tag(tagClass, tagForm, tagIDCode));
		}

		/// <summary>
		/// Hands the run-time key to Asn1RunTime. Generated types call it in every constructor.
		/// </summary>
		public void SetKey(byte[] key)
		{
			Asn1RunTime.mKey = key;
		}

		/// <summary>
		/// The size of the value (octets, characters or bits, as the type defines it); 0 for
		/// types without one.
		/// </summary>
		public virtual int Length
		{
			get
			{
				return 0;
			}
		}

		private Asn1Exception NotSupported(String what)
		{
			return new Asn1Exception(what + " is not supported by " + GetType().Name);
		}
	}
}
