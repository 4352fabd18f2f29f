/*
 * Defines callbacks an XML parser invokes for content: document and element boundaries, character
 * data, whitespace, prefix mappings, processing instructions and skipped entities.
 */
using System.Xml.XPath;
using System.Xml.Serialization;
namespace Com.Garlabex.Asn1.Runtime
{
	public interface XmlSaxContentHandler
	{
		// Content handler methods
		void Characters(char[] ch, int start, int length);
		void EndDocument();
		void EndElement(string namespaceURI, string localName, 
			string qName);
		void EndPrefixMapping(string prefix);
		void IgnorableWhitespace(char[] Ch, int Start, int Length);
		void ProcessingInstruction(string target, string data);
		void SetDocumentLocator(XmlSaxLocator locator);
		void SkippedEntity(string name);
		void StartDocument();
		void StartElement(string namespaceURI, string localName, 
			string qName, XmlAttributes atts);
		void StartPrefixMapping(string prefix, string uri);
	}
}
