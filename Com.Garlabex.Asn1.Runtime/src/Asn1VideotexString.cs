/*
 * Models an ASN.1 VideotexString: the constructors fix its tag number, and each BER decode or
 * encode override hands the inherited character-string routines one shared universal primitive
 * tag.
 */
using System;

namespace Com.Garlabex.Asn1.Runtime
{
	[Serializable]
   
	#pragma warning disable 1591
	
	public class Asn1VideotexString : Asn1VarWidthCharString
	{
		public Asn1VideotexString () : base(VIDEOTEXSTRING_TAG) {}

		public Asn1VideotexString (System.String data) :
			base(data, VIDEOTEXSTRING_TAG) {}

	    /// <summary>
	    /// Created once and reused by all three coding overrides, so decoded and encoded tags
	    /// always match.
	    /// </summary>
	    public static readonly Asn1Tag _TAG = new Asn1Tag(Asn1Tag.UNIV, Asn1Tag.PRIM, VIDEOTEXSTRING_TAG);

	    /// <see cref="Asn1BerCoderIface.Decode"/>
		public override void Decode (Asn1BerDecodeBuffer buffer,
									 bool explicitTagging,
									 int implicitLength)
		{
			Decode (buffer, explicitTagging, implicitLength, _TAG);
		}

		/// <see cref="Asn1BerCoderIface.Encode"/>
		public override int Encode (Asn1BerEncodeBuffer buffer,
												 bool explicitTagging)
		{
			return (Encode (buffer, explicitTagging, _TAG));
		}

		/// <see cref="Asn1BerCoderIface.Encode(Asn1BerOutputStream, bool)"/>
		 public override void Encode (Asn1BerOutputStream outs,
											  bool explicitTagging)
		{
			// Writes mValue straight to the stream with that tag.
			outs.EncodeCharString (mValue, explicitTagging, _TAG);
		}
	}

	#pragma warning restore 1591
}
