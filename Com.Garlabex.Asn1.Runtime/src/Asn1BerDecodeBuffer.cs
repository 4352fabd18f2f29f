using System.IO;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Decode buffer for the Basic Encoding Rules (BER): reads tags (including multi-octet tag
	/// numbers) and lengths (short, long and indefinite form; indefinite is returned as -9999).
	/// </summary>
	public class Asn1BerDecodeBuffer : Asn1DecodeBuffer
	{
		private Asn1Tag mLastTag;

		/// <param name="msgdata">The encoded message.</param>
		public Asn1BerDecodeBuffer(byte[] msgdata) : base(msgdata)
		{
		}

		/// <param name="istream">A stream giving the encoded message.</param>
		public Asn1BerDecodeBuffer(Stream istream) : base(istream)
		{
		}

		/// <summary>
		/// Reads length octets. A first octet 0x80 is the indefinite form and gives -9999; the
		/// long form takes up to 4 length octets.
		/// </summary>
		/// <exception cref="Asn1InvalidLengthException">
		/// More than 4 length octets (the reserved 0xFF included), or a length above
		/// Int32.MaxValue.
		/// </exception>
		public virtual int DecodeLength()
		{
			int b = ReadOctet();
			if (b < 0x80)
			{
				return b;
			}
			if (b == 0x80)
			{
				return Asn1Status.INDEFLEN;
			}
			int count = b & 0x7F;
			if (count > 4)
			{
				throw new Asn1InvalidLengthException();
			}
			long length = 0;
			while (count-- > 0)
			{
				length = (length << 8) | (long) ReadOctet();
			}
			if (length > int.MaxValue)
			{
				throw new Asn1InvalidLengthException();
			}
			return (int) length;
		}

		/// <summary>
		/// Reads one complete element (tag, length and contents, nested indefinite-length ones
		/// included) and returns its octets unchanged.
		/// </summary>
		public virtual byte[] DecodeOpenType()
		{
			MemoryStream capture = new MemoryStream();
			AddCaptureBuffer(capture);
			try
			{
				SkipContents(DecodeTagAndLength(new Asn1Tag()));
			}
			finally
			{
				RemoveCaptureBuffer(capture);
			}
			return capture.ToArray();
		}

		/// <summary>
		/// Decodes an ENUMERATED value (its contents are a signed integer).
		/// </summary>
		/// <param name="tag">Tag to match when explicitTagging is true.</param>
		/// <param name="explicitTagging">True to read and match the tag and length here.</param>
		/// <param name="implicitLength">The contents length when explicitTagging is false.</param>
		public virtual int DecodeEnumValue(Asn1Tag tag, bool explicitTagging, int implicitLength)
		{
			int length = explicitTagging ? MatchTag(tag) : implicitLength;
			int value = (int) Asn1RunTime.DecodeIntValue(this, length, true);
			TypeCode = Asn1TagValue.ENUMERATED;
			return value;
		}

		/// <summary>
		/// Reads identifier octets into tag; the tag also becomes LastTag.
		/// </summary>
		public virtual void DecodeTag(Asn1Tag tag)
		{
			int b = ReadOctet();
			tag.mClass = (short) (b & 0xC0);
			tag.mForm = (short) (b & 0x20);
			int id = b & 0x1F;
			if (id == 0x1F)
			{
				// High-tag-number form: base 128 groups, bit 8 set on all but the last.
				id = 0;
				do
				{
					b = ReadOctet();
					id = (id << 7) | (b & 0x7F);
				}
				while ((b & 0x80) != 0);
			}
			tag.mIDCode = id;
			mLastTag = new Asn1Tag(tag.mClass, tag.mForm, tag.mIDCode);
		}

		/// <summary>
		/// Reads a tag into tag and the length after it.
		/// </summary>
		/// <returns>The contents length, -9999 for indefinite length.</returns>
		public virtual int DecodeTagAndLength(Asn1Tag tag)
		{
			DecodeTag(tag);
			return DecodeLength();
		}

		/// <summary>
		/// Reads the next tag and, when it has the given class and number, its length. The form
		/// must match too, except that a primitive tag also matches its constructed form, which
		/// BER allows for string types (the decoder then looks at LastTag.Constructed). When the
		/// tag does not match, the buffer goes back to where it was.
		/// </summary>
		/// <param name="parsedTag">If not null, receives the tag read.</param>
		/// <param name="parsedLen">If not null, receives the length (-9999 for indefinite).</param>
		/// <returns>True if the tag matched; tag and length are then consumed.</returns>
		public virtual bool MatchTag(short tagClass, short tagForm, int tagIDCode,
									 Asn1Tag parsedTag, IntHolder parsedLen)
		{
			Asn1Tag tag = (parsedTag != null) ? parsedTag : new Asn1Tag();
			Mark();
			DecodeTag(tag);
			if (tag.mClass == tagClass && tag.mIDCode == tagIDCode &&
				(tag.mForm == tagForm || tagForm == Asn1Tag.PRIM))
			{
				int length = DecodeLength();
				if (parsedLen != null)
					parsedLen.mValue = length;
				return true;
			}
			Reset();
			return false;
		}

		/// <summary>
		/// Reads the tag and length of an element that must have the given tag.
		/// </summary>
		/// <returns>The contents length, -9999 for indefinite length.</returns>
		/// <exception cref="Asn1TagMatchFailedException">Another tag was found.</exception>
		public virtual int MatchTag(Asn1Tag tag)
		{
			IntHolder length = new IntHolder();
			if (!MatchTag(tag.mClass, tag.mForm, tag.mIDCode, null, length))
			{
				throw new Asn1TagMatchFailedException(this, tag, mLastTag);
			}
			return length.mValue;
		}

		/// <summary>
		/// Reads one octet; the end of the data throws.
		/// </summary>
		private int ReadOctet()
		{
			int b = Read();
			if (b < 0)
			{
				throw new Asn1EndOfBufferException(this);
			}
			return b;
		}

		/// <summary>
		/// Skips contents of the given length; indefinite-length contents are skipped element by
		/// element up to and including their end-of-contents octets.
		/// </summary>
		private void SkipContents(int length)
		{
			if (length == Asn1Status.INDEFLEN)
			{
				Asn1Tag tag = new Asn1Tag();
				int elemLength;
				while (!((elemLength = DecodeTagAndLength(tag)) == 0 && tag.Equals(Asn1Tag.EOC)))
				{
					SkipContents(elemLength);
				}
			}
			else if (Skip(length) < length)
			{
				throw new Asn1EndOfBufferException(this);
			}
		}

		/// <summary>
		/// The tag read last, or null before any.
		/// </summary>
		public virtual Asn1Tag LastTag
		{
			get
			{
				return mLastTag;
			}
		}
	}
}
