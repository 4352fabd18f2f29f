using System;

namespace Com.Garlabex.Asn1.Runtime
{
    /// 
    /// Thrown when insufficient message data remains within an ASN.1 message buffer.
    ///
    [Serializable()]
    public class Asn1EndOfBufferException : Asn1Exception
    {
        /// 
        /// Constructor for run-time encode/decode errors
        /// @param buffer the decode buffer
        /// 
        public Asn1EndOfBufferException(Asn1DecodeBuffer buffer)
            : base(buffer, "Unexpected end-of-buffer encountered.")
        {
        }
    }
}
