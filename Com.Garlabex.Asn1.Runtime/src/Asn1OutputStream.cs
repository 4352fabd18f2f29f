namespace Com.Garlabex.Asn1.Runtime
{
	using System;
	
	/// <summary> 
    /// Abstract ASN1 output stream class.
	/// 
	/// </summary>
	public abstract class Asn1OutputStream: System.IO.Stream
	{
		/// <summary>
		/// Every member except Read and CanRead passes straight through to this wrapped stream.
		/// </summary>
		protected internal System.IO.Stream os;
		
		public Asn1OutputStream(System.IO.Stream os)
		{
			this.os = os;
		}
		
		/// <summary> Closes the output stream.</summary>
		/// <exception cref="System.IO.IOException">
		/// when ever error occurred.
		/// </exception>
		public override void Close()
		{
			// Closing this stream also closes the wrapped stream, so it cannot be written to
			// afterwards.
			os.Close();
		}
		
		/// <summary> Flushes an output stream</summary>
		/// <exception cref="System.IO.IOException">
		/// when ever error occurred.
		/// </exception>
		public override void Flush()
		{
			os.Flush();
		}
		
		/// <summary>
		/// The stream is write-only. Read always throws, whatever the wrapped stream supports.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			throw new System.NotSupportedException();
		}
		
		/// <summary> Sets a current position within the current stream. 
		/// 
		/// </summary>
		/// <param name="offset">
		/// A byte offset relative to the origin parameter. 
		/// 
		/// </param>
		/// <param name="origin">
		/// A value of type System.IO.SeekOrigin indicating the reference point 
		/// used to obtain the new position. 
		/// 
		/// </param>
		/// <returns> A long integer value indicating the new position.
		/// 
		/// </returns>
		/// <exception cref="System.IO.IOException">
		/// when ever error occurred.
		/// </exception>
		/// <exception cref="System.SystemException">
		/// An attempt was made to seek outside the bounds of the memory stream.
		/// </exception>	
		public override long Seek(long offset, System.IO.SeekOrigin origin)
		{
			return os.Seek(offset, origin);
		}

		/// <summary> Sets a length of the current stream.
		/// 
		/// </summary>
		/// <param name="value">
		/// A new length for the current stream. 
		/// 
		/// </param>
		/// <exception cref="System.IO.IOException">
		/// when ever error occurred.
		/// </exception>
		public override void SetLength(long value)
		{
			os.SetLength(value);
		}
		
		/// <summary> Write a sequence of bytes to the current stream.
		/// 
		/// </summary>
		/// <param name="b">
		/// The buffer to write data from. 
		/// 
		/// </param>
		/// <exception cref="System.IO.IOException">
		/// when ever error occurred.
		/// </exception>
		/// <exception cref="System.ArgumentNullException"> </exception>
		public virtual void Write(byte[] b)
		{
			// Writes the whole array in one call to the wrapped stream.
			os.Write(b, 0, b.Length);
		}
		
		/// <summary> Write a sequence of bytes to the current stream.
		/// 
		/// </summary>
		/// <param name="b">
		/// An array of bytes. This method copies len bytes from b to the 
		/// current stream.
		///  
		/// </param>
		/// <param name="off">
		/// The offset in a specifying where to begin copying bytes from. 
		/// 
		/// </param>
		/// <param name="len">
		/// The number of bytes to write. 
		/// 
		/// </param>
		/// <exception cref="System.IO.IOException">
		/// when ever error occurred.
		/// </exception>
		/// <exception cref="System.ArgumentNullException"> </exception>
		/// <exception cref="System.ArgumentOutOfRangeException"> </exception>
		/// <exception cref="System.NotSupportedException"> </exception>
		public override void Write(byte[] b, int off, int len)
		{
			os.Write(b, off, len);
		}
		
		/// <summary> Writes a byte to the current stream at the current position.
		/// 
		/// </summary>
		/// <param name="b">
		/// The byte to write. 
		/// 
		/// </param>
		/// <exception cref="System.IO.IOException">
		/// when ever error occurred.
		/// </exception>
		public override void WriteByte(byte b)
		{
			os.WriteByte(b);
		}
		
		/// <summary> Writes a byte to the current stream at the current position.
		/// 
		/// </summary>
		/// <param name="b">
		/// The byte to write. 
		/// 
		/// </param>
		/// <exception cref="System.IO.IOException">
		/// when ever error occurred.
		/// </exception>
		public virtual void WriteByte(int b)
		{
			// Only the low 8 bits are written. For example, 0x1FF writes 0xFF.
			os.WriteByte((byte) b);
		}

		public override bool CanRead
		{
			get
			{
				// Always false, even when the wrapped stream is readable, to match Read throwing.
				return false;
			}
		}

		public override bool CanSeek
		{
			get
			{
				// Seeking, length and position all come from the wrapped stream, so they follow
				// its rules and exceptions.
				return os.CanSeek;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return os.CanWrite;
			}
		}

		public override long Length
		{
			get
			{
				return os.Length;
			}
		}
		public override long Position
		{
			get
			{
				return os.Position;
			}

			set
			{
				os.Position = value;
			}
		}
	}
}
