using System.Collections;

namespace Com.Garlabex.Asn1.Runtime
{
    /// <summary>
    /// Holds the decoded host list. The content is a run of LicenseHost values, each wrapped in a
    /// constructed context tag [0].
    /// </summary>
    public class LicenseChoice_hosts : Asn1Type
    {
        public LicenseHost[] elements;

        /// <summary>No-argument constructor. </summary>

        public LicenseChoice_hosts()
        {
            // Stays null until Decode runs or an array is supplied.
            elements = null;
        }

        /// <summary> Convenience constructor to create
        /// a  array of fixed size.</summary>
        ///
        /// <param name="numRecords">The number of items in the array.
        /// </param>
	
        public LicenseChoice_hosts(int numRecords)
        {
            elements = new LicenseHost[numRecords];
        }

        /// <summary>Convenience constructor to instantiate array instance
        /// with the specified elements.
        /// </summary>

        public LicenseChoice_hosts(LicenseHost[] elements_)
        {
            elements = elements_;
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
            // With explicit tagging the SEQUENCE tag and its length are read here. Otherwise the
            // caller has already read the tag and passes its length.
            if (explicitTagging)
                len = MatchTag(buffer, Asn1Tag.SEQUENCE);
            else
                len = implicitLength;
            ArrayList vec = new ArrayList();
            Asn1BerDecodeContext ctx = new Asn1BerDecodeContext(buffer, len);
            // Reads elements until the bytes counted by len are used up.
            while (!ctx.Expired())
            {
                int  tagLen;
                
                LicenseHost elet = new LicenseHost();
                tagLen = MatchTag(buffer, Asn1Tag.CONTEXT, Asn1Tag.CONSTRUCTED, 0);
                elet.Decode(buffer, false, tagLen);
                vec.Add(elet);
                // A length of -9999 marks an indefinite-length element. Its end-of-contents marker
                // must be read before the next element tag.
                if (tagLen == -9999)
                    MatchTag(buffer, Asn1Tag.EOC);
            }
            // The array is always rebuilt from what was read. Empty content gives a zero-length
            // array, not null.
            elements = new LicenseHost[vec.Count];
            Asn1Util.ToArray(vec, elements);
            // An indefinite outer length needs its own end-of-contents marker read after the last
            // element.
            if (explicitTagging && len == -9999)
                MatchTag(buffer, Asn1Tag.EOC);  // read end-of-contents
        }
    }
}
