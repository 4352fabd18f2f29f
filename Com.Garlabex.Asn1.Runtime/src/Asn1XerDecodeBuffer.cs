/*
 * Wraps an XML source string in an XmlSource at construction and exposes that single instance
 * read-only through InputSource.
 */
namespace Com.Garlabex.Asn1.Runtime
{
	#pragma warning disable 1591
	public class Asn1XerDecodeBuffer
	{
	    protected internal XmlSource mInputSource;
        public Asn1XerDecodeBuffer(string source)
        {
            mInputSource = new XmlSource(source);
        }

        public virtual XmlSource InputSource
	    {
	        get { return mInputSource; }
	    }
    }

	#pragma warning restore 1591
}
