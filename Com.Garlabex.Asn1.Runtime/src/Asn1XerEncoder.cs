/*
 * Adds XER element and value output and a read-write encoder state to the shared XML/XER encoder
 * operations.
 */
namespace Com.Garlabex.Asn1.Runtime
{
	public interface Asn1XerEncoder : Asn1XmlXerEncoder
	{
		int State
		{
			get;
			set;
		}
		void EncodeStartElement(string elemName);
		void EncodeEndElement(string elemName);
		void EncodeEmptyElement(string elemName);
		void EncodeNamedValue(string valueName, string elemName);
		void EncodeRealValue(double value, string elemName);
	}
}
