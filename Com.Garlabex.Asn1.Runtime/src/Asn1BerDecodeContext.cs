namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Tracks the contents of one constructed BER element (a SEQUENCE, SET or SEQUENCE OF) while
	/// its elements are decoded: it knows when the contents are used up and matches the tag of
	/// the next element.
	/// </summary>
	public class Asn1BerDecodeContext
	{
		private Asn1BerDecodeBuffer mDecodeBuffer;
		/// <summary>
		/// Octet count of the buffer where the contents start.
		/// </summary>
		private int mDecBufByteCount;
		private int mElemLength;
		private Asn1Tag mTagHolder = new Asn1Tag();

		/// <param name="decodeBuffer">The buffer, positioned at the start of the contents.</param>
		/// <param name="elemLength">The contents length, -9999 for indefinite length.</param>
		public Asn1BerDecodeContext(Asn1BerDecodeBuffer decodeBuffer, int elemLength)
		{
			mDecodeBuffer = decodeBuffer;
			mDecBufByteCount = decodeBuffer.ByteCount;
			mElemLength = elemLength;
		}

		/// <summary>
		/// True when the contents are used up: for a definite length, when that many octets have
		/// been read; for an indefinite length, when the end-of-contents octets 00 00 come next
		/// (they are not consumed) or the data has ended.
		/// </summary>
		public virtual bool Expired()
		{
			if (mElemLength == Asn1Status.INDEFLEN)
			{
				mDecodeBuffer.Mark();
				int b1 = mDecodeBuffer.Read();
				int b2 = mDecodeBuffer.Read();
				mDecodeBuffer.Reset();
				return (b1 < 0) || (b1 == 0 && b2 == 0);
			}
			return (mDecodeBuffer.ByteCount - mDecBufByteCount) >= mElemLength;
		}

		/// <summary>
		/// Checks whether the next element in the contents has the given tag.
		/// </summary>
		/// <param name="tagClass">Tag class, for example 0x80 for context-specific.</param>
		/// <param name="tagForm">Tag form, 0 primitive or 0x20 constructed.</param>
		/// <param name="tagIDCode">Tag number.</param>
		/// <param name="elemLength">Receives the element's length (-9999 for indefinite).</param>
		/// <param name="advance">
		/// True to consume the tag and length on a match, so the element is decoded next with
		/// explicitTagging false; false only to look, so the element decodes its own tag.
		/// </param>
		/// <returns>
		/// True on a match; false if the tag differs or the contents are used up, and then nothing
		/// is consumed.
		/// </returns>
		public virtual bool MatchElemTag(short tagClass, short tagForm, int tagIDCode,
										 IntHolder elemLength, bool advance)
		{
			if (Expired())
			{
				return false;
			}
			if (advance)
			{
				return mDecodeBuffer.MatchTag(tagClass, tagForm, tagIDCode, mTagHolder, elemLength);
			}
			mDecodeBuffer.Mark();
			bool matched = mDecodeBuffer.MatchTag(tagClass, tagForm, tagIDCode, mTagHolder, elemLength);
			mDecodeBuffer.Reset();
			return matched;
		}
	}
}
