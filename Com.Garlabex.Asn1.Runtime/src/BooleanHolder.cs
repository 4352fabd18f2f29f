namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary> This class provides a way to temporarily interpret an immutable
	/// <code>boolean</code> value as a mutable container suitable for
	/// storing a reference to a value.</summary>

	
	public sealed class BooleanHolder
	{
		
		/// <summary>The internal mutable <code>boolean</code> value.</summary>
		public bool mValue;
		
		/// <summary> No-argument constructor.</summary>
		
		public BooleanHolder()
		{
		}
		
		/// <summary> Convenience constructor to create a holder for a <code>bool</code>
		/// with an initial value.</summary>
		
		/// <param name="value"> <code>boolean</code> reference with which to initialize the
		/// holder instance.</param>
		public BooleanHolder(bool value)
		{
			// Lets a called method set a bool that the caller reads back afterwards. The default
			// constructor leaves mValue false.
			mValue = value;
		}
	}
}
