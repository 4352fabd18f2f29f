/*
 * Prints a PER trace as a dump: for each traced bit field it writes the field name, then
 * 78-character lines with bits grouped per octet, each octet's hex value and its printable
 * character. Bits come from the captured stream and are located by each field's BitOffset. The
 * cursor and column state carries across fields, so fields must arrive in ascending offset order.
 * Bits lying between one field's end and the next field's start print as 'x'.
 */
namespace Com.Garlabex.Asn1.Runtime
{
	using System;
	/// <summary> Utility Asn1 PER bit field Printer class</summary>
	public class Asn1PerBitFieldPrinter
	{
		protected internal Asn1PerMessageBuffer mPerMessageBuffer;
		protected internal System.IO.Stream mEncodedMessage;
		protected internal System.Text.StringBuilder mFormatBuffer = new System.Text.StringBuilder();
		
		// mFmtXCharIdx values are in the range [0, 7].
		protected internal int mFmtAscCharIdx;
		protected internal int mFmtBitCharIdx;
		protected internal int mFmtHexCharIdx;
		
		protected internal int mCurrOctet;
		protected internal int mByteIndex; // Offset for mCurrOctet.
		protected internal int mBitMask;

		/// <summary>
		/// Each line holds four octets: nine columns per octet (eight bits and a space) in columns
		/// 0-35, two hex digits per octet starting at column 40, and one character per octet
		/// starting at column 52.
		/// </summary>
		private const int ASCCHAROFFSET = 52;
		private const int HEXCHAROFFSET = 40;
		
		public Asn1PerBitFieldPrinter(Asn1PerMessageBuffer perMessageBuffer, System.IO.Stream encodedMessage)
		{
			mPerMessageBuffer = perMessageBuffer;
			mEncodedMessage = encodedMessage;
			mCurrOctet = mEncodedMessage.ReadByte();
			mByteIndex = 0;
			ResetFormatBuffer();
		}
		
		/// <summary>
		/// Sets '1', '0', or 'x' for negative data. After an octet's eighth bit it fills in the hex
		/// and character columns, and after the fourth octet it prints the line and resets it.
		/// Example: mFmtAscCharIdx 2 and mFmtBitCharIdx 7 write column 25, hex from column 44 and
		/// the character at 54.
		/// </summary>
		private void  FmtAndPrintBit(System.IO.StreamWriter outs, int data)
		{
			int i = mFmtAscCharIdx * 9 + mFmtBitCharIdx;
			
			if (data > 0)
				mFormatBuffer[i] = '1';
			else if (data < 0)
				mFormatBuffer[i] = 'x';
			else
				mFormatBuffer[i] = '0';
			
			if (mFmtBitCharIdx >= 7)
			{
				StringBufferExt.Replace(mFormatBuffer, mFmtHexCharIdx + HEXCHAROFFSET, mFmtHexCharIdx + HEXCHAROFFSET + 2, Asn1Util.ToHexString((byte)mCurrOctet));
				char theChar = (mCurrOctet >= 32 && mCurrOctet <= 126) ? (char)mCurrOctet : '.';
				mFormatBuffer[mFmtAscCharIdx + ASCCHAROFFSET] = theChar;
				
				if (mFmtAscCharIdx >= 3)
				{
					outs.WriteLine(mFormatBuffer.ToString());
					ResetFormatBuffer();
				}
				else
				{
					mFmtBitCharIdx = 0;
					mFmtHexCharIdx += 2;
					mFmtAscCharIdx++;
				}
			}
			else
				mFmtBitCharIdx++;
		}
		
		public virtual void  Print(System.IO.StreamWriter outs, System.String varName)
		{
			System.Collections.IEnumerator bitFields = mPerMessageBuffer.TraceHandler.BitFieldList.Iterator();
			
			for (Asn1PerBitField bitField = (bitFields.MoveNext() ? (Asn1PerBitField)bitFields.Current : null), nextBitField = null; bitField != null; bitField = nextBitField)
			{
				// Each field is paired with the next field's start so that gap bits can be shown;
				// the last field gets 0, which adds no gap.
				nextBitField = (bitFields.MoveNext()? (Asn1PerBitField)bitFields.Current : null);
				int nextBitOffset = (nextBitField == null) ? 0 : nextBitField.BitOffset;
				Print(outs, varName, bitField, nextBitOffset);
				outs.WriteLine("");
			}
		}
		
		private void  Print(System.IO.StreamWriter outs, System.String varName, Asn1PerBitField bitField, int nextBitOffset)
		{
			int bitOffset = bitField.BitOffset;
			int bitCount = bitField.BitCount;
			
			outs.WriteLine(varName + "." + bitField.Name);
			
			int i = mFmtAscCharIdx * 9 + mFmtBitCharIdx;
			int sepIdx = 0;
			for (int j = 0; j < i; j++)
			{
				if (sepIdx == 8)
				{
					mFormatBuffer[j] = ' ';
					sepIdx = 0;
				}
				else
				{
					mFormatBuffer[j] = '-';
					sepIdx++;
				}
			}
			for (int j = 0; j < mFmtHexCharIdx; j++)
			{
				mFormatBuffer[j + HEXCHAROFFSET] = '-';
			}
			for (int j = 0; j < mFmtAscCharIdx; j++)
			{
				mFormatBuffer[j + ASCCHAROFFSET] = '-';
			}
			
			// The code below will only work to its full extent if bitOffset
			// is greater than mByteIndex * 8 + mFmtBitCharIdx, so we will
			// ignore the values prior to that.
			int octetIndex = bitOffset / 8;
			
			// Bits count from the most significant end: bitOffset 10 gives octet 1, bitPos 5 and
			// mask 0x20.
			int bitPos = (7 - (bitOffset % 8));
			int bitMask = 1 << bitPos;
			
			// The stream only moves forward here, one octet at a time, until it reaches the
			// field's starting octet.
			while (mByteIndex < octetIndex)
			{
				mCurrOctet = mEncodedMessage.ReadByte();
				mByteIndex++;
			}
			
			for (int j = 0; j < bitCount; j++)
			{
				int data = ((mCurrOctet & bitMask) == 0)?0:1;
				FmtAndPrintBit(outs, data);
				
				bitMask >>= 1;
				if (bitMask == 0)
				{
					mCurrOctet = mEncodedMessage.ReadByte();
					mByteIndex++;
					bitMask = (1 << 7);
				}
				bitOffset++;
			}
			while (bitOffset < nextBitOffset)
			{
				FmtAndPrintBit(outs, - 1);
				bitOffset++;
			}
			
			// A partly filled line is padded with dashes and printed, but the indexes are kept, so
			// the next field continues at the same slot and dashes out the earlier columns.
			if (mFmtBitCharIdx > 0 || mFmtAscCharIdx > 0)
			{
				sepIdx = mFmtBitCharIdx;
				for (int j = mFmtAscCharIdx; j < 4; j++)
				{
					while (sepIdx < 8)
					{
						mFormatBuffer[j * 9 + sepIdx] = '-';
						sepIdx++;
					}
					mFormatBuffer[j + ASCCHAROFFSET] = '-';
					sepIdx = 0;
				}
				for (int j = mFmtHexCharIdx; j < 8; j++)
				{
					mFormatBuffer[j + HEXCHAROFFSET] = '-';
				}
				outs.WriteLine(mFormatBuffer.ToString());
			}
		}
		
		private void  ResetFormatBuffer()
		{
			mFormatBuffer.Length = 78;
			for (int i = 0; i < 78; i++)
				mFormatBuffer[i] = ' ';
			mFmtBitCharIdx = 0;
			mFmtHexCharIdx = 0;
			mFmtAscCharIdx = 0;
		}
	}
}
