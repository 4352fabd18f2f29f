using System;
using System.IO;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Writes BER encodings straight to a stream, first octet first. The value types write their
	/// length and contents; with explicitTagging true they write their tag in front, otherwise
	/// the caller has written the (implicit) tag.
	/// </summary>
	public class Asn1BerOutputStream : Asn1OutputStream
	{
		/// <param name="os">The stream the encoded octets go to.</param>
		public Asn1BerOutputStream(Stream os) : base(os)
		{
		}

		/// <summary>
		/// Writes a BMPString: the length, then two octets per character, high octet first.
		/// </summary>
		public virtual void EncodeBMPString(String value, bool explicitTagging, Asn1Tag tag)
		{
			if (explicitTagging)
			{
				EncodeTag(tag);
			}
			EncodeLength(value.Length * 2);
			byte[] octets = new byte[value.Length * 2];
			for (int i = 0; i < value.Length; i++)
			{
				octets[2 * i] = (byte) (value[i] >> 8);
				octets[2 * i + 1] = (byte) value[i];
			}
			Write(octets);
		}

		/// <summary>
		/// Writes an 8-bit character string: the length, then one octet per character (its low
		/// 8 bits).
		/// </summary>
		public virtual void EncodeCharString(String value, bool explicitTagging, Asn1Tag tag)
		{
			if (explicitTagging)
			{
				EncodeTag(tag);
			}
			EncodeLength(value.Length);
			byte[] octets = new byte[value.Length];
			for (int i = 0; i < value.Length; i++)
			{
				octets[i] = (byte) value[i];
			}
			Write(octets);
		}

		/// <summary>
		/// Writes an integer in the shortest two's complement form, most significant octet first.
		/// </summary>
		/// <param name="encodeLen">True to write the length in front of the contents.</param>
		public virtual void EncodeIntValue(long ivalue, bool encodeLen)
		{
			// Counts the octets: drop leading octets that only repeat the sign.
			int count = 8;
			while (count > 1)
			{
				long top = ivalue >> ((count - 1) * 8 - 1);
				if (top != 0 && top != -1)
					break;
				count--;
			}
			if (encodeLen)
			{
				EncodeLength(count);
			}
			for (int i = count - 1; i >= 0; i--)
			{
				WriteByte((byte) (ivalue >> (i * 8)));
			}
		}

		/// <summary>
		/// Writes a length: short form below 128, long form from 128 up, or the indefinite form
		/// 0x80 for -9999 (the contents must then end with EOC octets 00 00).
		/// </summary>
		public virtual void EncodeLength(int length)
		{
			if (length == Asn1Status.INDEFLEN)
			{
				WriteByte((byte) 0x80);
				return;
			}
			if (length < 0)
			{
				throw new Asn1InvalidLengthException();
			}
			if (length < 128)
			{
				WriteByte((byte) length);
				return;
			}
			int count = 0;
			for (int temp = length; temp > 0; temp >>= 8)
			{
				count++;
			}
			WriteByte((byte) (0x80 | count));
			for (int i = count - 1; i >= 0; i--)
			{
				WriteByte((byte) (length >> (i * 8)));
			}
		}

		/// <summary>
		/// Writes identifier octets; tag numbers of 31 and more take the high-tag-number form.
		/// </summary>
		public virtual void EncodeTag(Asn1Tag tag)
		{
			byte first = (byte) (tag.mClass | tag.mForm);
			if (tag.mIDCode < 31)
			{
				WriteByte((byte) (first | tag.mIDCode));
				return;
			}
			WriteByte((byte) (first | 0x1F));
			int groups = 1;
			while (groups < 5 && ((uint) tag.mIDCode >> (7 * groups)) != 0)
			{
				groups++;
			}
			for (int i = groups - 1; i >= 0; i--)
			{
				int group = (int) (((uint) tag.mIDCode >> (7 * i)) & 0x7F);
				WriteByte((byte) (group | (i > 0 ? 0x80 : 0)));
			}
		}
	}
}
