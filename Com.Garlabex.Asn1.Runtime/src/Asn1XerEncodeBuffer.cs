using System;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Encodes values in XER (X.693). Each start tag begins a new line indented by
	/// Asn1XerEncoder_Fields.XERINDENT blanks per nesting level; a value given by name is an empty
	/// element, so a BOOLEAN element reads "&lt;flag&gt;&lt;true/&gt;&lt;/flag&gt;".
	/// </summary>
	public class Asn1XerEncodeBuffer : Asn1XerEncoder
	{
		private Asn1XmlEncodeHelper mHelper = new Asn1XmlEncodeHelper();
		private int mState = Asn1XerEncoder_Fields.XERINIT;

		public Asn1XerEncodeBuffer()
		{
		}

		/// <summary>
		/// One of the Asn1XerEncoder_Fields states: XERSTART after a start tag, XERDATA after
		/// content, XEREND after an end tag or empty element.
		/// </summary>
		public virtual int State
		{
			get
			{
				return mState;
			}
			set
			{
				mState = value;
			}
		}

		public virtual void EncodeStartElement(string elemName)
		{
			mHelper.Indent();
			mHelper.Copy("<" + elemName + ">");
			mHelper.IncrLevel();
			mState = Asn1XerEncoder_Fields.XERSTART;
		}

		/// <summary>
		/// Writes the end tag. It goes on a line of its own only after nested elements; after
		/// data it follows on the same line.
		/// </summary>
		public virtual void EncodeEndElement(string elemName)
		{
			mHelper.DecrLevel();
			if (mState == Asn1XerEncoder_Fields.XEREND)
				mHelper.Indent();
			mHelper.Copy("</" + elemName + ">");
			mState = Asn1XerEncoder_Fields.XEREND;
		}

		public virtual void EncodeEmptyElement(string elemName)
		{
			mHelper.Indent();
			mHelper.Copy("<" + elemName + "/>");
			mState = Asn1XerEncoder_Fields.XEREND;
		}

		/// <summary>
		/// Writes an element whose content is a value given by name, e.g. "&lt;color&gt;&lt;red/&gt;&lt;/color&gt;".
		/// </summary>
		public virtual void EncodeNamedValue(string valueName, string elemName)
		{
			EncodeStartElement(elemName);
			EncodeNamedValueElement(valueName);
			EncodeEndElement(elemName);
		}

		/// <summary>
		/// Writes a REAL element. The special values are written by name (PLUS-INFINITY,
		/// MINUS-INFINITY, NOT-A-NUMBER), others as a decimal number with an optional exponent,
		/// e.g. "1.5" or "1E20".
		/// </summary>
		public virtual void EncodeRealValue(double value, string elemName)
		{
			if (Double.IsPositiveInfinity(value))
				EncodeNamedValue("PLUS-INFINITY", elemName);
			else if (Double.IsNegativeInfinity(value))
				EncodeNamedValue("MINUS-INFINITY", elemName);
			else if (Double.IsNaN(value))
				EncodeNamedValue("NOT-A-NUMBER", elemName);
			else
			{
				EncodeStartElement(elemName);
				EncodeData(value.ToString("R", System.Globalization.CultureInfo.InvariantCulture).Replace("E+", "E"));
				EncodeEndElement(elemName);
			}
		}

		public virtual void EncodeObjectId(int[] data)
		{
			mHelper.EncodeObjectId(data);
			mState = Asn1XerEncoder_Fields.XERDATA;
		}

		public virtual void EncodeByte(byte data)
		{
			mHelper.EncodeByte(data);
			mState = Asn1XerEncoder_Fields.XERDATA;
		}

		public virtual void EncodeBinStrValue(byte[] bits, int nbits)
		{
			mHelper.EncodeBinStrValue(bits, nbits);
			mState = Asn1XerEncoder_Fields.XERDATA;
		}

		public virtual void EncodeHexStrValue(byte[] data)
		{
			mHelper.EncodeHexStrValue(data);
			mState = Asn1XerEncoder_Fields.XERDATA;
		}

		/// <summary>
		/// Writes a value given by name as an empty element, e.g. "&lt;true/&gt;".
		/// </summary>
		public virtual void EncodeNamedValueElement(string elemName)
		{
			mHelper.EncodeNamedValueElement(elemName);
			mState = Asn1XerEncoder_Fields.XERDATA;
		}

		public virtual void EncodeStartDocument()
		{
			mHelper.EncodeStartDocument();
		}

		public virtual void EncodeEndDocument()
		{
			mHelper.EncodeEndDocument();
		}

		/// <summary>
		/// Writes character data; '&amp;', '&lt;' and '&gt;' are escaped.
		/// </summary>
		public virtual void EncodeData(string data)
		{
			mHelper.EncodeData(data);
			mState = Asn1XerEncoder_Fields.XERDATA;
		}

		public virtual void Copy(byte[] data)
		{
			mHelper.Copy(data);
		}

		public virtual void Copy(string data)
		{
			mHelper.Copy(data);
		}

		public virtual void Copy(byte data)
		{
			mHelper.Copy(data);
		}

		public virtual void Copy(byte[] data, int off, int len)
		{
			mHelper.Copy(data, off, len);
		}

		public virtual void IncrLevel()
		{
			mHelper.IncrLevel();
		}

		public virtual void DecrLevel()
		{
			mHelper.DecrLevel();
		}

		public virtual void Indent()
		{
			mHelper.Indent();
		}

		/// <summary>
		/// Returns a copy of the encoded UTF-8 octets.
		/// </summary>
		public virtual byte[] MsgCopy
		{
			get
			{
				return mHelper.MsgCopy;
			}
		}

		/// <summary>
		/// Returns the encoded text.
		/// </summary>
		public override string ToString()
		{
			return mHelper.ToString();
		}
	} // end class Asn1XerEncodeBuffer
}
