/*
 * Holds an ASN.1 open type: an already-encoded value carried as raw octets, either in the
 * inherited mValue or, for BER, as a reference to an encode buffer plus its length. Decoding fills
 * mValue from the BER buffer's open-type decoder. PER encoding writes mValue as an open type, and
 * BER encoding writes it through the octet-string base without an explicit tag. ToString prefers
 * mValue, then the encode buffer, then a fixed placeholder.
 */
namespace Com.Garlabex.Asn1.Runtime
{
	using System;
	using Com.Garlabex.Asn1.Runtime;

	/// <summary> Storage class for ASN.1 OPEN TYPEs.
	/// 
	/// </summary>
	[Serializable]
	public class Asn1OpenType : Asn1OctetString
	{		
		private const string EDATAMSG = "ENCODED DATA";

		[NonSerialized]
		protected internal Asn1EncodeBuffer mEncodeBuffer;
		
		[NonSerialized]
		protected internal int mLength;

		// This flag is used to display a decoded character string or a hex
		// string representation when printing.
		[NonSerialized]
		protected internal bool mTextEncoding;

		public Asn1OpenType():base()
		{
			mLength = 0;
			mTextEncoding = false;
		}

		public Asn1OpenType(byte[] data):base(data)
		{
			mLength = 0;
			mTextEncoding = false;
		}
		
		/// <summary>
		/// A BER encode buffer is kept by reference along with its message length; any other kind
		/// of buffer is copied into mValue through MsgCopy.
		/// </summary>
		public Asn1OpenType(Asn1EncodeBuffer buffer):base()
		{
			if (buffer is Asn1BerEncodeBuffer)
			{
				mLength = buffer.MsgLength;
				mEncodeBuffer = buffer;
			}
			else
			{
				mValue = buffer.MsgCopy;
			}
			mTextEncoding = false;
		}
		
		public Asn1OpenType(byte[] data, int offset, int nbytes):base(data, offset, nbytes)
		{
			mLength = 0;
			mTextEncoding = false;
		}
		
		public override void Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			mValue = buffer.DecodeOpenType();
			buffer.TypeCode = 99;
		}
		
		public override void Encode(Asn1PerEncodeBuffer buffer)
		{
			buffer.EncodeOpenType(mValue, 0, mValue.Length);
		}
		
		public override void Encode(Asn1PerOutputStream outs)
		{
			outs.EncodeOpenType(mValue, 0, mValue.Length);
		}
		
		/// <summary>
		/// Without mValue nothing is written, and mLength is returned, which reports the bytes
		/// already held in an attached BER buffer.
		/// </summary>
		public override int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging)
		{
			if (mValue != null)
				return base.Encode(buffer, false);
			return mLength;
		}
		
		public override void Encode(Asn1BerOutputStream outs, bool explicitTagging)
		{
			if (mValue != null)
			{
				outs.Write(mValue);
			}
		}
		
		public override System.String ToString()
		{
			System.String s;
			
			if (mValue != null)
			{
				try
				{
					if (mTextEncoding)
						s = System.Text.Encoding.UTF8.GetString(mValue, 0, mValue.Length);
					else
						s = base.ToString();
				}
				catch (System.IO.IOException)
				{
					s = null;
				}
			}
			else if (mEncodeBuffer != null)
			{
				s = mEncodeBuffer.ToString();
			}
			else
			{
				s = EDATAMSG;
			}
			return s;
		}
	}
}
