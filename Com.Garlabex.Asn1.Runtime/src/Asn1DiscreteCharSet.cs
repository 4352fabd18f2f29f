using System;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// This class represents an Asn1 Discrete Character Set.  
	/// </summary>
	public class Asn1DiscreteCharSet : Asn1CharSet
	{
		/// <summary>
		/// Holds the character codes in the order given. GetCharIndex and GetCharAtIndex use
		/// positions in this array.
		/// </summary>
		private int[] mCharSet;

		/// <summary>
		/// Initializes a character set that holds the string provided.
		/// All the characters in the string will be the character set
		/// </summary>
		/// <param name="charSet"> is the set of character contained in this character set</param>
		public Asn1DiscreteCharSet(System.String charSet) : base(charSet.Length)
		{
			mCharSet = new int[charSet.Length];
			// copy all the charcters in the charset in the mCharset array
			for (int i = 0; i < mCharSet.Length; i++)
			{
				// Each UTF-16 code unit becomes one entry, so "ABC" becomes 65, 66, 67.
				mCharSet[i] = charSet[i];
			}
		}

		/// <summary>
		/// Initializes a character set that holds the int array provided.
		/// All the characters in the array will be the character set
		/// The array must be sorted in ascending order.
		/// </summary>
		/// <param name="charSet"> is the array containing the character set</param>
		public Asn1DiscreteCharSet(System.Int32[] charSet) : base(charSet.Length)
		{
			// The caller's array is kept as it is, not copied, so later changes to it change this
			// set. It must be sorted ascending for MaxValue to hold.
			mCharSet = charSet;
		}

		/// <summary>
		/// Gets the character at the index requested from the array 
		/// containing the character set.
		/// </summary>
		/// <param name="index">of character to return</param>
		/// <returns>The character at the index requested</returns>
		/// <exception cref="Com.Garlabex.Asn1.Runtime.Asn1ConsVioException">
		/// If it cannot get the character because the character set does not
		/// contain enough characters.	
		/// </exception>
		public override int GetCharAtIndex(int index)
		{
			if (index >= mCharSet.Length)
			{
				throw new Asn1ConsVioException("character index", index);
			}
			return mCharSet[index];
		}

		/// <summary>
		/// Finds the index of the character provided within the character set.
		/// </summary>
		/// <param name="charValue">character whose index we must return</param>
		/// <returns>index of the character in the charset</returns>
		/// <exception cref="Com.Garlabex.Asn1.Runtime.Asn1ConsVioException">
		/// If cannot find the index of the character whose index 
		/// it must return.   
		/// </exception>
		public override int GetCharIndex(int charValue)
		{
			int i;
			// This is a linear scan. If a code appears twice, the first position wins. For the set
			// "ABC", 'C' gives 2.
			for (i = 0; i < mCharSet.Length && mCharSet[i] != charValue; i++);
			if (i >= mCharSet.Length)
			{
				throw new Asn1ConsVioException("character index", charValue);
			}
			return i;
		}

		/// <summary>
		/// Gets the "maximum" character of the known character set.
		/// Since the character set is sorted in ascending order, the
		/// maximum is the last element in the array.
		/// </summary>
		/// <value>
		/// The maximum character in the character set.
		/// </value>
		public override int MaxValue
		{
			get
			{
				// This relies on the ascending order. An empty set has no last element, so the
				// array access throws.
				return mCharSet[mCharSet.Length - 1];
			}
			
		}
	}
}
