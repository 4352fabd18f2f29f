using System;

namespace Com.Garlabex.Asn1.Runtime
{
    /// 
    /// This object encodes an ASN.1 type according to the Distinguished
    /// Encoding Rules (DER).
    /// 
    public class Asn1DerEncodeBuffer : Asn1BerEncodeBuffer
    {
        /// 
        /// This default constructor creates a message buffer of the
        /// default initial size.  This
        /// buffer will automatically expand as needed.
        /// 
        public Asn1DerEncodeBuffer()
            : base()
        {
            // The write index starts one below the size increment, so with an increment of 1024 it
            // is 1023. The base constructor runs first, so this value replaces whatever index the
            // base set.
            mByteIndex = mSizeIncrement - 1;
        }

        /// 
        /// This constructor initializes the size by which the encode
        /// buffer automatically expands.  In addition it initializes the
        /// buffer to its initial
        /// length. 
        /// 
        /// @param sizeIncrement The amount by which the message buffer
        ///           automatically expands when the buffer is full.
        /// 
        public Asn1DerEncodeBuffer(int sizeIncrement)
            : base(sizeIncrement)
        {
            mByteIndex = mSizeIncrement - 1;
        }

        /// 
        /// Indicates whether this encoding buffer uses the BER, CER or DER
        /// encoding rules.
        /// 
        /// @return Always returns false.
        /// 
        public override System.Boolean isBER()
        {
            // Returning false tells callers that this buffer follows DER, not plain BER.
            return false;
        }

        /// 
        /// This method determines the actual length of a bitstring
        /// within an ASN.1 message. 
        /// This is necessary because the trailing bits (bit values that
        /// are always 0) are removed from the encoded bit string. 
        /// 
        /// @param bitstr The bit string whose trailing zero bits are removed
        /// @return The trimmed length of the bit string
        /// 
        public override System.Int32 TrimBitString(Asn1BitString bitstr)
        {
            // Walk the bit string backwards and decrement number of bits
            // any time a zero bit is found.

            while (bitstr.numbits > 0)
            {
                // Bit numbits - 1 is the last bit still counted, so the scan moves from the end
                // toward the start.
                if (bitstr.Get(bitstr.numbits - 1) == true)
                {
                    break;
                }
                // This changes the caller's bit string in place. Bits 1,0,1,0,0,0,0,0 (index 0
                // first) end with numbits 3, and a string of all zero bits ends with 0.
                bitstr.numbits--;
            }

            return bitstr.numbits;
        }

    }
}
