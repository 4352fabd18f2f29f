namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary> This class provides a way to temporarily convert any value (such
	/// as an immutable <code>int</code>) to a reference type, that is, to
	/// a mutable container suitable for storing a reference to the value. 
	/// The visibility of the internal value has been made public
	/// so that value assignments and access can occur without the need 
	/// for accessor methods.</summary>
	
	public sealed class IntHolder
	{
		
		/// <summary>The internal mutable <code>int</code> value.</summary>
		public int mValue;
		
		/// <summary> No-argument constructor.</summary>
		
		public IntHolder()
		{
		}
		
		/// <summary> Convenience constructor to create a holder for an <code>int</code>
		/// with an initial value.</summary>
		
		/// <param name="value"> <code>int</code> with which to initialize the
		/// value.</param>
		public IntHolder(int value)
		{
			// The public field lets a called method hand back an int through the shared holder.
			// The default constructor leaves mValue at 0.
			mValue = value;
		}
	}
}
