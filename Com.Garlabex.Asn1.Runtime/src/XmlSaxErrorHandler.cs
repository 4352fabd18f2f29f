/*
 * Receives parser problems as XmlException values, split into errors, fatal errors and warnings.
 */
using System.Xml;
namespace Com.Garlabex.Asn1.Runtime
{
	public interface XmlSaxErrorHandler
	{
		// Error handler methods
		void Error(XmlException exception);
		void FatalError(XmlException exception);
		void Warning(XmlException exception);
	}
}
