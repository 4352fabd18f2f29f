namespace Com.Garlabex.Asn1.Runtime
{
	using System;
	/// <summary> List of bit fields used for tracing PER encoding and decoding.</summary>
	public class Asn1PerBitFieldList
	{
		private System.Collections.ArrayList mBitFieldList = new System.Collections.ArrayList();
		private System.Text.StringBuilder mNameBuffer = new System.Text.StringBuilder();
		/// <summary>
		/// This is where the last name segment starts in mNameBuffer, at its '.' when it is not the
		/// first segment. RemoveLastElemName truncates to here.
		/// </summary>
		private int mLastElemNameStartIndex;
		private Asn1PerBitField mCurrBitField;

		public Asn1PerBitFieldList()
		{
			
		}

		/// <summary> Adds an element name.
		/// 
		/// </summary>
		/// <param name="name">name of the element ex: element, field variable.</param>
		/// <param name="arrayx">array index or -1.</param>
		public virtual void AddElemName(System.String name, int arrayx)
		{
			// For example, with "a.b" in the buffer, AddElemName("c", 2) gives "a.b.c[2]" with a
			// start index of 3.
			mLastElemNameStartIndex = mNameBuffer.Length;
			if (mLastElemNameStartIndex > 0)
			{
				mNameBuffer.Append(".");
			}
			mNameBuffer.Append(name);
			if (arrayx >= 0)
			{
				mNameBuffer.Append("[" + arrayx + "]");
			}
		}
		
		/// <summary> Gets an iterator over the trace list.</summary>
		/// <returns> An iterator object.</returns>
		public virtual System.Collections.IEnumerator Iterator()
		{
			return mBitFieldList.GetEnumerator();
		}

		/// <summary> Creates and adds a new bit field to the bit list.
		/// 
		/// </summary>
		/// <param name="nameSuffix">suffix appended to the current name, or null.</param>
		/// <param name="bitOffset">offset of the bit field.</param>
		/// <param name="bitCount">number of bits in the field.</param>
		/// <returns>The new bit field.</returns>
		public virtual Asn1PerBitField NewBitField(System.String nameSuffix, int bitOffset, int bitCount)
		{
			System.String name = mNameBuffer.ToString();
			if (nameSuffix != null)
			{
				name = name + " " + nameSuffix;
			}
			mCurrBitField = new Asn1PerBitField(name, bitOffset, bitCount);
			// Inserting at Count appends, so fields stay in creation order. The printer depends on
			// that order to find each next field's offset.
			mBitFieldList.Insert(mBitFieldList.Count, mCurrBitField);
			return mCurrBitField;
		}
		
		/// <summary> Removes the last element name from the current names.</summary>
		public virtual void RemoveLastElemName()
		{
			// After truncating, the scan goes back to the previous '.' so nested names can be
			// removed one level at a time. For example, "a.b.c" with index 3 becomes "a.b" with
			// index 1, and then "a" with index 0.
			mNameBuffer.Length = mLastElemNameStartIndex;
			if (mLastElemNameStartIndex > 0)
			{
				mLastElemNameStartIndex--;
				for (; mLastElemNameStartIndex > 0; mLastElemNameStartIndex--)
				{
					if (mNameBuffer[mLastElemNameStartIndex] == '.')
						break;
				}
			}
		}
		
		/// <summary> Resets the trace buffer.</summary>
		public virtual void Reset()
		{
			mBitFieldList.Clear();
			mNameBuffer.Length = 0;
			mLastElemNameStartIndex = 0;
		}

		/// <summary> Sets the offset for the last bit field inserted.</summary>
		/// <param name="value">offset.</param>
		public virtual int BitOffset
		{
			set
			{
				// This has no effect until a bit field has been added.
				if (mCurrBitField != null)
				{
					mCurrBitField.BitOffset = value;
				}
			}
		}
		/// <summary> Gets the last bit field added to this list.</summary>
		public virtual Asn1PerBitField CurrBitField
		{
			get
			{
				return mCurrBitField;
			}
		}
	}
}
