using System;
using System.Collections;

namespace Com.Garlabex.Asn1.Runtime
{
    /// <summary>Bit string holding the license feature flags. </summary>

    public class LicenseBitFlags:Asn1BitString
    {

        /// <summary>License bit indices. </summary>
        public static readonly int der = 1;
        /// <summary>
        /// Each value is a bit index in the string, not a mask. The indices run from ber at 0 to
        /// csharp at 11, so their order in the source does not matter.
        /// </summary>
        public static readonly int ber = 0;
        public static readonly int per = 2;
        public static readonly int cpp = 4;
        public static readonly int java = 5;
        public static readonly int limited = 10;
        /// <summary>
        /// last is one above the highest index in use, csharp at 11, rather than a feature of its
        /// own.
        /// </summary>
        public static readonly int last = 12;
        public static readonly int xer = 3;
        public static readonly int pro = 6;
        public static readonly int eval = 7;
        public static readonly int ac = 8;
        public static readonly int rt = 9;
        public static readonly int csharp = 11;

        /// <summary>No-argument constructor. </summary>

        public LicenseBitFlags():base()
        {
            // Two octets give 16 bits, which is enough for indices 0 to 11.
            mValue = new byte[2];
        }


        /// <summary>Convenience constructor which creates a BitString with the
        /// specified boolean values.
        /// </summary>
        public LicenseBitFlags(bool[] bitValues):base(bitValues)
        {
        }

        /// <summary>Convenience constructor which creates a BitString with the
        /// specified BitArray.
        /// </summary>
        public LicenseBitFlags(BitArray bitArray):base(bitArray)
        {
        }

        /// <summary>Convenience constructor which instantiates a BitString
        /// with the value of the specified String.
        /// </summary>
        public LicenseBitFlags(System.String value_):base(value_)
        {
        }

        /// <summary>Convenience constructor which assigns a "secondary reference"
        /// to an external buffer as the internal value.
        ///
        /// </summary>
        /// <param name="numbits_">Number of bits in the BitString value.
        /// </param>
        /// <param name="data">Array of byte octets of the BitString.
        /// </param>
        public LicenseBitFlags(int numbits_, byte[] data):base(numbits_, data)
        {
        }
    }
}
