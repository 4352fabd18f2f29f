using System;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Class to contain a Character set defined as a
	/// character range defined by single contiguous
	/// lower and upper bounds.
	/// </summary>
	public class Asn1CharRange : Asn1CharSet
	{
		protected internal int mLower;
		protected internal int mUpper;

		/// <summary>
		/// Create new Character Range character set
		/// with provided bounds.
		/// </summary>
		/// <param name="lower">
		/// Lower bounds of character set.
		/// </param>
		/// <param name="upper">
		/// Upper bounds of character set.
		/// </param>
		public Asn1CharRange(int lower, int upper) : base(upper - lower + 1)
		{
			// The set size counts both bounds: a range of 32 to 126 gives 126 - 32 + 1 = 95
			// characters.
			mLower = lower;
			mUpper = upper;
		}

		/// <summary> 
		/// Returns the character at the defined index, ensuring that it
		/// is within the value bounds of the character set.
		/// </summary>
		/// <param name="index">
		/// Index to look up in character set.
		/// </param>
		/// <returns> 
		/// Character at defined index.
		/// </returns>
		public override int GetCharAtIndex(int index)
		{
			// Index 0 maps to mLower, so with lower 32, index 33 gives 65. Results above mUpper
			// throw.
			index += mLower;	//increment by the lower bound of the set.
			if (index > mUpper)
				throw new Asn1ConsVioException("character index", index);
			return index;
		}

		/// <summary> 
		/// Get the index of the passed in character.  Conversion
		/// from the index is needed since a character range may
		/// not start at 0.  For example, a range from 1 to 127
		/// is between one and seven bits while with base 0
		/// this would be one to eight bits.  This method returns
		/// the base zero index.
		/// </summary>
		/// <param name="charValue">
		/// Character value to obtain the index fo
		/// </param>
		/// <returns> 
		/// Base zero index of the character.
		/// </returns>
		public override int GetCharIndex(int charValue)
		{
			// The offset from mLower; for example, 65 with lower 32 gives 33. Values below mLower
			// throw.
			int index = charValue - mLower;
			if (index < 0)
				throw new Asn1ConsVioException("character index", charValue);
			return index;
		}

		/// <summary>
		/// Returns the maximum value for the characters in this character set.
		/// This is used to determine if the character set can be represented as an
		/// octet string with the highest bit of each octet unused.  This is only
		/// relevant if UnalignedBasic PER encoding rules are used.
		/// </summary>
		/// <returns>
		/// Maximum character value of the set.
		/// </returns>
		public override int MaxValue
		{
			get
			{
				// The upper bound, not the set size: the range 32..126 gives 126.
				return mUpper;
			}
		}
	} // end class Asn1CharRange
}
