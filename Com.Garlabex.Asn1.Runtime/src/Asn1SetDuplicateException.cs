using System;

namespace Com.Garlabex.Asn1.Runtime{

    /// <summary>
    /// The repeated tag goes into the message so the duplicated SET element can be identified.
    /// </summary>
    [System.Serializable()]
    public class Asn1SetDuplicateException : Asn1Exception
    {
        /// <summary>> Default constructor for duplicate set element exception.</summary>
        public Asn1SetDuplicateException(Asn1BerDecodeBuffer buffer, Asn1Tag tag)
            : base(buffer, "Duplicate element with tag " + tag + " detected in SET.")
        {
        }
    }
}
