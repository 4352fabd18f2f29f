namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>> This class contains general constants that can be used throughout the code
	/// and be system-wide.  Just reference the variables by the class name and
	/// the variable name.
	/// </summary>
	public  class Asn1Status
	{
		/// <summary>* This is a constant used to define that the size of a length in a BER
		/// or DER encoding is indefinite.
		/// </summary>
		public const int INDEFLEN = - 9999;
	}
}
