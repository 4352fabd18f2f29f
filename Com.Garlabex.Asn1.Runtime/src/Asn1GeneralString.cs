using System;

namespace Com.Garlabex.Asn1.Runtime
{
    /// 
    /// GeneralString class based on ASN.1 standard (X.680)
    /// 
    [Serializable()]
    public class Asn1GeneralString : Asn1VarWidthCharString
    {
        /// <summary>
        /// Universal tag 27 (0x1B) is GeneralString. It must match the 27 passed to the base
        /// constructors.
        /// </summary>
        public static readonly Asn1Tag _TAG = new Asn1Tag(Asn1Tag.UNIV, Asn1Tag.PRIM, 0x1B);

        /// 
        /// Default constructor.
        /// 
        public Asn1GeneralString()
            : base(27)
        {
        }

        /// 
        /// Constructs object with the supplied value.
        /// 
        /// <param name="data"> Input GeneralString value.</param>
        public Asn1GeneralString(System.String data)
            : base(data, 27)
        {
        }

        /// 
        /// This method decodes the GeneralString field from the provided data buffer.  
        /// 
        /// @param buffer the encoded data in the decode buffer
        /// @param explicitTagging if explicit tagging is to be used
        /// @param implicitLength the length of the encoded data (in bytes); only needed if explicitTagging = false
        /// 
        public override void Decode(Asn1BerDecodeBuffer buffer, System.Boolean explicitTagging, System.Int32 implicitLength)
        {
            // Passing _TAG here makes the base match the GeneralString tag instead of a generic
            // one.
            base.Decode(buffer, explicitTagging, implicitLength, _TAG);

        }

        /// 
        /// This method encodes the GeneralString and writes into the provided buffer.  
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
        /// This method encodes the GeneralString and writes into the provided buffer.
        /// This method should not be used for length determination.  Use the other
        /// encode method instead
        /// 
        /// @param buffer is the buffer for writing the encoded data
        /// @param explicitTagging if explicit tagging is to be used
        ///
        public override void Encode(Asn1BerOutputStream outs, System.Boolean explicitTagging)
        {

            // The stream form writes mValue straight through EncodeCharString with this tag and
            // does not go through base.Encode. Use the buffer form when the encoded length is
            // needed.
            outs.EncodeCharString(this.mValue, explicitTagging, _TAG);

        }
    }
}
