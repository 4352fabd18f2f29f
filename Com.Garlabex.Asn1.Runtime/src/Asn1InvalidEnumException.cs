using System;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Thrown when an ENUMERATED value, or its name, is not one of the type's.
	/// </summary>
	[Serializable()]
	public class Asn1InvalidEnumException : Asn1Exception
	{
		/// <param name="value">The name that matches no enumerated value.</param>
		public Asn1InvalidEnumException(String value)
			: base("Invalid enumerated value: " + value)
		{
		}

		/// <param name="value">The number that matches no enumerated value.</param>
		public Asn1InvalidEnumException(long value)
			: base("Invalid enumerated value: " + value)
		{
		}
	}
}
