using System;

namespace Com.Garlabex.Asn1.Runtime
{
	
	/// <summary>
	/// Raised when SEQUENCE elements do not appear in the expected order.
	/// </summary>
	[System.Serializable()]
	public class Asn1SeqOrderException:Asn1Exception
	{
        /// <summary> Default constructor for an out of order exception.</summary>
        public Asn1SeqOrderException()
            : base("Elements in SEQUENCE not in correct order.")
		{
		}
	}
}
