using System;

namespace Com.Garlabex.Asn1.Runtime{
    /// <summary>
    /// One form reports only the expected tag. The other also names the tag actually parsed, for
    /// when it is known.
    /// </summary>
    [System.Serializable()]
    public class Asn1TagMatchFailedException : Asn1Exception
    {
        /// <summary> Dedault constructor for tag match failed exception.</summary>
        public Asn1TagMatchFailedException(Asn1BerDecodeBuffer buffer, Asn1Tag expectedTag)
            : base(buffer, "Tag match failed: expected " + expectedTag)
        {
        }

        /// <summary> Constructor with parsed tag given</summary>
        public Asn1TagMatchFailedException(Asn1BerDecodeBuffer buffer,
            Asn1Tag expectedTag, Asn1Tag parsedTag)
            : base(buffer, "Tag match failed: expected " + expectedTag +
                    ", parsed " + parsedTag)
        {
        }
    }
}
