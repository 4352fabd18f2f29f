using System;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Thrown when a required element of a SEQUENCE or SET is absent from the encoding.
	/// </summary>
	[Serializable()]
	public class Asn1MissingRequiredException : Asn1Exception
	{
		/// <param name="buffer">The decode buffer, for the offset in the message.</param>
		public Asn1MissingRequiredException(Asn1BerDecodeBuffer buffer)
			: base(buffer, "SEQUENCE or SET is missing a required element.")
		{
		}
	}
}
