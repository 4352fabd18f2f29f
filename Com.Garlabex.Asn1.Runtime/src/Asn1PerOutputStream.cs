namespace Com.Garlabex.Asn1.Runtime
{
	using System;
	using Stream		= System.IO.Stream;
	using StreamWriter	= System.IO.StreamWriter;
	using MemoryStream	= System.IO.MemoryStream;
    using Console = System.Console;
    using ArrayList = System.Collections.ArrayList;
	
	/// <summary>Output stream for encoding PER message buffer stream.  A convenience
	/// class which implements all the necessary functions in the output stream
	/// in order to do PER encoding in a message buffer.
	/// 
	/// @see Asn1PerDecodeBuffer
	/// @see Asn1PerOutputStream
	/// @see Asn1PerEncodeBuffer
	/// @see Com.Garlabex.Asn1.Runtime.per.Asn1PerType.
	/// @since 4.4
	/// </summary>
	public class Asn1PerOutputStream:Asn1OutputStream
	{

        #region Constructors
		
		/// <summary>Initialize the output stream with another stream. 
		/// </summary>
		/// <param name="os">The stream to be used to initialize the 
		/// output stream.
		/// </param>
		/// <param name="aligned">Whether to use aligned encoding or not.
		/// </param>
		public Asn1PerOutputStream(Stream os, bool aligned):
		    base(os)
		{
		    // The buffer only collects bits; bytes go to os through WriteBuffer.
		    mBuffer = new Asn1PerEncodeBuffer(aligned);
            mTraceHandler = new Asn1PerOutputStreamTraceHandler(this);
            // The buffer's trace handler is replaced so that trace offsets and Print refer to this
            // stream's captured output.
            mBuffer.mTraceHandler = mTraceHandler;
		}		
		
		/// <summary>Initialize the output stream with another stream with
		/// supplied buffer size. 
		/// </summary>
		/// <param name="os">The stream to be used to initialize
		/// the output stream.
		/// </param>
		///
		/// <param name="bufSize">Flushing buffer size
		/// </param>
		/// <param name="aligned">Whether to use aligned encoding or not.
		/// </param>

		public Asn1PerOutputStream(Stream os, int bufSize, bool aligned):
		    base(os)
		{
		    mBuffer = new Asn1PerEncodeBuffer(aligned);
            mTraceHandler = new Asn1PerOutputStreamTraceHandler(this);
            mBuffer.mTraceHandler = mTraceHandler;
		    // Bytes collect until their count reaches this threshold, then whole bytes are
		    // flushed. The default is 512.
		    mBufferSize = bufSize;
		}

        #endregion Constructors
		
		/// <summary>This function can used to capture octet stream in octet format.
		/// </summary>
		/// <param name="buffer">Output stream to receive the data captured.
		/// </param>
		public virtual void  AddCaptureBuffer(MemoryStream buffer)
		{
			// Every byte later written to the output is also copied to each registered capture
			// stream.
			mCaptureBufferList.Add(buffer);
		}
		
		
		/// <summary>This function prints a hex and ascii dump of an encoded
		/// message buffer to the standard output (stdout) stream.
		/// </summary>
        /// <param name="varName">The name of the variable being decoded into.</param>
		public virtual void BinDump(String varName)
		{
            // The writer is not disposed, so standard output stays open.
            StreamWriter writer = new StreamWriter(Console.OpenStandardOutput(), Console.Out.Encoding);
            writer.AutoFlush = true;
            BinDump(writer, varName);
		}


        /// <summary>This function prints a hex and ascii dump of an encoded
		/// message buffer to an output stream.
        /// </summary>
        /// <param name="outs">output stream handler</param>
        /// <param name="varName">The name of the variable being decoded into.</param>
        public virtual void BinDump(StreamWriter outs, String varName)
		{
            mTraceHandler.Print(outs, varName);
		}


		/// <summary>This virtual function aligns last byte on a byte boundary.
		/// Note that this operation is only meaningful for PER byte
		/// aligned coding.
		/// </summary>
		public virtual void  ByteAlign()
		{
		    mBuffer.ByteAlign();
		}
		
		
		/// <summary>Closes this output stream and releases any system resources
		/// associated with this stream.
		/// </summary>
		/// <exception cref="System.IO.IOException">If an I/O error has occurred.
		/// </exception>
		public override void  Close()
		{
            // Flush the buffer before closing
		    int count = mBuffer.MsgByteCnt;

		    // Writes every started byte, including a partial last byte with zero padding. The
		    // buffer is not reset, so a later write would repeat these bytes.
		    if (count > 0)
		        Write(mBuffer.Buffer, 0, count);
				
            base.Close();
		}


		/// <summary>Encode a single bit. Used when a user is explicitly calling
        /// to build PER message using primitive operations (i.e., not using
        /// generated classes).</summary>
		/// <param name="value">bit value to be encoded.
		/// </param>
		public virtual void EncodeBit(System.Boolean value)
		{
			// An empty ident still creates a trace entry, because only a null ident skips the
			// trace.
			mBuffer.EncodeBit(value, "");
			WriteBuffer(false);
		}
		
		
		/// <summary>Encodes a single bit.
		/// </summary>
		/// <param name="value">bit to be encoded.
		/// </param>
		/// <param name="ident">Field/Element being encoded.
		/// </param>
		public virtual void  EncodeBit(System.Boolean value, System.String ident)
		{
			mBuffer.EncodeBit(value, ident);
			WriteBuffer(false);
		}
		
		
		/// <summary>Encodes nbits of value into a byte and writes into the message
        /// buffer.
        /// </summary>
        /// <param name="value">bits to be encoded.
		/// </param>
		/// <param name="nbits">Number of bits to check for output into the message buffer.
		/// </param>
		public virtual void EncodeBits(byte value, int nbits)
		{
			mBuffer.EncodeBits(value, nbits);
			WriteBuffer(false);
		}
		
		
		/// <summary>This function encodes a byte sequence into a bit sequence
		/// of nbits.
		/// </summary>
		/// <param name="value">Byte string to encode.
		/// </param>
		/// <param name="nbits">Number of bits to check for output into the
		/// message buffer.
		/// </param>
		public virtual void  EncodeBits(byte[] value, int offset, int nbits)
		{
			mBuffer.EncodeBits(value, offset, nbits, "value");
			WriteBuffer(false);
		}
		
		
		/// <summary>This function encodes a byte sequence into a bit sequence
		/// of nbits.
		/// </summary>
		/// <param name="value">Byte string to encode.
		/// </param>
		/// <param name="nbits">Number of bits to check for output into the
		/// message buffer.
		/// </param>
		/// <param name="ident">Field/Element being encoded.
		/// </param>
		public virtual void  EncodeBits(byte[] value, int offset, int nbits, System.String ident)
		{
			mBuffer.EncodeBits(value, offset, nbits, ident);
			WriteBuffer(false);
		}
		
		
		/// <summary>This function encodes an un-encoded character string
		/// with a known number of chars per character and.
		/// writes into the message buffer.
		/// </summary>
		/// <param name="value">The un-encoded character string to be encoded.
		/// </param>
		/// <param name="nchars">Value count.
		/// </param>
		/// <param name="abpc">Aligned bits per character.
		/// </param>
		/// <param name="ubpc">Unaligned bits per character.
		/// </param>
		public virtual void  EncodeCharString(System.String value, int nchars, int offset, int abpc, int ubpc, Asn1CharSet charSet)
		{
			mBuffer.EncodeCharString(value, nchars, offset, abpc, ubpc, charSet);
			WriteBuffer(false);
		}
		
		
		/// <summary>This function encodes a constrained whole number into a PER
		/// message buffer.
		/// </summary>
		/// <param name="adjustedValue">The constrained whole number to encode.
		/// </param>
		/// <param name="rangeValue">The bounding range of the whole number.
		/// </param>
		public virtual void  EncodeConsWholeNumber(long adjustedValue, long rangeValue)
		{
			mBuffer.EncodeConsWholeNumber(adjustedValue, rangeValue, "value");
			WriteBuffer(false);
		}
		
		
		/// <summary>This function encodes a constrained whole number into a PER
		/// message buffer.
		/// </summary>
		/// <param name="adjustedValue">The constrained whole number to encode.
		/// </param>
		/// <param name="rangeValue">The bounding range of the whole number.
		/// </param>
		/// <param name="ident">Field/Element being encoded.
		/// </param>
		public virtual void  EncodeConsWholeNumber(long adjustedValue, long rangeValue, string ident)
		{
			mBuffer.EncodeConsWholeNumber(adjustedValue, rangeValue, ident);
			WriteBuffer(false);
		}
		
		
		/// <summary>This function encodes an integer value into a byte
		/// array.
		/// </summary>
		/// <param name="value">The integer to be encoded.
		/// </param>
		/// <param name="nbits">The number of bits to pad the value to.
		/// </param>
		public virtual void EncodeInt(long value, int nbits)
		{
			mBuffer.EncodeInt(value, nbits, "value");
			WriteBuffer(false);
		}
		
		
		/// <summary>This function encodes on unconstrained integer into a byte
		/// array.
		/// </summary>
		/// <param name="value">The integer to be encoded.
		/// </param>
		/// <param name="encodeLen">Whether to first encode a length value.
		/// </param>
		/// <param name="signExtend">Whether the sign bit is extended when the
		/// value is computed.
		/// </param>
		public virtual void EncodeInt(long value, bool encodeLen, bool signExtend)
		{
			mBuffer.EncodeInt(value, encodeLen, signExtend, "value");
			WriteBuffer(false);
		}
		
		
		/// <summary>This function encodes on unconstrained integer into a byte
		/// array.
		/// </summary>
		/// <param name="value">The integer to be encoded.
		/// </param>
		/// <param name="nbits">The number of bits to pad the value to.
		/// </param>
		/// <param name="ident">Field/Element being encoded.
		/// </param>
		public virtual void  EncodeInt(long value, int nbits, System.String ident)
		{
			mBuffer.EncodeInt(value, nbits, ident);
			WriteBuffer(false);
		}
		
		
		/// <summary>This function encodes on unconstrained integer into a byte
		/// array.
		/// </summary>
		/// <param name="value">The integer to be encoded.
		/// </param>
		/// <param name="encodeLen">Whether to first encode a length value.
		/// </param>
		/// <param name="signExtend">Whether the sign bit is extended when the
		/// value is computed.
		/// </param>
		/// <param name="ident">Field/Element being encoded.
		/// </param>
		public virtual void  EncodeInt(long value, bool encodeLen, bool signExtend, System.String ident)
		{
			mBuffer.EncodeInt(value, encodeLen, signExtend, ident);
			WriteBuffer(false);
		}
		
		
		/// <summary>This function encodes the length prefix of the current message
		/// buffer.
		/// </summary>
		/// <param name="value">The length (byte count) of the message buffer.
		/// </param>
		public virtual long EncodeLength(long value)
		{
			long result = mBuffer.EncodeLength(value);
			WriteBuffer(false);
			return result;
		}
		
		
		/// <summary>This function encodes the length prefix of the current message
		/// buffer.  This form of encoding is a constrained, bounded one.
		/// </summary>
		/// <param name="value">The length (byte count) of the message buffer.
		/// </param>
		/// <param name="lower">A lower bound to check this length against.
		/// </param>
		/// <param name="upper">An upper bound to check this length against
		/// </param>
		public virtual void  EncodeLength(long value, long lower, long upper)
		{
			mBuffer.EncodeLength(value, lower, upper);
			WriteBuffer(false);
		}
		
		
		/// <summary>This function encodes the length prefix of the current message
		/// buffer with an explicit end of message length.
		/// </summary>
		/// <param name="value">The length (byte count) of the message buffer.
		/// </param>
		public virtual void  EncodeLengthEOM(long value)
		{
			mBuffer.EncodeLengthEOM(value);
			WriteBuffer(false);
		}
		
		
		/// <summary>Encodes an octet string containing 'nbytes' bytes, starting at
		/// position 'offset' in the byte array 'value'.
		/// </summary>
		/// <param name="value">The byte array containing the octet string to encode.
		/// </param>
		/// <param name="offset">The position in 'value' at which encoding should
		/// begin.
		/// </param>
		/// <param name="nbytes">The number of bytes to encode.
		/// </param>
		public virtual void EncodeOctetString(byte[] value, int offset, int nbytes)
		{
			mBuffer.EncodeOctetString(value, offset, nbytes);
			WriteBuffer(false);
		}


        /// <summary>Encodes an object identifier.
        /// </summary>
        /// <param name="value">The byte array containing the OID to encode.
        /// </param>
        public virtual void EncodeOIDLengthAndValue(int[] value)
        {
            mBuffer.EncodeOIDLengthAndValue(value);
            WriteBuffer(false);
        }
		
		
		/// <summary>This function encodes an open type, which is an already
        /// encoded sequence of bytes.
		/// </summary>
		/// <param name="value">The open type to encodde.
		/// </param>
		/// <param name="offset">The offset to start from.
		/// </param>
		/// <param name="nbytes">The length of the open type isn bytes.
		/// </param>
		public virtual void EncodeOpenType(byte[] value, int offset, int nbytes)
		{
			mBuffer.EncodeOpenType(value, offset, nbytes);
			WriteBuffer(false);
		}


        /// <summary>Encodes an relative OID. See 
        /// Recommendation ITU-T X.680 (1997 E), 33.1.
        /// </summary>
        /// <param name="value">The byte array containing the relative OID to encode.
        /// </param>
        public virtual void EncodeRelOIDLengthAndValue(int[] value)
        {
            mBuffer.EncodeRelOIDLengthAndValue(value);
            WriteBuffer(false);
        }

        /// <summary>Encodes a semi-constrained whole number and applies the small
        /// value optimization to the value if possible.
        /// </summary>
        /// <param name="value">The integer containing the number to encode.
        /// </param>
        public virtual void EncodeSmallNonNegWholeNumber(int value)
        {
            mBuffer.EncodeSmallNonNegWholeNumber(value);
            WriteBuffer(false);
        }
		
		
		/// <summary>Writes the whole bytes encoded so far to the output stream
		/// and flushes it.
		/// </summary>
		public override void  Flush()
		{
			try
			{
				// Force flush to output
				WriteBuffer(true);
			}
			catch (Asn1Exception e)
			{
				throw new System.IO.IOException(e.Message);
			}
		    base.Flush();
		}


		/// <summary>This function can be called to remove a capture output
        /// stream.
        /// </summary>
		/// <param name="buffer">The capture input stream to remove.
		/// </param>
		public virtual void  RemoveCaptureBuffer(MemoryStream buffer)
		{
			for (int i = 0; i < mCaptureBufferList.Count; i++)
			{
				// Compares by reference and removes only the first match.
				if (buffer == (MemoryStream) mCaptureBufferList[i])
				{
					mCaptureBufferList.RemoveAt(i);			// removes element
					return ;
				}
			}
		}

		
		/// <summary>This function writes a specified number of bytes from an
		/// input byte array to the output stream.
		/// </summary>
		/// <param name="b">The byte array to write from.
		/// </param>
		/// <param name="off">Where in 'b' to start writing bytes from.
		/// </param>
		/// <param name="len">Number of bytes to write from 'b', starting at 'off'.
		/// </param>
		public override void  Write(byte[] b, int off, int len)
		{
			// The capture streams receive exactly what reaches the output stream, so the trace
			// printer's offsets line up with the output.
			os.Write(b, off, len);

            for (int i = 0; i < mCaptureBufferList.Count; i++)
			    ((MemoryStream) mCaptureBufferList[i]).Write(b, off, len);
		}


        /// <summary>Write the bytes out to stream.
        /// </summary>
		public override void Write(byte[] b)
		{
		    os.Write(b, 0, b.Length);
		    for (int i = 0; i < mCaptureBufferList.Count; i++)
		        ((MemoryStream) mCaptureBufferList[i]).Write(b, 0, b.Length);
		}


        /// <summary>This function checks to see if the whole bytes can
        /// be written out to stream.
        /// </summary>
		internal void  WriteBuffer(bool forceFlush)
		{
		        // Only flush if explicitly asked to do so (forceFlush) or
		        // if the buffer is full
                if (forceFlush || mBuffer.MsgByteCnt >= mBufferSize)
				{
                    // The trace offsets kept in the buffer restart from zero after each flush.
                    int bitsCnt = mBuffer.MsgBitCnt;

                    int byteCnt = bitsCnt/8;
		            int bitOffset = (bitsCnt%8);

                    // byte aligned case (easier)
                    if (bitOffset == 0)
					{
					    Write(mBuffer.Buffer, 0, byteCnt);
						mBuffer.Reset();
					}
                    else // we need to save some bits for later
                    {
                        byte[] buf = mBuffer.Buffer;
                        Write(buf, 0, byteCnt);
						// The partial byte's bits are already left-justified, so writing them
						// again with bitOffset as the count restores the same cursor position in a
						// fresh buffer.
						byte leftover = buf[byteCnt];						
						// Reset also calls this stream's handler Reset, which does nothing, so the
						// bit-field trace survives the flush.
						mBuffer.Reset();
                        mBuffer.EncodeBits(leftover, bitOffset);
                    }
                }
        }
		
		
		/// <summary>Write a single byte out to stream.
		/// </summary>
		/// <param name="b">The byte to be written out to stream.
		/// </param>
		public override void  WriteByte(byte b)
		{
		    os.WriteByte(b);

		    for (int i = 0; i < mCaptureBufferList.Count; i++)
		        ((MemoryStream) mCaptureBufferList[i]).WriteByte(b);
		}
		
		
		/// <summary>Writes a single byte out to stream.
		/// </summary>
		/// <param name="b">The integer to be written out to stream.
		/// </param>
		public override void WriteByte(int b)
		{
            WriteByte((byte)b);
		}
		
		internal Asn1PerEncodeBuffer mBuffer;
		
		private int	  mBufferSize = 512;	// flushing buffer size
		
		// Capture buffer list
		private System.Collections.ArrayList mCaptureBufferList = new System.Collections.ArrayList(5);

        protected internal Asn1PerOutputStreamTraceHandler mTraceHandler;

		/// <summary>Retrieves the alignment mode of the output stream.
		/// </summary>
		/// <returns>The boolean aligment mode of the output stream.
		/// </returns>
		public virtual bool Aligned
		{
			get
			{
				return mBuffer.IsAligned();
			}
		}

		/// <summary>Returns the trace handler for this object to enable/disable
		/// debug trace of encoding of message buffer.
		/// </summary>
		/// <returns>The trace handler for this encode buffer object.
		/// </returns>
		public virtual Asn1PerTraceHandler TraceHandler
		{
			get
			{
				return mTraceHandler;
			}
		}
	}
}
