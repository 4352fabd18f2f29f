/*
 * Lexical callbacks: comments as a char slice, plus start and end of CDATA sections, DTDs and
 * entities.
 */
namespace Com.Garlabex.Asn1.Runtime
{
	public interface XmlSaxLexicalHandler
	{
		void Comment(char[] ch, int start, int length);
		void EndCDATA();
		void EndDTD();
		void EndEntity(string name);
		void StartCDATA();
		void StartDTD(string name, string publicId, string systemId);
		void StartEntity(string name);
	}
}
