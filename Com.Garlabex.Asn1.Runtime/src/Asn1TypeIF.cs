/*
 * Declares what an ASN.1 type implementing it must support: decoding and encoding in PER, BER, XER
 * and XML forms, printing to a text writer, and an open-type flag.
 */
using System.IO;
namespace Com.Garlabex.Asn1.Runtime
{
	public interface Asn1TypeIF
	{
		// Decoding methods
		void Decode(Asn1PerDecodeBuffer buffer);
		/// <summary>
		/// The reader is typed as object, so any reader instance can be passed, paired with either
		/// a byte stream or an XML URI.
		/// </summary>
		void Decode(object reader, System.IO.Stream byteStream);
		void Decode(object reader, string xmlURI);
		void Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, 
			int implicitLength);
		// Encoding methods
		void Encode(Asn1PerEncodeBuffer buffer);
		void Encode(Asn1PerOutputStream outs);
		void Encode(Asn1XerEncoder buffer);
		void Encode(Asn1XmlEncoder buffer);
		/// <summary>
		/// Only the BER buffer overload returns an int; explicitTagging is passed to both BER
		/// encoders.
		/// </summary>
		int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging);
		void Encode(Asn1BerOutputStream outs, bool explicitTagging);
		void Encode(Asn1XerEncoder buffer, string elemName);
		void Encode(Asn1XmlEncoder buffer, string elemName, 
			string nsPrefix);

		// Print method
		void Print(System.IO.TextWriter outs, string varName, int level);

		// OpenType methods
		bool IsOpenType();
		/// <summary>
		/// This pairs with IsOpenType, and the interface offers no way to clear the flag.
		/// </summary>
		void SetOpenType();

	} //	base interface
}
