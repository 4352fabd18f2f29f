using System;

namespace Com.Garlabex.Asn1.Runtime
{
    /// 
    /// IA5String class based on ASN.1 standard (X.680)
    /// 
    [Serializable()]
    public class Asn1IA5String : Asn18BitCharString
    {
        /// <summary>
        /// Universal tag 22 (0x16) is IA5String. It must match the 22 passed to the base
        /// constructors.
        /// </summary>
        public static readonly Asn1Tag _TAG = new Asn1Tag(Asn1Tag.UNIV, Asn1Tag.PRIM, 0x16);

        /// 
        /// Default constructor.
        /// 
        public Asn1IA5String() : base(22)
        {
        }

        /// 
        /// Constructs object with the supplied value.
        /// 
        /// @param data Input IA5String value.
        /// 
        public Asn1IA5String(System.String data) : base(data, 22)
        {
        }

        /// 
        /// This method decodes the IA5String field from the provided data buffer.  
        /// 
        /// @param buffer the encoded data in the decode buffer
        /// @param explicitTagging if explicit tagging is to be used
        /// @param implicitLength the length of the encoded data (in bytes); only needed if explicitTagging = false
        /// 
        public override void Decode(Asn1BerDecodeBuffer buffer, System.Boolean explicitTagging, System.Int32 implicitLength)
        {
            // Passing _TAG here makes the 8-bit string base match the IA5String tag.
            base.Decode(buffer, explicitTagging, implicitLength, _TAG);

        }

        /// 
        /// This method encodes the IA5String and writes into the provided buffer.  
        /// 
        /// @param buffer is the buffer for writing the encoded data
        /// @param explicitTagging if explicit tagging is to be used
        ///
        public override int Encode(Asn1BerEncodeBuffer buffer, System.Boolean explicitTagging)
        {
            // The base does the work; only this class's tag is supplied.
            return base.Encode(buffer, explicitTagging, _TAG);

        }

        /// 
        /// This method encodes the IA5String and writes into the provided buffer.  
        /// 
        /// @param buffer is the buffer for writing the encoded data
        /// @param explicitTagging if explicit tagging is to be used
        ///
        public override void Encode(Asn1BerOutputStream outs, System.Boolean explicitTagging)
        {

            // The stream form writes mValue through EncodeCharString with this tag and does not go
            // through base.Encode. Use the buffer form when the encoded length is needed.
            outs.EncodeCharString(mValue, explicitTagging, _TAG);

        }
    }
}
