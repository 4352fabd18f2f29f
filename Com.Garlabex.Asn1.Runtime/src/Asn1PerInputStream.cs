namespace Com.Garlabex.Asn1.Runtime
{
	using Stream = System.IO.Stream;
	
	/// <summary>Input stream for decoding PER message buffer stream.  This is a convenience class
	/// which implements all the necessary functions in Java InputStream class in order to
	/// decode ASN.1 value using Asn1PerDecodeBuffer.
	/// 
	/// @see Asn1PerDecodeBuffer
	/// @see Asn1PerOutputStream
	/// @see Asn1PerEncodeBuffer
	/// @see com.garlabex.asn1j.runtime.per.Asn1PerType.
	/// @since 4.4
	/// </summary>
	public class Asn1PerInputStream:Asn1PerDecodeBuffer, Asn1InputStream
	{
		
		/// <summary>Initializes the input stream by reading encoded PER message
		/// from the stream supplied with the argument 'istream'.
		/// The 'aligned' argument specifies whether PER message
		/// is encoded using aligned or unaligned  PER data encoding rule.
		/// 
		/// </summary>
		/// <param name="istream">The stream used to read the encoded message from.
		/// </param>
		/// <param name="aligned">If true, the message being decoded is has been
		/// PER aligned encoded.  Otherwise the message has been
		/// PER unaligned encoded.
		/// </param>
		public Asn1PerInputStream(Stream istream, bool aligned):
		    base(istream, aligned)
		{
		}
		
		
		/// <summary>Returns an estimate of the number of bytes that can be read (or
		/// skipped over) from this input stream before blocking by next invocation
		/// of a method for this input stream. The next caller might be the same
		/// thread or or another thread. Returns 0 if no input stream is
		/// specified.
		/// </summary>
		/// <returns>An estimate of the number of bytes that can be read
		/// (or skipped over) from this input stream
		/// without blocking.
		/// </returns>
		public virtual int Available()
		{
			Stream ins = GetInputStream();
			
			// Length and Position both need a seekable stream; a non-seekable one throws here.
			if (ins != null)
				return (int) (ins.Length - ins.Position);
			
			return 0;
		}
		
		
		/// <summary>Closes this input stream and releases any system resources
		/// associated with the input stream.
		/// </summary>
		public virtual void  Close()
		{
			Stream ins = GetInputStream();
			
			if (ins != null)
				ins.Close();
		}
		
		
		/// <summary>Marks the current position in this input stream. A subsequent
		/// call to the reset method repositions this stream at the last marked
		/// position so that subsequent reads re-read the same bytes.
		/// </summary>
		public override void  Mark()
		{
			base.Mark();
		}
		
		
		/// <summary>Tests if this input stream supports the mark and reset methods.
		/// </summary>
		/// <returns>True if this true type supports the mark and reset method;
		/// false otherwise.
		/// </returns>
		public virtual bool MarkSupported()
		{
			// Reports the underlying stream's CanSeek.
			Stream ins = GetInputStream();
			
			if (ins != null)
				return ins.CanSeek;
			
			return false;
		}
		
		
		/// <summary>Repositions this stream to the position at the time the mark
		/// method was last called on this input stream.
		/// </summary>
		public override void  Reset()
		{
			base.Reset();
		}
		
		
		/// <summary>Skips over and discards n bytes of data from the input
		/// stream. The skip method may, for a variety of
		/// reasons, end up skipping over some smaller number of bytes,
		/// possibly 0. The actual number of bytes skipped is returned.
		/// 
		/// </summary>
		/// <param name="nbytes">The number of bytes to be skipped.
		/// </param>
		/// <returns>The actual number of bytes skipped.
		/// </returns>
		public override long Skip(long nbytes)
		{
			return base.Skip(nbytes);
		}
	}
}
