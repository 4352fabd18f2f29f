namespace Com.Garlabex.Asn1.Runtime
{
    /// <summary>Integer type to specify the products for which a license
    /// is granted. </summary>

    public class LicensedProduct:Asn1Integer
    {
        /// <summary>
        /// Product codes that the value may hold.
        /// </summary>
        public const int asn1c = 67;
        public const int asn1ve = 69;
        public const int xbinder = 82;

        /// <summary>No-argument constructor. </summary>
	    
        public LicensedProduct()
        {
        }
        
        /// <summary>One-argument constructor. </summary>

        public LicensedProduct(long value_):base(value_)
        {
        }

        /// <summary>Decode method. </summary>

        public override void Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
        {
            // Adds nothing to the base integer decode. The decoded value is not checked here
            // against the codes above.
            base.Decode(buffer, explicitTagging, implicitLength);
        }
    }
}
