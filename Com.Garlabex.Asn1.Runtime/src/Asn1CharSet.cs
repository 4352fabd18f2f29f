using System;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Base class for a permitted alphabet (a character set constraint). The number of
	/// characters in the set fixes how many bits PER spends on each character.
	/// </summary>
	public abstract class Asn1CharSet
	{
		/// <summary>
		/// Bits per character in unaligned and in aligned PER, worked out once from the set size.
		/// </summary>
		private int mUBitsPerChar;
		private int mABitsPerChar;

		/// <summary>
		/// Creates a character set of the given number of characters.
		/// </summary>
		/// <param name="nchars">
		/// Number of characters in the set.
		/// </param>
		protected internal Asn1CharSet(int nchars)
		{
			// Unaligned PER uses the smallest number of bits that holds every index, 0 to
			// nchars - 1 (X.691): 95 characters need 7 bits, 11 characters 4 bits.
			mUBitsPerChar = 0;
			for (int n = nchars - 1; n > 0; n >>= 1)
				mUBitsPerChar++;

			// Aligned PER rounds that up to a power of two, so 7 bits become 8 and 3 bits 4.
			mABitsPerChar = 1;
			while (mABitsPerChar < mUBitsPerChar)
				mABitsPerChar <<= 1;
		}

		/// <summary>
		/// Returns the character at the given base zero index of the set.
		/// </summary>
		/// <param name="index">
		/// Index to look up in the character set.
		/// </param>
		/// <returns>
		/// Character at the index.
		/// </returns>
		public abstract int GetCharAtIndex(int index);

		/// <summary>
		/// Returns the base zero index of the given character in the set.
		/// </summary>
		/// <param name="charValue">
		/// Character value to obtain the index of.
		/// </param>
		/// <returns>
		/// Base zero index of the character.
		/// </returns>
		public abstract int GetCharIndex(int charValue);

		/// <summary>
		/// Returns the largest character value of the set.
		/// </summary>
		public abstract int MaxValue
		{
			get;
		}

		/// <summary>
		/// Returns the number of bits used to encode one character of this set.
		/// </summary>
		/// <param name="aligned">
		/// True for aligned PER, false for unaligned PER.
		/// </param>
		/// <returns>
		/// Number of bits per character.
		/// </returns>
		public virtual int GetNumBitsPerChar(bool aligned)
		{
			return aligned ? mABitsPerChar : mUBitsPerChar;
		}
	} // end class Asn1CharSet
}
