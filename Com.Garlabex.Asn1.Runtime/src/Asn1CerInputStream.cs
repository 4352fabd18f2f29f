using System.IO;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Derived class to implement buffered character-oriented input stream for CER.
	/// </summary>
	/// <seealso cref="Asn1InputStream">
	/// </seealso>
	public class Asn1CerInputStream : Asn1BerInputStream
	{

		/// <summary>
		/// Adds nothing to Asn1BerInputStream, so CER input is read by the BER stream logic
		/// unchanged.
		/// </summary>
		public Asn1CerInputStream(System.IO.Stream istream) 
			: base(istream)
		{
		}
	} // end class Asn1CerInputStream

} // end namespace Com.Garlabex.ASN1.Runtime
