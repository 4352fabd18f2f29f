/*
 * Reports a parser position as column and line numbers plus public and system identifiers.
 */
namespace Com.Garlabex.Asn1.Runtime
{
	public interface XmlSaxLocator
	{
		// Location methods
		int GetColumnNumber();
		int GetLineNumber();
		string GetPublicId();
		string GetSystemId();
	}
}
