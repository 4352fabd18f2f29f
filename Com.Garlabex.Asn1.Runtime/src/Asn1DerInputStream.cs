using System.IO;

namespace Com.Garlabex.Asn1.Runtime
{
	/// 
	/// Input stream decoding class for BER/DER-formatted
    /// ASN.1 data.
    /// 
    public class Asn1DerInputStream : Asn1DerDecodeBuffer, Asn1InputStream
    {
        /// 
        /// This constructor sets the message buffer using supplied input stream.
        /// 
        /// @param istream A stream providing access to the encoded ASN.1 message.
        /// 
        public Asn1DerInputStream(Stream istream)
            : base(istream)
        {
             
        }


        /// 
        /// Returns an estimate of the number of bytes that can be read
        /// (or skipped over) from this input stream without blocking by
        /// the next invocation of a method for this input stream.
        /// 
        /// @return   an estimate of the number of bytes that can be read (or
        /// skipped over) from this input stream
        /// without blocking, or 0 when it reaches the end of the input stream.
        /// 
        public virtual int Available()
        {
            // With no underlying stream this returns 0. Stream.Length and Position need a seekable
            // stream; on a stream that cannot seek they throw NotSupportedException.
            Stream theStream = GetInputStream();
            if (theStream != null)
                return ((int)(theStream.Length - theStream.Position));
            else
                return 0;
        }

        /// 
        /// Closes this input stream and releases any system resources
        /// associated with the stream. 
        /// Closing a previously-closed stream, however, has no effect.
        /// 
        public virtual void Close()
        {
            // With no underlying stream, Close does nothing.
            Stream theStream = GetInputStream();
            if (theStream != null)
                theStream.Close();
 
        }

        /// 
        /// Marks the current position in this input stream. 
        /// A subsequent call to the reset method repositions this stream at the last marked position so that subsequent reads re-read the same bytes.
        public override void Mark()
        {
            // This only delegates. Whether a later Reset can rewind depends on the base buffer;
            // MarkSupported reports CanSeek.
            base.Mark();
    
        }

        /// 
        /// Tests if this input stream supports the mark and reset methods.
        /// 
        /// @return  true if this stream instance supports the mark and
        /// reset methods; false otherwise
        /// 
        public virtual bool MarkSupported()
        {
            // Mark and reset are reported as supported only when the underlying stream can seek.
            Stream theStream = GetInputStream();
            if (theStream != null)
                return (theStream.CanSeek);
            else
                return false;
        }

        /// 
        /// Repositions this stream to the position at the time the mark method was last called on this input stream.
        /// 
        public override void Reset()
        {
            base.Reset();
    
        }

     
        /// 
        /// Skips over and discards nbytes bytes of data from this
        /// input stream. The skip method may, for a variety of reasons,
        /// end up skipping over some smaller number of bytes, possibly
        /// 0. If n is negative, no bytes are skipped.
        /// 
	/// @param   n   the number of bytes to be skipped.
	/// @return      the actual number of bytes skipped.
        public override long Skip(long nbytes)
        {
            // This returns the count the base actually skipped, which may be less than nbytes.
            return base.Skip(nbytes);
        }
	}
}
