/*
 * Extends the shared XML/XER encoder with namespace-prefixed element output, XSI attributes, plain
 * attributes, a helper and a read-write state.
 */
using System.Xml.XPath;
using System.Xml.Serialization;
namespace Com.Garlabex.Asn1.Runtime
{
	public interface Asn1XmlEncoder : Asn1XmlXerEncoder
	{
		int State
		{
			get;
			set;
		}
		Asn1XmlEncodeHelper Helper
		{
			get;
		}
		void SetXSIAttrs(Asn1XmlXSIAttrs value);
		/// <summary>
		/// The terminate flag is taken by start and empty elements but not by end elements.
		/// </summary>
		void EncodeStartElement(string elemName, string nsPrefix, 
			bool terminate);
		void EncodeEndElement(string elemName, string nsPrefix);
		void EncodeEmptyElement(string elemName, string nsPrefix, 
			bool terminate);
		void EncodeNamedValue(string valueName, string elemName, string nsPrefix);
		void EncodeDoubleValue(double value, string elemName, 
			string nsPrefix);
		void EncodeXSIAttrs();
		void EncodeAttr(string qname, string data);
	}
}
