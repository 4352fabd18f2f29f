using System;
using System.IO;
using System.Text;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// The shared XML/XER output methods: it holds the encoded UTF-8 text and the nesting level,
	/// and writes data, values and indentation. Asn1XerEncodeBuffer and Asn1XmlEncodeBuffer write
	/// through it; the XML encoder hands it out as its Helper.
	/// </summary>
	public class Asn1XmlEncodeHelper : Asn1XmlXerEncoder
	{
		private MemoryStream mData = new MemoryStream();
		private int mLevel = 0;

		/// <summary>
		/// Escapes the characters that cannot appear as themselves in XML text (X.693):
		/// '&amp;', '&lt;' and '&gt;', and in an attribute value also the quote.
		/// </summary>
		/// <param name="data">Text to escape.</param>
		/// <param name="inAttr">True for an attribute value in double quotes.</param>
		/// <returns>The escaped text.</returns>
		public static string Escape(string data, bool inAttr)
		{
			StringBuilder sb = new StringBuilder(data.Length);
			foreach (char c in data)
			{
				if (c == '&')
					sb.Append("&amp;");
				else if (c == '<')
					sb.Append("&lt;");
				else if (c == '>')
					sb.Append("&gt;");
				else if (c == '"' && inAttr)
					sb.Append("&quot;");
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Writes an object identifier as its arcs separated by dots, e.g. "1.2.840.113549".
		/// </summary>
		public virtual void EncodeObjectId(int[] data)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < data.Length; i++)
			{
				if (i > 0)
					sb.Append('.');
				sb.Append(data[i]);
			}
			Copy(sb.ToString());
		}

		/// <summary>
		/// Writes one octet as two hexadecimal digits.
		/// </summary>
		public virtual void EncodeByte(byte data)
		{
			Copy(data.ToString("X2"));
		}

		/// <summary>
		/// Writes nbits bits, most significant first, as the characters '0' and '1'.
		/// </summary>
		public virtual void EncodeBinStrValue(byte[] bits, int nbits)
		{
			StringBuilder sb = new StringBuilder(nbits);
			for (int i = 0; i < nbits; i++)
			{
				sb.Append(((bits[i / 8] >> (7 - i % 8)) & 1) == 0 ? '0' : '1');
			}
			Copy(sb.ToString());
		}

		/// <summary>
		/// Writes the octets as hexadecimal digits, two per octet.
		/// </summary>
		public virtual void EncodeHexStrValue(byte[] data)
		{
			for (int i = 0; i < data.Length; i++)
			{
				EncodeByte(data[i]);
			}
		}

		/// <summary>
		/// Writes a value given by name as an empty element, e.g. "&lt;true/&gt;".
		/// </summary>
		public virtual void EncodeNamedValueElement(string elemName)
		{
			Copy("<" + elemName + "/>");
		}

		/// <summary>
		/// Writes the XML declaration.
		/// </summary>
		public virtual void EncodeStartDocument()
		{
			Copy("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
		}

		/// <summary>
		/// Ends the last line of the document.
		/// </summary>
		public virtual void EncodeEndDocument()
		{
			Copy("\n");
		}

		/// <summary>
		/// Writes character data, escaped.
		/// </summary>
		public virtual void EncodeData(string data)
		{
			Copy(Escape(data, false));
		}

		public virtual void Copy(byte[] data)
		{
			mData.Write(data, 0, data.Length);
		}

		/// <summary>
		/// Writes text as it is (no escaping), in UTF-8.
		/// </summary>
		public virtual void Copy(string data)
		{
			Copy(Encoding.UTF8.GetBytes(data));
		}

		public virtual void Copy(byte data)
		{
			mData.WriteByte(data);
		}

		public virtual void Copy(byte[] data, int off, int len)
		{
			mData.Write(data, off, len);
		}

		public virtual void IncrLevel()
		{
			mLevel++;
		}

		public virtual void DecrLevel()
		{
			mLevel--;
		}

		/// <summary>
		/// Starts a new line indented by Asn1XerEncoder_Fields.XERINDENT blanks per level. At the
		/// very start of the output no line break is written.
		/// </summary>
		public virtual void Indent()
		{
			if (mData.Length > 0)
				Copy((byte) '\n');
			for (int i = mLevel * Asn1XerEncoder_Fields.XERINDENT; i > 0; i--)
				Copy((byte) ' ');
		}

		/// <summary>
		/// Returns a copy of the encoded octets.
		/// </summary>
		public virtual byte[] MsgCopy
		{
			get
			{
				return mData.ToArray();
			}
		}

		/// <summary>
		/// Returns the encoded text.
		/// </summary>
		public override string ToString()
		{
			return Encoding.UTF8.GetString(mData.ToArray());
		}
	} // end class Asn1XmlEncodeHelper
}
