/*
 * Lists the output operations that the XER and XML encoder interfaces share: typed values, raw
 * copies, document start and end, and indentation levels.
 */
namespace Com.Garlabex.Asn1.Runtime
{
	public interface Asn1XmlXerEncoder
	{
		void EncodeObjectId(int[] data);
		void EncodeByte(byte data);
		void EncodeBinStrValue(byte[] bits, int nbits);
		void EncodeHexStrValue(byte[] data);
		void EncodeNamedValueElement(string elemName);
		void EncodeStartDocument();
		void EncodeEndDocument();
		void EncodeData(string data);
		void Copy(byte[] data);
		void Copy(string data);
		void Copy(byte data);
		void Copy(byte[] data, int off, int len);
		void IncrLevel();
		void DecrLevel();
		void Indent();
	}
}
