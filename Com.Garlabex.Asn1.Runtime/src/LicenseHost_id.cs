using System.Collections;

namespace Com.Garlabex.Asn1.Runtime
{
    /// <summary>
    /// Holds the decoded host identifiers: a run of OCTET STRING values, one per identifier of
    /// the host.
    /// </summary>
    public class LicenseHost_id : Asn1Type
    {
        public Asn1OctetString[] elements;

        /// <summary>No-argument constructor. </summary>

        public LicenseHost_id()
        {
            // Stays null until Decode runs.
            elements = null;
        }

        /// <summary>
        /// Decodes BER.
        /// 
        /// </summary>
        /// <param name="buffer">BER encoded buffer.
        /// </param>
        /// <param name="explicitTagging">Indicates if explicit tagging is being used.
        /// </param>
        /// <param name="implicitLength">Length of the primitive value in octets when implicit tagging is used.
        ///
        /// </param>
        public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
        {
            int len = 0;
            if (explicitTagging)
                len = MatchTag(buffer, Asn1Tag.SEQUENCE);
            else
                len = implicitLength;
            ArrayList vec = new ArrayList();
            Asn1BerDecodeContext ctx = new Asn1BerDecodeContext(buffer, len);
            // Reads elements until the bytes counted by len are used up.
            while (!ctx.Expired())
            {
                Asn1OctetString elet = new Asn1OctetString();
                elet.Decode(buffer, true, 0);
                vec.Add(elet);
            }
            elements = new Asn1OctetString[vec.Count];
            Asn1Util.ToArray(vec, elements);
            if (explicitTagging && len == -9999)
                MatchTag(buffer, Asn1Tag.EOC);  // read end-of-contents
        }
    }
}
