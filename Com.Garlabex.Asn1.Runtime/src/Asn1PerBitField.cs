namespace Com.Garlabex.Asn1.Runtime
{
	using System;
	/// <summary> A named bit field within a PER encoded message.</summary>
	public class Asn1PerBitField
	{
		/// <summary>
		/// Offset and count stay settable so a list can adjust the last field after it has been
		/// added.
		/// </summary>
		private int mBitCount;
		private int mBitOffset;
		private System.String mName;

		/// <summary> Gets the name of the field.
		/// 
		/// </summary>
		public virtual string Name
		{
			get
			{
				return mName;
			}
		}

		/// <summary> Gets or sets the number of bits in the field.
		/// 
		/// </summary>
		public virtual int BitCount
		{
			get
			{
				return mBitCount;
			}
			set
			{
				mBitCount = value;
			}
		}
		/// <summary> Gets or sets the bit offset in the message.
		/// 
		/// </summary>
		public virtual int BitOffset
		{
			get
			{
				return mBitOffset;
			}
			set
			{
				mBitOffset = value;
			}
		}

		/// <summary>
		/// The name is the dotted element path built by Asn1PerBitFieldList, plus an optional
		/// suffix.
		/// </summary>
		public Asn1PerBitField(System.String name, int bitOffset, int bitCount)
		{
			mName = name;
			mBitOffset = bitOffset;
			mBitCount = bitCount;
		}
		
		/// <summary> Sets the number of bits in the field and its bit offset. 
		/// 
		/// </summary>
		/// <param name="count">number of bits in the field.</param>
		/// <param name="offset">bit offset in the message.</param>
		public virtual void SetBitCountAndOffset(int count, int offset)
		{
			mBitCount = count;
			mBitOffset = offset;
		}
	}
}
