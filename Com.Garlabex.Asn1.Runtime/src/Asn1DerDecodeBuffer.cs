using System.IO;

namespace Com.Garlabex.Asn1.Runtime
{
	/// 
	/// This class is the decoding buffer for messages encoded with the
	/// Distinguished Encoding Rules (DER).
	/// 
	public class Asn1DerDecodeBuffer : Asn1BerDecodeBuffer
	{


		/// 
		/// This constructor sets the message buffer using supplied data.
		/// 
		/// @param msgdata The buffer containing the encoded ASN.1 message.
		/// 
		public Asn1DerDecodeBuffer(byte[] msgdata) : base (msgdata)
		{
    }

		/// 
		/// This constructor sets the message buffer using supplied input stream.
		/// 
		/// @param istream A stream providing access to the encoded ASN.1 message.
		/// 
		public Asn1DerDecodeBuffer(Stream istream) : base (istream)
		{
        
    }

     
	}
}
