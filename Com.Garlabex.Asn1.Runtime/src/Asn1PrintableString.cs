namespace Com.Garlabex.Asn1.Runtime
{
	using System;

	/// <summary>This class implements the type tag number for the ASN.1 PrintableString type.
	/// </summary>
	/// <seealso cref="Asn1GeneralString.Decode(Asn1BerDecodeBuffer,bool,int)">
	/// </seealso>
	/// <seealso cref="Asn1GeneralString.Encode(Asn1BerEncodeBuffer,bool)">
	/// </seealso>
	[Serializable]
	public class Asn1PrintableString:Asn18BitCharString
	{
		/// <summary>
		/// PrintableString is universal tag 19, primitive.
		/// </summary>
		public static readonly Asn1Tag _TAG = new Asn1Tag(Asn1Tag.UNIV, Asn1Tag.PRIM, 19);
		
		public Asn1PrintableString():base(19)
		{
		}
		
		/// <summary>This constructor initializes the object with the
		/// passed in value.
		/// </summary>
		/// <param name="data">A string to set the data value to.
		/// </param>
		public Asn1PrintableString(System.String data):base(data, 19)
		{
		}
		
		/// <summary>This function decodes the tag and length of the PrintableString
		/// object from an encoded message buffer.
		/// </summary>
		/// <param name="buffer">The buffer containing the encoded
		/// data to be decoded.
		/// </param>
		/// <param name="explicitTagging">Flag to specify whether to check for
		/// explicit tag.
		/// </param>
		/// <param name="implicitLength">The length of the encoded
		/// data if implicit tagging is used.
		/// </param>
		/// <exception cref="DecoderException">DecoderException if decoding fails.
		/// This exception subclass indicates a problem with the decode.
		/// </exception>
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			// Passes the fixed PrintableString tag so that the tag is checked during decoding.
			Decode(buffer, explicitTagging, implicitLength, _TAG);
		}
		
		/// <summary>This function encodes the tag and length of the PrintableString
		/// object to an encoded message buffer by building the object internal
		/// data.
		/// </summary>
		/// <param name="buffer">The buffer containing the encoded
		/// data to be decoded.
		/// </param>
		/// <param name="explicitTagging">Flag to specify whether to encode an
		/// explicit tag.
		/// </param>
		/// <exception cref="EncoderException">EncoderException if encoding fails.</exception>
		/// <returns>int the length of encoded bytes.
		/// </returns>
		public override int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging)
		{
			return Encode(buffer, explicitTagging, _TAG);
		}
		
		/// <summary>This function encodes the tag and length of the PrintableString
		/// object to an encoded message buffer by building the object internal
		/// data.
		/// </summary>
		/// <param name="outs">The Asn1BerOutputStream containing the encoded
		/// data to be decoded.
		/// </param>
		/// <param name="explicitTagging">Flag to specify whether to encode an
		/// explicit tag.
		/// </param>
		/// <exception cref="EncoderException">EncoderException if encoding fails.</exception>
		public override void  Encode(Asn1BerOutputStream outs, bool explicitTagging)
		{
			// The string is written with the PrintableString tag, using explicit tagging only if
			// explicitTagging is set.
			outs.EncodeCharString(mValue, explicitTagging, _TAG);
		}
	}
}
