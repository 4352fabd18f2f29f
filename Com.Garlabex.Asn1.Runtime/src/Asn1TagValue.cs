namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Universal tag numbers (X.680), usable as type codes and as Asn1Tag numbers.
	/// </summary>
	public class Asn1TagValue
	{
		public const short BOOLEAN = 1;
		public const short INTEGER = 2;
		public const short BITSTRING = 3;
		public const short OCTETSTRING = 4;
		public const short ENUMERATED = 10;
		public const short BMPSTRING = 30;
	}
}
