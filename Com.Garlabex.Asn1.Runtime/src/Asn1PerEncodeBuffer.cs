namespace Com.Garlabex.Asn1.Runtime
{
	using System;
	using StreamWriter	= System.IO.StreamWriter;
	using StringWriter	= System.IO.StringWriter;
	using MemoryStream	= System.IO.MemoryStream;
	
	/// <summary>Encode buffer class.
	/// This class encodes ASN.1 types into a PER encoded message buffer.
	/// All underlying data is stored in a buffer.  The <a href=
	/// "Asn1PerOutputStream.html">Asn1PerOutputStream</a> class
	/// is designed for more efficient encoding to an output stream.
	/// 
	/// @see Asn1PerDecodeBuffer
	/// @see Asn1PerOutputStream
	/// @see Asn1PerInputStream
	/// @see Com.Garlabex.Asn1.Runtime.per.Asn1PerType.
	/// @since 4.4.x
	/// </summary>
	public class Asn1PerEncodeBuffer:Asn1EncodeBuffer, Asn1PerMessageBuffer
	{

		/// <summary>
		/// All instances share this one runtime object; its Lcheck calls follow each encoding
		/// primitive.
		/// </summary>
		private static Asn1RunTime rt = Asn1RunTime.Instance();
		private bool		mbAligned;
		/// <summary>
		/// Bit cursor within the byte at mByteIndex: 7 is the most significant bit, and -1 means
		/// that byte is full, so the next bit starts a new byte.
		/// </summary>
		private int			mBitOffset;
		/// <summary>
		/// A single zero byte, used by EncodeOpenType to stand in for an empty open type.
		/// </summary>
		private static readonly byte[] ZEROBYTE = new byte[1];

		protected internal Asn1PerTraceHandler mTraceHandler;

        #region Constructors

    	/// <summary>Class constructor.
		/// </summary>
		/// <param name="aligned">A boolean value indicating whether PER aligned encoding
		/// rules are to be applied when encoding this message buffer.
		/// If false, PER unaligned encoding rules will be applied.
		/// </param>
		public Asn1PerEncodeBuffer(bool aligned)
		{
			// Both indexes start at -1, so the first write lands on byte 0 and MsgByteCnt reads 0
			// on an empty buffer.
			InitBlock(aligned);
		}
		
		/// <summary>Class constructor.
		/// </summary>
		/// <param name="aligned">A boolean value indicating whether PER aligned encoding
		/// rules are to be applied when encoding this message buffer.
		/// If false, PER unaligned encoding rules will be applied.</param>
		/// <param name="sizeIncrement">An integer value indicating by what increment
		/// the encode buffer should be grown when it runs out of space.</param>
		public Asn1PerEncodeBuffer(bool aligned, int sizeIncrement):base(sizeIncrement)
		{
			InitBlock(aligned);
		}
        #endregion Constructors

        /// <summary>This function prints information about how the message buffer
        /// is encoded to an output stream (e.g., standard output).</summary>
        /// <param name="outs">output stream handler</param>
        /// <param name="varName">The name of the variable being decoded into.</param>
        public override void BinDump(System.IO.StreamWriter outs, System.String varName)
        {
            // Prints nothing unless the trace handler was enabled, because only Enable creates the
            // bit field list.
            mTraceHandler.Print(outs, varName);
        }


		/// <summary>This function is used to align a message buffer on an octet
		/// (byte) boundary.  It is a no-op if the message buffer is currently
		/// aligned or if the 'aligned' boolean value passed into the message
		/// buffer constructor was false.
		/// </summary>

		public virtual void ByteAlign()
		{
			// Setting the offset to -1 makes the next write start a fresh byte and leaves the
			// unused low bits of the current byte as zero. In unaligned mode this does nothing.
			if (mbAligned == true)
				mBitOffset = - 1;
		}


		/// <summary>Checks that an encode message buffer has enough capacity to
		/// hold some number of additional bytes.  If it does not, the
		/// current encode buffer is grown in increments specified in
		/// the constructor.
		/// </summary>
		/// <param name="bytesRequired">An int representing the size (in bytes)
		/// that must be available in the encode buffer.</param>
		/// <exception cref="EncoderException">EncoderException if encoding fails.
		/// </exception>
		protected internal override void CheckSize(int bytesRequired)
		{
			// One extra byte is reserved because writes pre-increment mByteIndex before storing,
			// so the index runs one ahead of the count already written.
			base.CheckSize(bytesRequired + 1);
		}


        /// <summary>Copies a byte into the buffer.
        /// </summary>
        /// <seealso cref="Asn1BerEncodeBuffer.Copy(byte)">
        /// </seealso>
        /// <exception cref="EncoderException">EncoderException if encoding fails.
        /// </exception>
        public override void  Copy(byte value)
        {
            try
            {
                // An out-of-range bit count is swallowed here, but 8 is always within range, so
                // that catch never fires for this call.
                EncodeBits(value, 8);
            }
            catch (Asn1InvalidArgException) { }
        }


        /// <summary>Copies a byte array into the buffer.
        /// </summary>
        /// <seealso cref="Asn1BerEncodeBuffer.Copy(byte)">
        /// </seealso>
        /// <exception cref="EncoderException">EncoderException if encoding fails.
        /// </exception>
        public override void Copy(byte[] value)
        {
            // Copies whole bytes only; a null array throws on reading Length.
            EncodeBits(value, 0, value.Length * 8);
        }


		/// <summary>This function encodes either a 1 on 0 bit.
		/// </summary>
		/// <param name="value">A boolean integer bit value
		/// </param>
		/// <exception cref="EncoderException">EncoderException if encoding fails.
		/// </exception>
		public virtual void EncodeBit(System.Boolean value)
		{
			EncodeBit(value, "value");
		}


		/// <summary>This function encodes either a 1 on 0 bit.
		/// </summary>
		/// <param name="value">A boolean integer bit value
		/// 
		/// </param>
		/// <param name="ident">An optional name to be applied to the bit field.
		/// </param>
		/// <exception cref="EncoderException">EncoderException if encoding fails.
		/// </exception>
		public virtual void  EncodeBit(System.Boolean value, System.String ident)
		{
			if (ident != null)
				mTraceHandler.NewBitField(ident, 1);
			
			// If the current byte is full, a new byte is zeroed first, because later bits are ORed
			// in and must not pick up stale data from a reused buffer.
			if (mBitOffset < 0)
			{
				CheckSize(1);
				
				mData[++mByteIndex] = 0;
				mBitOffset = 7;
			}
			
			// A false bit needs no store because the byte was zeroed when it was started.
			if (value == true)
				mData[mByteIndex] |= (byte) (1 << mBitOffset);

			mBitOffset--;
		}


		/// <summary>This function puts a byte full of bits on the supplied
		/// asn1EncodeBuffer.
		/// It is the responsibility of the calling function to allocate
		/// asn1EncodeBuffer->value.
		/// 
		/// You can specify how many bits at the end of the byte are valid.
		/// This makes it easier to do bit masking operations.
		/// For instance, if I want to encode a single bit which is a 0 then I
		/// just need to say asn1Encode_putBits(asn1EncodeBuffer, 0, 1)
		/// and it will encode 1 bit which is a 0.
		/// </summary>
		/// <param name="value">The bits to be written to the buffer.
		/// </param>
		/// <param name="nbits">The number of bits in the byte which are valid.
		/// </param>
		/// <exception cref="EncoderException">EncoderException if encoding fails
		/// </exception>
		public virtual void EncodeBits(byte value, int nbits)
		{
			// Zero or negative nbits writes nothing and traces nothing.
			if (nbits > 0)
			{
				int freeBits;
				byte mask = 0xff;
				
				if (nbits > 8)
					throw new Asn1InvalidArgException("nbits", System.Convert.ToString(nbits));
				
				// Only the top nbits of value are kept, so the caller must left-justify the bits.
				// For example, value 0xB5 with nbits 3 masks to 0xA0.
				mask <<= 8 - nbits;
				value &= mask;
				
				// The shifts below depend on the bits being left-justified. With offset 2 (6 bits
				// used) and 5 new bits, 3 bits go into the current byte, the remaining 2 spill
				// into a new byte, and the offset ends at 5.
				if (mBitOffset < 0)
				{
					// byte aligned -- write a new byte
					CheckSize(1);
					
					mData[++mByteIndex] = value;
					mBitOffset = (7 - nbits);
				}
				else
				{
					// bits are not aligned so copy bits
					
					// bits still free in the current byte
					freeBits = mBitOffset + 1;
					
					// offset to shift value bits to the left
					int value_shft = 7 - mBitOffset;
					
					// The masked value is widened to int before shifting, so the right shift pulls
					// in zeros rather than sign bits.
					mData[mByteIndex] |= (byte) (((value & 0xff) >> value_shft));
					mBitOffset -= nbits;
					
					// An offset below -1 means the bits ran past the byte boundary. Exactly -1
					// means the byte was filled with no spill.
					if (mBitOffset < - 1)
					{
						CheckSize(1);
						
						// The bits that did not fit are shifted left by freeBits, which equals the
						// number of bits already placed.
						mData[++mByteIndex] = (byte) (value << freeBits);
						mBitOffset += 8;
					}
				}
			}
		}


		/// <summary>This function puts a sequence of bits on the supplied
		/// asn1EncodeBuffer.
		/// It is the responsibility of the calling function to allocate
		/// asn1EncodeBuffer->value.
		/// 
		/// You can specify how many bits at the end of the byte sequence
		/// are valid.
		/// This makes it easier to do bit masking operations.
		/// For instance, if I want to encode a single bit which is a 0 then I
		/// just need to say asn1Encode_putBits(asn1EncodeBuffer, 0, 1)
		/// and it will encode 1 bit which is a 0.
		/// </summary>
		/// <param name="value">The bits to be written to the buffer.
		/// </param>
		/// <param name="offset">Beginning offset of the bit sequence.
		/// </param>
		/// <param name="nbits">The number of bits in the byte which are valid.
		/// </param>
		/// <exception cref="EncoderException">EncoderException if encoding fails
		/// </exception>
		public virtual void  EncodeBits(byte[] value, int offset, int nbits)
		{
			EncodeBits(value, offset, nbits, "value");
		}


		/// <summary>This function puts a sequence of bits on the supplied
		/// asn1EncodeBuffer.
		/// It is the responsibility of the calling function to allocate
		/// asn1EncodeBuffer->value.
		/// 
		/// You can specify how many bits at the end of the byte sequence
		/// are valid.
		/// This makes it easier to do bit masking operations.
		/// For instance, if I want to encode a single bit which is a 0 then I
		/// just need to say asn1Encode_putBits(asn1EncodeBuffer, 0, 1)
		/// and it will encode 1 bit which is a 0.
		/// </summary>
		/// <param name="value">The bits to be written to the buffer.
		/// </param>
		/// <param name="offset">Beginning offset of the bit sequence.
		/// </param>
		/// <param name="nbits">The number of bits in the byte which are valid.
		/// </param>
		/// <param name="ident">An optional name to be applied to the bit field.
		/// </param>
		/// <exception cref="EncoderException">EncoderException if encoding fails
		/// </exception>
		public virtual void  EncodeBits(byte[] value, int offset, int nbits, System.String ident)
		{
			// The trace entry is recorded before any bits are written, so its start offset is the
			// current bit count.
			mTraceHandler.NewBitField(ident, nbits);

			if (nbits > 0)
			{
				// For example, nbits 20 gives 2 whole bytes plus 4 trailing bits taken from the
				// top of the third byte.
				int i = 0, bit_cnt = nbits % 8, byte_cnt = nbits / 8;
				
				if (byte_cnt > 0)
				{
					// When the cursor is on a byte boundary, whole bytes are block-copied.
					// Otherwise each byte is shifted in through the single-byte path.
					if (mBitOffset < 0)
					{
						// aligned
						CheckSize(byte_cnt);
						
						mByteIndex++;
						
						System.Array.Copy(value, offset, mData, mByteIndex, byte_cnt);
						
						// This leaves mByteIndex on the last copied byte, and the offset stays -1.
						mByteIndex += (byte_cnt - 1);
						i = byte_cnt;
					}
					else
					{
						// not aligned
						i = 0;
						
						while (i < byte_cnt)
						{
							EncodeBits(value[i + offset], 8);
							i++;
						}
					}
				}
				
				if (bit_cnt != 0)
				{
					// The trailing partial byte must be left-justified in value, as the
					// single-byte EncodeBits requires.
					EncodeBits(value[i + offset], bit_cnt);
				}
			}
		}


		/// <summary>This function encodes an un-encoded char string into the buffer.
		/// See Rec. ITU-T X.691 (12/2001), section 30 for more details.
		/// </summary>
		/// <param name="value">String to encode.
		/// </param>
		/// <param name="nchars">Number of characters in value[] to encode.
		/// </param>
		/// <param name="offset">Position in value[] to start from.
		/// </param>
		/// <param name="abpc">Number of bits used for each char when encoding
		/// with aligned PER.
		/// </param>
		/// <param name="ubpc">Number of bits used for each char when encoding
		/// with unaligned PER.
		/// </param>
		public virtual void EncodeCharString(System.String value, int nchars, int offset, int abpc, int ubpc, Asn1CharSet charSet)
		{
			int bits_per_char;
			
			if (charSet != null)
			{
				// The char set is a subset of some neutral char set where not
				// all chars are used
				bool mappingRequired = false;
				
				// Avoid mapping to charSet values if the encoding bits are enough
				// to hold the character set maximum value
				bits_per_char = charSet.GetNumBitsPerChar(IsAligned());
				// If bits_per_char cannot hold the set's largest code, characters are written as
				// their index in the set instead of their code. For example, 4 bits hold at most
				// 15, so a set whose MaxValue is 57 is encoded by index.
				if ((System.Math.Pow(2, bits_per_char) - 1) < charSet.MaxValue)
				{
					mappingRequired = true;
				}
				
				// One trace entry covers the whole string. Passing a null ident to EncodeInt stops
				// it from adding a trace entry per character.
				mTraceHandler.NewBitField("value", nchars * bits_per_char);

			    int intvalue, ival;
				for (int i = 0; i < nchars; i++)
				{
				    intvalue = value[offset + i];
					
					if (mappingRequired == false)
					{
						EncodeInt(intvalue, bits_per_char, null);
					}
					else
					{
						// Determine the index of the character in the char set
						// Don't encode the character directly
						ival = charSet.GetCharIndex(intvalue);
						EncodeInt(ival, bits_per_char, null);
					}
				}
			}
			else
			{
				// With no character set, the caller-supplied width for the current alignment mode
				// is used.
				bits_per_char = (IsAligned() == true ? abpc : ubpc);
				
				mTraceHandler.NewBitField("value", nchars * bits_per_char);
				
				for (int i = 0; i < nchars; i++)
				{
				    int intvalue = value[offset + i];
					EncodeInt(intvalue, bits_per_char, null);
				}
			}

			rt.Lcheck(2);
		}


		/// <summary>This function encodes a whole number as defined by its adjusted
		/// value and range, and with the constraint that the range is
		/// known at this location in the encoding.
		/// </summary>
		/// <param name="adjustedValue">An integer value adjusted according to
		/// PER rules to be greater than 0 and less than the range value.
		/// </param>
		/// <param name="rangeValue">The range of the constrained whole number
		/// prior to its adjustment output by the <A href =
		/// "Asn1BigInteger.html#getUnsignedBitCount(long)">getUnsignedBitCount</a>
		/// function.
		/// </param>
		/// <exception cref="EncoderException">EncoderException if encoding fails
		/// </exception>
		public virtual void EncodeConsWholeNumber(long adjustedValue, long rangeValue)
		{
			EncodeConsWholeNumber(adjustedValue, rangeValue, "value");
		}


		/// <summary>This function encodes a whole number as defined by its adjusted
		/// value and range, and with the constraint that the range is
		/// known at this location in the encoding.
		/// </summary>
		/// <param name="adjustedValue">An integer value adjusted according to
		/// PER rules to be greater than 0 and less than the range value.
		/// </param>
		/// <param name="rangeValue">The range of the constrained whole number
		/// prior to its adjustment output by the <A href =
		/// "Asn1BigInteger.html#getUnsignedBitCount(long)">getUnsignedBitCount</a>
		/// function.
		/// </param>
		/// <param name="ident">An optional name to be applied to the bit field.
		/// </param>
		/// <exception cref="EncoderException">EncoderException if encoding fails
		/// </exception>
		public virtual void EncodeConsWholeNumber(long adjustedValue, long rangeValue, string ident)
		{
			// Bits needed for the largest adjusted value. For example, rangeValue 10 gives 9,
			// which needs 4 bits.
			int nbits = Asn1Integer.GetUnsignedBitCount(rangeValue - 1);

			// Check for value/range mismatch
			if ((adjustedValue - Int64.MaxValue >=
				 rangeValue - Int64.MaxValue) && (rangeValue != 0))
			{
				throw new Asn1InvalidArgException("adjustedValue",
					System.Convert.ToString(adjustedValue));
			}

			rt.Lcheck(2);
			
			// Unaligned mode always uses the minimum bit field and never aligns.
			if (mbAligned == false)
			{
				// Unaligned
				// No real unaligned optimizations are made for size yet, so encode
				// the value with as few bits as required by the range
				EncodeInt(adjustedValue, nbits, ident);
			}
			else
			{
				// Aligned
				if (rangeValue <= 0)
				{
					// Semi-constrained
					// Encode according to the standard 16k rules for large group
					// sizes.  16k encoding will handle all the cases (changing the
					// range to 65537 will force use of 16k rules)
					rangeValue = 65537;
				}
				
				// Ranges up to 255 stay unaligned even in aligned mode; only the bit count derived
				// from the range is used.
				if (rangeValue <= 255)
				{
					// Table 12, case 1
					// Value can be encoded in a bit field with minimum bits.
					EncodeInt(adjustedValue, nbits, ident);
				}
				else if (rangeValue == 256)
				{
					// Table 12, case 2
					ByteAlign();
					EncodeInt(adjustedValue, 8, ident);
				}
				else if (rangeValue <= 65536)
				{
					// Table 12, case 3
					ByteAlign();
					EncodeInt(adjustedValue, 16, ident);
				}
				else
				{
					// Table 12, case 4 and 5.
					// 16KB optimization

					// The value always needs to be encoded into the full bit count
					// implied by the range.  In the case of lengths, the prefix
					// indicates the number of bytes used, which will tell the decoder
					// how much variation to expect.

					int adj_value_nbytes = (adjustedValue == 0 ? 0 : (Asn1Integer.GetUnsignedBitCount(adjustedValue) + 7) / 8 - 1);
					// Width of the byte-count prefix. The range's byte count minus one is its
					// largest possible value.
					int range_value_nbits = Asn1Integer.GetBitCount(((nbits + 7) / 8) - 1);

					// Encode the number of bytes used (range given by nbits)
					EncodeInt(adj_value_nbytes, range_value_nbits, "length");
					ByteAlign();

					if (adjustedValue == 0)
					{
						// a value of 0 always has a length of 0, which requires
						// 1 byte of 0's
						EncodeInt(0x00, 8);
					}
					else
					{
						// Encode the value using the bytes specified in the length
						EncodeInt(adjustedValue, false, false);
					}
				}
			}
		}


		/// <summary>This function encodes an object identifying value.
		/// </summary>
		/// <param name="longVal">The long value to encode in 7-bit increments.
		/// </param>
		/// <exception cref="EncoderException">EncoderException if encoding fails
		/// </exception>
		private void EncodeIdentifier(long longVal)
		{
			long mask = 0x7f;
			
			// determine how many bytes we need to encode longVal
			int blen = 0;

			// Number of 7-bit groups needed for the value. Zero is handled separately below.
			blen = Asn1RunTime.GetIdentBytesCount(longVal);
			
			// set mask to be most significant 7 bits in longVal
			mask <<= (7 * blen);
			
			rt.Lcheck(2);
			
			// just do work in here if there is to be done
			if (blen > 0)
			{
				while (blen > 0)
				{
					mask = Asn1Util.URShift(mask, 7);
					blen--;
					
					// An unsigned shift keeps the top group free of sign bits.
					long b = Asn1Util.URShift((longVal & mask), (blen * 7));

					// check to see if the high bit should be set to signify
					// a continuation
					if (blen != 0)
						b |= 0x80;
					EncodeInt(b, 8, null);
				}
			}
			else
			{
				EncodeInt(0, 8, null);
			}
		}


		/// <summary>This function encodes an unconstrained integer into a byte
		/// array.  An integer will be output with the specified number of
		/// bits if possible.  If this is not possible, the bit length of
		/// the integer will be rounded up to the next byte boundary.
		/// Care should be taken when using this function that the bytes
		/// encoded represent a textual number such as an ASCII for
		/// UniversalString because the byte stream will be padded with
		/// nulls from the front.
        /// </summary>
        /// <param name="value">The integer to be encoded.
        /// </param>
        /// <param name="nbits">The number of bits by which to encode. This will
        /// be rounded up to the next byte boundary.
        /// </param>
        /// <exception cref="EncoderException">EncoderException if encoding fails.
        /// </exception>
        public virtual void EncodeInt(long value, int nbits)
        {
            EncodeInt(value, nbits, "value");
        }

        /// <summary>This function encodes an unconstrained integer into a byte
        /// array.  An integer will be output with the specified number of
        /// bits if possible.  If this is not possible, the bit length of
        /// the integer will be rounded up to the next byte boundary.
        /// Care should be taken when using this function that the bytes
        /// encoded represent a textual number such as an ASCII for
        /// UniversalString because the byte stream will be padded with
        /// nulls from the front.
        /// </summary>
        /// <param name="value">The integer to be encoded.
        /// </param>
        /// <param name="encodeLen">Flag to indicate whether to encode the length of
        /// the following data before encoding the data.
        /// </param>
        /// <param name="signExtend">Flag to indicate whether the high bit should
        /// determine the setting of additional bytes added to the output.  For
        /// example 0xfffff will be output as 0x00fffff with signextend set to
        /// false.
        /// </param>
        /// <exception cref="EncoderException">EncoderException if encoding fails.
        /// </exception>
        public virtual void EncodeInt(long value, bool encodeLen, bool signExtend)
        {
            EncodeInt(value, encodeLen, signExtend, "value");
        }

        /// <summary>This function encodes an unconstrained integer into a byte
        /// array.  An integer will be output with the specified number of
        /// bits if possible.  If this is not possible, the bit length of
        /// the integer will be rounded up to the next byte boundary.
        /// Care should be taken when using this function that the bytes
        /// encoded represent a textual number such as an ASCII for
        /// UniversalString because the byte stream will be padded with
        /// nulls from the front.
        /// </summary>
        /// <param name="value">The integer to be encoded.
        /// </param>
        /// <param name="nbits">The number of bits by which to encode. This will
        /// be rounded up to the next byte boundary.
        /// </param>
        /// <param name="ident">The name of the element being encoded.
        /// </param>
        /// <exception cref="EncoderException">EncoderException if encoding fails.
        /// </exception>
        public virtual void EncodeInt(long value, int nbits, System.String ident)
        {
            if (ident != null)
                mTraceHandler.NewBitField(ident, nbits);

            if (nbits > 0)
            {
                // Left-justifies the low nbits in the 64-bit word, and higher bits are discarded.
                // nbits must be 64 or less. For example, value 5 with nbits 3 leaves the top three
                // bits as 101.
                value <<= (64 - nbits);

                for (; nbits > 0; nbits -= 8)
                {
                    // Takes the top byte each pass. The last pass writes only the bits that
                    // remain, and EncodeBits masks off the rest.
                    long lval = Asn1Util.URShift(value, 56);
                    EncodeBits((byte)lval, (nbits > 8) ? 8 : nbits);
                    value <<= 8;
                }
            }
        }

        /// <summary>This function encodes an unconstrained integer into a byte
        /// array.  An integer will be output with the specified number of
        /// bits if possible.  If this is not possible, the bit length of
        /// the integer will be rounded up to the next byte boundary.
        /// Care should be taken when using this function that the bytes
        /// encoded represent a textual number such as an ASCII for
        /// UniversalString because the byte stream will be padded with
        /// nulls from the front.
        /// </summary>
        /// <param name="value">The integer to be encoded.
        /// </param>
        /// <param name="encodeLen">Flag to indicate whether to encode the length of
        /// the following data before encoding the data.
        /// </param>
        /// <param name="signExtend">Flag to indicate whether the high bit should
        /// determine the setting of additional bytes added to the output.  For
        /// example 0xfffff will be output as 0x00fffff with signextend set to
        /// false.
        /// </param>
        /// <param name="ident">The name of the element being encoded.
        /// </param>
        /// <exception cref="EncoderException">EncoderException if encoding fails.
        /// </exception>
        public virtual void EncodeInt(long value, bool encodeLen, bool signExtend,
									  System.String ident)
		{
			int nbits;

			if (signExtend == true)
			{
				nbits = Asn1Integer.GetBitCount(value);
			}
			else
			{
				nbits = Asn1Integer.GetUnsignedBitCount(value);
			}
			
			// Rounds up to whole bytes. For example, 9 bits becomes 16.
			nbits = ((nbits + 7) & ~7);
			rt.Lcheck(2);

			// Check for sign extent
			if (signExtend == true)
			{
				// The top bit of the rounded width. When it does not match the value's sign, one
				// more byte is added so that a decoder reading the bytes as signed recovers the
				// value.
				long nbitsVal = ((long) 1 << (nbits - 1));

				// Negative number, MS bit set
				if (((value < 0) && ((value & nbitsVal) == 0)) ||
					((value > 0) && ((value & nbitsVal) != 0)))
				{
					nbits += 8;
				}
			}

			if (encodeLen == true)
			{
				int len = nbits / 8;
				EncodeLength(len);
				// The length is byte-aligned before it is written, and this aligns again so the
				// value bytes start on a byte boundary.
				ByteAlign();
			}
			
			EncodeInt(value, nbits, ident);
		}
		
		
		/// <summary>This function encodes the length prefix of the current message
		/// buffer (byte count; note no bit count supported.)
		/// This function encodes a length determinant as defined in 10.9.
		/// Two basic encodings schemes are used:
		/// 
		/// Short Form (Rec. ITU-T X.691 (12/2001) 10.9.1):  For lengths
		/// less than 128 bytes.
		/// 
		/// Long Form (Rec. ITU-T X.691 (12/2001) 10.9.3):  For lengths
		/// greater than or equal to 128 bytes and for unconstrained or top-end
		/// open length values.
		/// 
		/// When this function must break a fragment into 16K parts,
		/// it returns the number of bytes covered by the encoded part;
		/// otherwise it returns the length passed in.
		/// </summary>
		/// <param name="value">The length of the fragment being encoded.
		/// </param>
		/// <exception cref="EncoderException">EncoderException if encoding fails.
		/// </exception>
		public virtual long EncodeLength(long value)
		{
			long  len = value;
			// Every form of the length is preceded by alignment, which does nothing in unaligned
			// mode.
			ByteAlign();
			
			if (value < 128)
			{
				EncodeInt(value, 8, "length");				// 10.9.1 x <128
			}
			else if (value < 16384)
			{
				// The leading 1 bit followed by 15 value bits makes a 2-octet form. For example,
				// 200 is written as 0x80C8.
				EncodeBit(true, "extlen");
				EncodeInt(value, 15, "length");		// 10.9.3.7
			}
			else
			{
				// Lengths of 16384 or more become a count of 16K blocks, capped at 4 (64K). The
				// caller must encode the returned number of bytes and then call again for the
				// remainder.
				long times = value / 16384;
				
				if (times > 4)
				{
					// For example, a value of 100000 gives 6 blocks, capped to 4, so 65536 is
					// returned.
					times = 4;					// 10.9.3.8 no frags > 64k
				}
				
				EncodeBit(true, "extlen");
				EncodeBit(true, "extlen");
				EncodeInt(times, 6, "len*16k");
				len = 16384 * times;			// number bytes to encode
			}

			rt.Lcheck(2);
			return len;
		}
		
		
		/// <summary>This function encodes a length within a specified range.
		/// </summary>
		/// <param name="value">The length of the fragment being encoded.
		/// </param>
		/// <param name="lower">Lower bound, inclusive, to check length against.
		/// </param>
		/// <param name="upper">Upper bound, inclusive, to check length against.
		/// </param>
		/// <exception cref="EncoderException">EncoderException if encoding fails.
		/// </exception>
		public virtual void EncodeLength(long value, long lower, long upper)
		{
			if (value < lower || value > upper)
			{
				// This check runs before anything is written, so a violation leaves the buffer
				// unchanged.
				throw new Asn1ConsVioException ("length", value);
			}

            // When lower equals upper, the length is fixed and nothing is encoded.
            if (upper < 65536)
            {
                if (lower != upper)
				    EncodeConsWholeNumber (
					    value - lower, upper - lower + 1, "length");
            }
            else
            {
				EncodeLength(value);
            }
		}
		
		
		/// <summary>This method checks length against being multiple of 16k and
		/// calls EncodeLength with a harmless value to indicate end of a fragmented
		/// set if length%16k=0.
		/// </summary>
		/// <param name="value">The value to check the length against.
		/// </param>
		/// <exception cref="EncoderException">EncoderException if encoding fails.
		/// </exception>
		public virtual void EncodeLengthEOM(long value)
		{
			// When a fragmented length is an exact multiple of 16K, a final zero length marks the
			// end. Exceptions raised while writing it are ignored.
			if (value >= 16384 && (value % 16384) == 0)
			{
				try
				{
					EncodeLength(0);
				}
					// Ignore it
				catch (System.Exception)
				{
				}
			}
		}


		/// <summary>This function encodes an octet string into a PER message
		/// buffer from a specified offset.
		/// </summary>
		/// <param name="value">The octet string to encode.
		/// </param>
		/// <param name="offset">The offset to start encoding from.
		/// </param>
		/// <param name="nbytes">The number of bytes to encode.
		/// </param>
		/// <exception cref="EncoderException">EncoderException if encoding fails.
		/// </exception>
		public virtual void EncodeOctetString(byte[] value, int offset, int nbytes)
		{
			int mod;
			int totalbytes = nbytes;
			int ix = offset;
			
			do
			{
				// Each pass writes a length prefix and then the number of bytes it returned.
				// Lengths under 16K finish in one pass; longer ones loop in 64K or smaller pieces.
				mod = (int) EncodeLength(totalbytes);		// 10.9.4.1

				if (mod > 0)
				{
					ByteAlign();
					EncodeBits(value, ix, mod * 8);				// 10.2.2
				}
				
				totalbytes -= mod;

				// A zero nbytes writes a single zero length and then leaves the loop.
				if (totalbytes <= 0)
				{
					break;
				}

				ix += mod;									// do another 64k
			}while (true);

			rt.Lcheck(2);

			// Uses the original total, because the terminating zero length depends on the whole
			// length and not on the last piece.
			EncodeLengthEOM(nbytes);					// check for EOM
		}
		
		
		/// <summary>This function encodes a value of ASN.1 OBJECT IDENTIFIER.
		/// It first calculates the length of information to be encoded and
		/// inserts the calculated length before encoding the value itself.
		/// </summary>
		/// <param name="value">An array of integers representing the components
		/// of an ASN.1 object identifier.
		/// </param>
		/// <exception cref="EncoderException">EncoderException if encoding fails.
		/// </exception>
		public virtual void EncodeOIDLengthAndValue(int[] value)
		{
			// Calculate total bytes needed for OID
			int len;
			// The first two components are combined into one identifier, which is counted as 1
			// byte. This assumes value[0]*40+value[1] stays under 128. The array needs at least 2
			// elements.
			len = 1;
			for (int i = 2; i < value.Length; i++)
			{
				len += Asn1RunTime.GetIdentBytesCount(value[i]);
			}

			// The length counts bytes and is written before any identifier, so the counts above
			// must match exactly what EncodeIdentifier writes.
			EncodeLength(len);

			mTraceHandler.NewBitField("value", len * 8);

			CheckSize(len);
			
			// Under the standard OID rule, the first two arcs are combined as first times 40 plus
			// second.
			long objvalue = (value[0] * 40);
			objvalue += value[1];
			
			EncodeIdentifier(objvalue);
			
			for (int i = 2; i < value.Length; i++)
			{
				EncodeIdentifier(value[i]);
			}
		}
		
		
		/// <summary>This function encodes an open type at the supplied absolute byte
		/// position of the buffer.  It prepends the open type with a
		/// length determinant.
		/// </summary>
		/// <param name="buffer">The open type (PER-encoded) to encode.
		/// </param>
		/// <param name="elemName">The name of the element being encoded.
		/// </param>
		/// <exception cref="EncoderException">EncoderException if encoding fails.
		/// </exception>
		public virtual void EncodeOpenType(Asn1PerEncodeBuffer buffer, System.String elemName)
		{
			// buffer passed into us is the buffer that contains the data we need
			if (elemName != null)
				mTraceHandler.AddElemName(elemName, -1);
			// Alignment happens before the source buffer's byte count is read. Any bits in that
			// buffer's partial last byte are carried in as a whole byte.
			ByteAlign();
			EncodeOpenType(buffer.Buffer, 0, buffer.MsgByteCnt);
			if (elemName != null)
				mTraceHandler.RemoveLastElemName();
		}
		
		
		/// <summary>This function encodes an open type at the supplied absolute byte
		/// position of the buffer.  It prepends the open type with a
		/// length determinant.
		/// </summary>
		/// <param name="value">The open type (PER-encoded) to encode.
		/// </param>
		/// <param name="offset">The offset in the open type to begin encoding from.
		/// </param>
		/// <param name="nbytes">The number of bytes to encode.
		/// </param>
		/// <exception cref="EncoderException">EncoderException if encoding fails.
		/// </exception>
		public virtual void EncodeOpenType(byte[] value, int offset, int nbytes)
		{
			// If the length of the open type is zero, set the buffer contents
			// to zero length; othersize just copy the open type contents
			// in the buffer
			if (nbytes == 0)
			{
				// Value zero indicates open type length is absent, so we must
				// encode it here.
				EncodeOctetString(ZEROBYTE, 0, 1);
			}
			else
			{
				EncodeOctetString(value, offset, nbytes);		// 10.1
			}
		}
		
		
		/// <summary>This function encodes a value of IOD RELATIVE-OID.
		/// It first calculates the length of information to be encoded and
		/// inserts the calculated length before encoding the value itself.
		/// </summary>
		/// <param name="value">An array of integers representing the components
		/// of an ASN.1 object identifier.
		/// </param>
		/// <exception cref="EncoderException">EncoderException if encoding fails.
		/// </exception>
		public virtual void EncodeRelOIDLengthAndValue(int[] value)
		{
			// Calculate total bytes needed for OID
			int len, i = 0;
			
			// Unlike an OID, a relative OID has no combined first pair, so every component is
			// counted.
			len = 0;
			for (i = 0; i < value.Length; i++)
			{
				len += Asn1RunTime.GetIdentBytesCount(value[i]);
			}

			EncodeLength(len);

			mTraceHandler.NewBitField("value", len * 8);

			CheckSize(len);

			for (i = 0; i < value.Length; i++)
			{
				EncodeIdentifier(value[i]);
			}
		}
		
		
		/// <summary>This function encodes a semi-constrained whole number using
		/// small value optimization.  Refer to ITU-T Rec. X.691 (12/2001),
		/// Section 10.6.
		/// </summary>
		/// <param name="value">The integer to encode.
		/// </param>
		/// <exception cref="EncoderException">EncoderException if encoding fails.
		/// </exception>
		public virtual void EncodeSmallNonNegWholeNumber(int value)
		{
			// Values 0 to 63 are written in 7 bits, where the leading bit is 0 and the next 6 hold
			// the value.
			if (value < 64)
			{
				// Values < 64 use 6 bits, high bit is 0 to indicate the
				// small values optimization
				EncodeInt(value, 7);
			}
			else
			{
				// Set high bit to indicate not small value optimization
				EncodeBit(true, ">= 64");

				ByteAlign();
				// Larger values are written as an aligned length followed by the minimal unsigned
				// bytes.
				EncodeInt(value, true, false);
			}
			rt.Lcheck(2);
		}


		/// <summary>This function returns an input stream for a message that was
		/// just encoded in an encode message buffer.
		/// </summary>
		/// <returns>An input stream for the message that was encoded in this
		/// message buffer.
		/// </returns>
		public override System.IO.Stream GetInputStream()
		{
			// Each call returns a new stream over the bytes encoded so far; bits not yet written
			// at the end read as zero.
			return ByteArrayInputStream;
		}
		
		
		/// <summary>This function prints a hex and ascii dump of a current
		/// encode message buffer to the standard output (stdout) stream.
		/// </summary>
		public override void HexDump()
		{
			Asn1MessageBuffer.HexDump(ByteArrayInputStream);
		}


		private void InitBlock(bool aligned)
		{
			mBitOffset = - 1;
			mByteIndex = - 1;
			mbAligned = aligned;
			// Tracing stays off until Enable is called on this handler. Asn1PerOutputStream
			// replaces the handler with its own.
			mTraceHandler = new Asn1PerEncodeTraceHandler(this);
		}
		
		
		/// <summary>This function returns a boolean.  True means the message
		/// buffer was passed into the class constructor as aligned or
		/// false as unaligned.
		/// </summary>
		/// <returns>true if the message buffer contains PER aligned
		/// encoded information, false if the message buffer contains
		/// PER unaligned encoded information.
		/// </returns>
		public virtual bool IsAligned()
		{
			return mbAligned;
		}
		
		
		/// <summary>This function resets the encode message buffer.  It is typically
		/// used if an encoding fails and the message buffer will be reused
		/// for another encoding.
		/// </summary>
		public override void Reset()
		{
			// The buffer is kept and not cleared. EncodeBit and EncodeBits zero or overwrite each
			// new byte before use.
			mByteIndex = - 1;
			mBitOffset = - 1;
			mTraceHandler.Reset();
		}


		/// <summary>Reverses the order of bytes in the internal buffer.
		/// </summary>
		/// <param name="offset">the beginning of the portion of reversing.
		/// </param>
		/// <param name="nbytes">the number of bytes to reverse.
		/// </param>
		public virtual void ReverseBytes(int offset, int nbytes)
		{
			// Swaps inward from both ends. nbytes of 0 or 1 does nothing.
			for (int i = offset, j = (offset + (nbytes - 1)); i < j; i++, j--)
			{
				byte temp = mData[j];
				mData[j] = mData[i];
				mData[i] = temp;
			}
		}
		
		
		/// <summary>This function can be called when working directly with a
		/// message buffer.  It sets whether PER aligned or unaligned
		/// encoding rules are to be applied subsequently to the message
		/// buffer.
		/// </summary>
		/// <param name="value">If true, align future encodings; otherwise,
		/// disable alignment.
		/// </param>
		public virtual void SetAligned(bool value)
		{
			// Changing this in the middle of a message affects only later calls. A decoder must
			// switch at the same point.
			mbAligned = value;
		}
		
		/// <summary>Returns a string that represents the value of this object
		/// </summary>
		/// <returns>The message buffer represented in a string format
		/// </returns>
		public override System.String ToString()
		{
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			
			// A partly filled last byte is included, with its unused low bits as zero.
			for (int i = 0; i < mByteIndex + 1; i++)
			{
				str.Append(Asn1Util.ToHexString(mData[i]));
			}
			
			return str.ToString();
		}


		/// <summary>This function writes the message buffer out to an output stream.
		/// </summary>
		/// <param name="outs">The output stream to write the buffer to.
		/// </param>
		/// <exception cref="System.IO.IOException">If we can't write
		/// to the output stream.
		/// </exception>
		public override void Write(System.IO.Stream outs)
		{
			outs.Write(mData, 0, mByteIndex + 1);
		}


		/// <summary>Returns the message buffer used by encode buffer.
		/// </summary>
		/// <returns>The byte array underlying the message buffer
		/// </returns>
		public virtual byte[] Buffer
		{
			get
			{
				// Returns the internal array itself, which is usually larger than the message. Use
				// MsgByteCnt for the valid length.
				return mData;
			}
		}
		
		/// <summary>Gets the message buffer used by encode buffer as a
		///  input stream.
		/// </summary>
		/// <returns>The byte array underlying the message buffer
		/// </returns>
		public virtual MemoryStream ByteArrayInputStream
		{
			get
			{
				return new MemoryStream(mData, 0, mByteIndex + 1);
			}
			
		}
		
		/// <summary>Returns the byte count encoded so far.
		/// </summary>
		/// <returns>The byte count encoded so far.
		/// </returns>
		public virtual int ByteIndex
		{
			get
			{
				return mByteIndex;
			}
		}
		
		/// <summary>Returns the bit count encoded so far.
		/// </summary>
		/// <returns>The bit count encoded so far.
		/// </returns>
		public virtual int MsgBitCnt
		{
			get
			{
				// For example, byte index 2 with offset 4 gives 2*8 + 3 = 19 bits.
				return Asn1PerUtil.GetMsgBitCnt(mByteIndex, mBitOffset);
			}
		}
		
		/// <summary>Returns the number of bytes encoded so far in the.
		/// message buffer.
		/// </summary>
		/// <returns>The integer length of the encode message buffer.
		/// </returns>
		public virtual int MsgByteCnt
		{
			get
			{
				// Counts a partly filled last byte as a whole byte.
				return (mByteIndex + 1);
			}
		}

		/// <summary>Returns the copy of the bytes encoded so far in the.
		/// message buffer.
		/// </summary>
		/// <returns>The bytes of the encode message buffer.
		/// </returns>
		public override byte[] MsgCopy
		{
			get
			{
				int offset = 0;
				int len = MsgByteCnt;
				byte[] retval = new byte[len];
				Array.Copy(mData, offset, retval, 0, len);
				return (retval);
			}
		}
		
		/// <summary>Returns the number of bytes encoded so far in the.
		/// message buffer.
		/// </summary>
		/// <returns>The integer length of the decode message buffer.
		/// </returns>
		public override int MsgLength
		{
			get
			{
				return (MsgByteCnt);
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
