using System;

namespace Com.Garlabex.Asn1.Runtime
{
	
	/// <summary>> This class encapsulates the ASN.1 T61String type. It stores a 'mValue'
	/// field which is set during decode. Encode copies the mValue field to
	/// the buffer given (so be sure to set it before calling encode!)
	/// Two forms of the decode/encode method are provided - one which
	/// handles the ASN.1 tagging and one which doesn't, so that the same
	/// class works in all cases.
	/// 
	/// <p>This class is a subclass of the Asn1RestrictedString class which
	/// handles format checking and create/copy
	/// routines for you automatically.  This class simply defines the space of
	/// characters that are allowed in each module.
	/// 
	/// </summary>
	[System.Serializable()]
	public class Asn1T61String:Asn1VarWidthCharString
	{
		/// <summary>
		/// Tag number 20 is the universal ASN.1 tag for T61String. Each override below passes
		/// it explicitly.
		/// </summary>
		public static readonly Asn1Tag _TAG = new Asn1Tag(Asn1Tag.UNIV, Asn1Tag.PRIM, 20);
		
		/// <summary>>Constructor. </summary>
		public Asn1T61String():base(20)
		{
		}
		
		/// <summary>> Copy constructor from a string that contains only allowed characters.</summary>
		public Asn1T61String(System.String data):base(data, 20)
		{
		}
		
		/// <summary>> Decode routine.  This form of the method is normally used for types which are
		/// not CHOICE elements. No ASN.1 tagging is expected. This form reads characters until
		/// the given number of characters has been read. This is useful for handling
		/// messages where encapsulated octet strings may have long length
		/// determinant values that will not fit into the fragmentation scheme. Use
		/// implicitLength = -1 for indefinite length strings.
		/// </summary>
		override public void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			// Forwards to the tagged form with _TAG, so the shared base routine works with the
			// T61String tag instead of a generic one.
			Decode(buffer, explicitTagging, implicitLength, _TAG);
		}
		
		/// <summary>> Encode routine.  This form of the method is normally used for types which are
		/// not CHOICE elements.  No ASN.1 tagging is expected.
		/// </summary>
		override public int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging)
		{
			return Encode(buffer, explicitTagging, _TAG);
		}
		
		/// <summary>> Encode routine.  This form of the method supports streaming mode encoding. It is
		/// normally used for types which are not CHOICE elements.  No ASN.1 tagging
		/// is expected.
		/// </summary>
		override public void  Encode(Asn1BerOutputStream outs, bool explicitTagging)
		{
			// Uses the same _TAG as the buffer forms, so streaming and buffered encodings carry
			// the same tag.
			outs.EncodeCharString(mValue, explicitTagging, _TAG);
		}
	}
}
