/*
 * Decodes PER data bit by bit from the inherited byte source, in aligned or unaligned mode.
 * mCurrOctet is the octet being consumed and mBitOffset is the next bit within it, from 7 down to
 * 0; -1 means the next read loads a fresh octet, and ByteAlign forces that state in aligned mode.
 * Lengths, constrained numbers and character strings are built on DecodeBit and DecodeBitsToLong.
 * Most calls register a named trace field before reading, and BinDump later prints these fields.
 */
namespace Com.Garlabex.Asn1.Runtime
{
	using System;
	
	/// <summary> PER decode buffer.
	/// 
	/// </summary>
	public class Asn1PerDecodeBuffer:Asn1DecodeBuffer, Asn1PerMessageBuffer
	{
		private static Asn1RunTime rt = Asn1RunTime.Instance();
		
		private bool mbAligned;
		private int mBitOffset;
		private int mCurrOctet;
		
		protected internal Asn1PerTraceHandler mTraceHandler;
		
		public Asn1PerDecodeBuffer(System.IO.Stream istream, bool aligned) : base(istream)
		{
			mBitOffset = - 1;
			InitBlock(aligned);
		}

		public Asn1PerDecodeBuffer(byte[] msgdata, bool aligned) : base(msgdata)
		{
			mBitOffset = - 1;
			InitBlock(aligned);
		}

        public virtual void BinDump(System.String varName)
        {
            System.IO.StreamWriter outs = new System.IO.StreamWriter(Console.OpenStandardOutput(), Console.Out.Encoding);
            outs.AutoFlush = true;
            BinDump(outs, varName);
        }

		public virtual void  BinDump(System.IO.StreamWriter outs, System.String varName)
		{
			mTraceHandler.Print(outs, varName);
		}
		
		
		/// <summary>
		/// In unaligned mode this does nothing; in aligned mode it discards the unread rest of the
		/// current octet.
		/// </summary>
		public virtual void  ByteAlign()
		{
			if (mbAligned)
				mBitOffset = - 1;
		}
		
		public virtual bool DecodeBit()
		{
			return DecodeBit("value");
		}
		
		public virtual bool DecodeBit(System.String ident)
		{
			if (ident != null)
			{
				mTraceHandler.NewBitField(ident, 1);
			}
			
			if (mBitOffset < 0)
			{
				mCurrOctet = Read();
				mBitOffset = 7;
			}
			
			bool bit = ((mCurrOctet & (1 << mBitOffset)) != 0);
			mBitOffset--;
			return bit;
		}
		
		public virtual int DecodeBitsToInt(int nbits)
		{
			return DecodeBitsToInt(nbits, "value");
		}
		
		public virtual int DecodeBitsToInt(int nbits, System.String ident)
		{
			if (nbits < 0 || nbits > 32)
				throw new Asn1InvalidArgException("nbits", System.Convert.ToString(nbits));
			return (int) DecodeBitsToLong(nbits, ident);
		}
		
		public virtual long DecodeBitsToLong(int nbits)
		{
			return DecodeBitsToLong(nbits, "value");
		}

		/// <summary>
		/// Reads bits most significant first. Example: with mBitOffset 2 and nbits 11, the three
		/// remaining bits are masked with 7, then one whole octet is shifted in, leaving mBitOffset
		/// at -1.
		/// </summary>
		public virtual long DecodeBitsToLong(int nbits, System.String ident)
		{
			if (nbits < 0 || nbits > 64)
				throw new Asn1InvalidArgException("nbits", System.Convert.ToString(nbits));
			
			if (ident != null)
			{
				mTraceHandler.NewBitField(ident, nbits);
			}
			
			long value = 0;
			
			if (nbits > 0)
			{
				if (mBitOffset < 0)
				{
					mCurrOctet = Read();
					mBitOffset = 7;
				}
				
				int i = mBitOffset + 1;
				// Fitting case: with mBitOffset 5, i is 6; for nbits 4, mask 0x3F keeps the unread
				// bits, shifting right by 2 keeps the top four, and mBitOffset becomes 1.
				if (nbits <= i)
				{
					byte mask = (byte) ((1 << i) - 1);
					value = (mCurrOctet & mask);
					value = Asn1Util.URShift(value, (i - nbits));
					mBitOffset -= nbits;
				}
				else
				{
					int mask = (1 << (mBitOffset + 1)) - 1;
					value = (mCurrOctet & mask);
					
					nbits -= (mBitOffset + 1);
					mBitOffset = - 1;
					for (; nbits >= 8; nbits -= 8)
					{
						mCurrOctet = Read();
						value = (value << 8) | mCurrOctet;
					}
					if (nbits > 0)
					{
						mCurrOctet = Read();
						mBitOffset = 7 - nbits;
						value = (value << nbits) | Asn1Util.URShift(mCurrOctet, (mBitOffset + 1));
					}
				}
			}
			rt.Lcheck(2);
			return value;
		}
		
		public virtual void  DecodeBitsToOctetArray(byte[] data, int offset, int nbits)
		{
			DecodeBitsToOctetArray(data, offset, nbits, "value");
		}
		
		/// <summary>
		/// Packs nbits bits from the top of data[offset] onward and zeroes the unused low bits of
		/// the last byte. It throws Asn1EndOfBufferException if fewer than (nbits + 7) / 8 bytes
		/// fit.
		/// </summary>
		public virtual void  DecodeBitsToOctetArray(byte[] data, int offset, int nbits, System.String ident)
		{
			int nbytes = (nbits + 7) / 8;
			int i = 0;
			
			mTraceHandler.NewBitField(ident, nbits);
			
			if (nbytes > (data.Length - offset))
			{
				throw new Asn1EndOfBufferException(this);
			}

            rt.Lcheck(2);

            // At an octet boundary the bytes are copied whole. A partial last byte becomes
            // mCurrOctet so the bits after it stay readable; for example, nbits 12 reads 2 bytes
            // and sets mBitOffset to 3.
            if (mBitOffset == -1)
			{
				Read(data, offset, nbytes);
				nbits %= 8;
				i = (offset + nbytes) - 1;
				if (nbits != 0)
				{
					mCurrOctet = data[i];
					mBitOffset = 7 - nbits;
				}
			}
			else
			{
				// code supports unaligned readBits()
				
				i = offset;
				// Here m bits are still unread in mCurrOctet and n = 8 - m are consumed. Each
				// output byte therefore joins the unread m bits, shifted up by n, with the top n
				// bits of the next octet.
				int m = mBitOffset + 1;
				int n = 8 - m;
				for (; nbits >= 8; nbits -= 8)
				{
					data[i] = (byte) (mCurrOctet << n);
					mCurrOctet = Read();
					data[i++] |= (byte) (mCurrOctet >> m);
				}
				
				if (nbits >= m)
				{
					data[i] = (byte) (mCurrOctet << n);
					int j = nbits - m;
					if (j > 0)
					{
						mCurrOctet = Read();
						data[i] |= (byte) (mCurrOctet >> m);
						mBitOffset = 7 - j;
					}
					else
					{
						mBitOffset = - 1;
					}
				}
				else if (nbits > 0)
				{
					data[i] = (byte) (mCurrOctet << n);
					mBitOffset -= nbits;
				}
			}
			if (nbits > 0)
			{
				// nbits is the count of bits used in the last byte; for example, 3 gives the mask
				// 0xE0.
				int mask = ((- 1) << (8 - nbits));
				
				data[i] &= (byte) (mask);
			}
		}
		
		/// <summary>
		/// Each character is read as nbpc bits under a single trace field. If 2^nbpc - 1 is below
		/// the set's MaxValue, the value is an index passed to GetCharAtIndex; for example, 4 bits
		/// against a MaxValue of 57 needs mapping. Without a set, abpc or ubpc is chosen by the
		/// alignment mode.
		/// </summary>
		public virtual void  DecodeCharString(int nchars, int abpc, int ubpc, Asn1CharSet charSet, System.Text.StringBuilder sbuf)
		{
			int nbpc, i, j;
			
			if (charSet != null)
			{
				bool mappingRequired = false;
				
				nbpc = charSet.GetNumBitsPerChar(IsAligned());
				
				if ((System.Math.Pow(2, nbpc) - 1) < charSet.MaxValue)
				{
					mappingRequired = true;
				}
				
				mTraceHandler.NewBitField("value", nchars * nbpc);
				
				for (i = 0; i < nchars; i++)
				{
					j = DecodeBitsToInt(nbpc, null);
					
					if (!mappingRequired)
					{
						sbuf.Append((char) j);
					}
					else
					{
						sbuf.Append((char) charSet.GetCharAtIndex(j));
					}
				}
			}
			else
			{
				// No character set specified - just decodes bits based on
				// the number of bits per character (no mapping involved)
				nbpc = (IsAligned()) ? abpc : ubpc;
				
				mTraceHandler.NewBitField("value", nchars * nbpc);

				for (i = 0; i < nchars; i++)
				{
					j = DecodeBitsToInt(nbpc, null);
					sbuf.Append((char) j);
				}
			}
			rt.Lcheck(2);
		}
		
		public virtual long DecodeConsWholeNumber(long rangeValue)
		{
			return DecodeConsWholeNumber(rangeValue, "value");
		}
		
		public virtual long DecodeConsWholeNumber(long rangeValue, System.String ident)
		{
			int nbits = Asn1Integer.GetUnsignedBitCount(rangeValue - 1);
			
			rt.Lcheck(2);
			
			// Unaligned mode uses the minimal bit count. Aligned mode picks a bit field, one or
			// two aligned octets, or a counted octet form, depending on the range.
			if (!mbAligned)
			{
				return DecodeBitsToLong(nbits, ident);
			}
			else
			{
				// A range of zero or below falls through to the counted octet form.
				if (rangeValue <= 0)
					// must be a fragmented length
					rangeValue = 0x10001;
				
				if (rangeValue <= 0xFF)
				{
					return DecodeBitsToLong(nbits, ident);
				}
				if (rangeValue == 0x100)
				{
					ByteAlign();
					return DecodeBitsToLong(8, ident);
				}
				if (rangeValue <= 0x10000)
				{
					ByteAlign();
					return DecodeBitsToLong(16, ident);
				}
				
				// Reads the octet count minus one, then aligns and reads that many octets. For
				// nbits 20 the largest count is (20 + 7) / 8 - 1 = 2, and a count of 1 means 16
				// bits.
				nbits = Asn1Integer.GetBitCount(((nbits + 7) / 8)-1);
				int nbytes = DecodeBitsToInt(nbits, "length");
				ByteAlign();
				nbits = (nbytes + 1) * 8;
				return DecodeBitsToLong(nbits, "value");
			}
		}
		
		public virtual long DecodeExtLength()
		{
			// Decode the length based on normal PER rules
			long byteCount = DecodeLength();
			
			// PER-general rules require length to start on an octet
			// boundary. Any partial octets following length are
			// included in the extension length.
			
			long bitOffset = BitOffset;
			return byteCount * 8 + bitOffset;
		}
		
		public virtual long DecodeInt(int nocts, bool signExtend)
		{
			return DecodeInt(nocts, signExtend, "value");
		}

		public virtual long DecodeInt(int nocts, bool signExtend, System.String ident)
		{
			mTraceHandler.NewBitField(ident, nocts * 8);
			return Asn1RunTime.DecodeIntValue(this, nocts, signExtend);
		}
		
		/// <summary>
		/// A leading 0 bit gives a 7-bit length, 10 a 14-bit length, and 11 a 6-bit count of
		/// 16384-unit fragments. Example: octets 0x85 0x00 decode to 0x0500, which is 1280.
		/// </summary>
		public virtual long DecodeLength()
		{
			int length = 0;
			
			ByteAlign();
			
			if (DecodeBit("extlen1"))
			{
				if (DecodeBit("extlen2"))
				{
					int n = DecodeBitsToInt(6, "len/16k");
					return 16384 * n;
				}
				else
				{
					length = DecodeBitsToInt(14, "length");
				}
			}
			else
			{
				length = DecodeBitsToInt(7, "length");
			}
			
			rt.Lcheck(2);
			return length;
		}
		
		/// <summary>
		/// Lengths bounded below 65536 decode as constrained offsets from lower; equal bounds read
		/// no bits.
		/// </summary>
		public virtual long DecodeLength(long lower, long upper)
		{
			if (upper >= 65536)
				// >= 64K definitely unbounded or semi-constrained
				return DecodeLength();
			
			if (lower != upper)
				return DecodeConsWholeNumber((upper - lower + 1), "length") + lower;
			else
				return lower;
		}
		
		/// <summary>
		/// A 0 flag gives a 6-bit value; a 1 flag gives a length of up to 4 octets followed by an
		/// aligned unsigned integer.
		/// </summary>
		public virtual int DecodeSmallNonNegWholeNumber()
		{
			if (!DecodeBit("extbit"))
			{
				return DecodeBitsToInt(6);
			}
			else
			{
				int nocts = (int) DecodeLength();
				
				if (nocts > 4)
					throw new Asn1Exception("small non-negative whole number is too large");
				
				ByteAlign();
				
				int val = (int) DecodeInt(nocts, false);
				
				if (val < 0)
					throw new Asn1Exception("small non-negative whole number can't be negative");
				
				rt.Lcheck(2);
				return val;
			}
		}
		
		private void  InitBlock(bool aligned)
		{
			mbAligned = aligned;
			mTraceHandler = new Asn1PerDecodeTraceHandler(this);
		}
		
		public virtual bool IsAligned()
		{
			return mbAligned;
		}
		
		/// <summary>
		/// Discards single untraced bits until BitOffset reaches offset; an offset at or behind the
		/// current position does nothing.
		/// </summary>
		public virtual void  MoveBitCursor(long offset)
		{
			for (long bitOffset = BitOffset; bitOffset < offset; bitOffset++)
			{
				DecodeBit(null);
			}
		}
		
		/// <summary>
		/// Byte reads through this method go through the bit cursor, so they can start mid-octet.
		/// </summary>
		public override int ReadByte()
		{
			return DecodeBitsToInt(8, null);
		}
		
		public virtual void  SetAligned(bool data)
		{
			mbAligned = data;
		}

		/// <summary>
		/// A reused buffer keeps its own alignment; the aligned argument applies only to a newly
		/// created buffer.
		/// </summary>
		public static Asn1PerDecodeBuffer SetBuffer(Asn1PerDecodeBuffer buffer, byte[] msgdata, bool aligned)
		{
			if (buffer == null)
				return new Asn1PerDecodeBuffer(msgdata, aligned);
			
			buffer.SetInputStream(msgdata, 0, msgdata.Length);
			return buffer;
		}
		
		public override void  SetInputStream(byte[] msgdata, int offset, int length)
		{
			base.SetInputStream(msgdata, offset, length);
			
			mBitOffset = - 1;
			mCurrOctet = 0;
		}
		
		public virtual long BitOffset
		{
			get
			{
				return Asn1PerUtil.GetMsgBitCnt(mByteCount - 1, mBitOffset);
			}
		}

		public virtual int MsgBitCnt
		{
			get
			{
				return Asn1PerUtil.GetMsgBitCnt(mByteCount - 1, mBitOffset);
			}
		}

		public virtual Asn1PerTraceHandler TraceHandler
		{
			get
			{
				return mTraceHandler;
			}
		}
	}
}
