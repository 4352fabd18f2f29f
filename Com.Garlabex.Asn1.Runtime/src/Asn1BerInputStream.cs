using System.IO;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Decodes BER-encoded values read from a stream.
	/// </summary>
	public class Asn1BerInputStream : Asn1BerDecodeBuffer, Asn1InputStream
	{
		/// <param name="istream">A stream giving the encoded message.</param>
		public Asn1BerInputStream(Stream istream) : base(istream)
		{
		}

		/// <summary>
		/// The octets left in a seekable stream, 0 for a stream that cannot seek.
		/// </summary>
		public virtual int Available()
		{
			Stream theStream = GetInputStream();
			if (theStream != null && theStream.CanSeek)
				return (int) (theStream.Length - theStream.Position);
			return 0;
		}

		/// <summary>
		/// Closes the stream.
		/// </summary>
		public virtual void Close()
		{
			Stream theStream = GetInputStream();
			if (theStream != null)
				theStream.Close();
		}

		/// <summary>
		/// Always true: the buffer keeps the octets read since Mark, so Reset works on any stream.
		/// </summary>
		public virtual bool MarkSupported()
		{
			return true;
		}
	}
}
