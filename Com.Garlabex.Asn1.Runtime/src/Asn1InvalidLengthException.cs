using System;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Thrown when a length is not valid where it is found, for example an indefinite length on a
	/// primitive value or a length too large to represent.
	/// </summary>
	[Serializable()]
	public class Asn1InvalidLengthException : Asn1Exception
	{
		public Asn1InvalidLengthException()
			: base("Invalid length.")
		{
		}
	}
}
