namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// The input stream operations of the decode buffers that read from a stream
	/// (Asn1BerInputStream, Asn1DerInputStream, Asn1PerInputStream).
	/// </summary>
	public interface Asn1InputStream
	{
		/// <summary>
		/// An estimate of the octets that can be read without blocking.
		/// </summary>
		int Available();
		void Close();
		void Mark();
		bool MarkSupported();
		void Reset();
		/// <summary>
		/// Skips up to nbytes octets and returns how many were skipped.
		/// </summary>
		long Skip(long nbytes);
	}
}
