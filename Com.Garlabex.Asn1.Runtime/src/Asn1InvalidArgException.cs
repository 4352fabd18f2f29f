using System;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Thrown when a runtime method is called with an argument it cannot use.
	/// </summary>
	[Serializable()]
	public class Asn1InvalidArgException : Asn1Exception
	{
		/// <param name="name">The argument's name.</param>
		/// <param name="value">The argument's value as text.</param>
		public Asn1InvalidArgException(String name, String value)
			: base("Invalid argument " + name + ": " + value)
		{
		}
	}
}
