using System;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Encodes values in the XML form, where element names may carry a namespace prefix, values
	/// are text content (a BOOLEAN element reads "&lt;flag&gt;true&lt;/flag&gt;") and may be
	/// written as attributes. A start tag left open (terminate false) takes attributes until
	/// the next element, data or value is written, which closes it first. Lines are indented
	/// like XER.
	/// </summary>
	public class Asn1XmlEncodeBuffer : Asn1XmlEncoder
	{
		private Asn1XmlEncodeHelper mHelper = new Asn1XmlEncodeHelper();
		private Asn1XmlXSIAttrs mXSIAttrs;
		private int mState = Asn1XerEncoder_Fields.XERINIT;

		/// <summary>
		/// The text that closes the tag left open for attributes: "&gt;" for a start tag,
		/// "/&gt;" for an empty element; null when no tag is open.
		/// </summary>
		private string mOpenTagEnd;

		public Asn1XmlEncodeBuffer()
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

		/// <summary>
		/// The shared XML/XER output methods this encoder writes through.
		/// </summary>
		public virtual Asn1XmlEncodeHelper Helper
		{
			get
			{
				return mHelper;
			}
		}

		/// <summary>
		/// Sets the xsi attributes EncodeXSIAttrs writes; null for none.
		/// </summary>
		public virtual void SetXSIAttrs(Asn1XmlXSIAttrs value)
		{
			mXSIAttrs = value;
		}

		private static string QName(string elemName, string nsPrefix)
		{
			return (nsPrefix == null || nsPrefix.Length == 0) ? elemName : nsPrefix + ":" + elemName;
		}

		private void CloseOpenTag()
		{
			if (mOpenTagEnd != null)
			{
				mHelper.Copy(mOpenTagEnd);
				mOpenTagEnd = null;
			}
		}

		public virtual void EncodeStartElement(string elemName, string nsPrefix, bool terminate)
		{
			CloseOpenTag();
			mHelper.Indent();
			mHelper.Copy("<" + QName(elemName, nsPrefix));
			if (terminate)
				mHelper.Copy(">");
			else
				mOpenTagEnd = ">";
			mHelper.IncrLevel();
			mState = Asn1XerEncoder_Fields.XERSTART;
		}

		/// <summary>
		/// Writes the end tag. It goes on a line of its own only after nested elements; after
		/// data it follows on the same line.
		/// </summary>
		public virtual void EncodeEndElement(string elemName, string nsPrefix)
		{
			CloseOpenTag();
			mHelper.DecrLevel();
			if (mState == Asn1XerEncoder_Fields.XEREND)
				mHelper.Indent();
			mHelper.Copy("</" + QName(elemName, nsPrefix) + ">");
			mState = Asn1XerEncoder_Fields.XEREND;
		}

		public virtual void EncodeEmptyElement(string elemName, string nsPrefix, bool terminate)
		{
			CloseOpenTag();
			mHelper.Indent();
			mHelper.Copy("<" + QName(elemName, nsPrefix));
			if (terminate)
				mHelper.Copy("/>");
			else
				mOpenTagEnd = "/>";
			mState = Asn1XerEncoder_Fields.XEREND;
		}

		/// <summary>
		/// Writes an element whose text is the value's name, e.g. "&lt;color&gt;red&lt;/color&gt;".
		/// </summary>
		public virtual void EncodeNamedValue(string valueName, string elemName, string nsPrefix)
		{
			EncodeStartElement(elemName, nsPrefix, true);
			EncodeData(valueName);
			EncodeEndElement(elemName, nsPrefix);
		}

		/// <summary>
		/// Writes a double element in the XML Schema form: "INF", "-INF", "NaN", or a decimal
		/// number with an optional exponent.
		/// </summary>
		public virtual void EncodeDoubleValue(double value, string elemName, string nsPrefix)
		{
			string text;
			if (Double.IsPositiveInfinity(value))
				text = "INF";
			else if (Double.IsNegativeInfinity(value))
				text = "-INF";
			else if (Double.IsNaN(value))
				text = "NaN";
			else
				text = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
			EncodeStartElement(elemName, nsPrefix, true);
			EncodeData(text);
			EncodeEndElement(elemName, nsPrefix);
		}

		/// <summary>
		/// Writes the xsi attributes given by SetXSIAttrs, with the xsi namespace declaration,
		/// into the tag left open. Nothing is written when none are set.
		/// </summary>
		public virtual void EncodeXSIAttrs()
		{
			if (mXSIAttrs == null)
				return;
			EncodeAttr("xmlns:xsi", Asn1XmlXSIAttrs.XSI_NAMESPACE);
			if (mXSIAttrs.type != null)
				EncodeAttr("xsi:type", mXSIAttrs.type);
			if (mXSIAttrs.nil != null)
				EncodeAttr("xsi:nil", mXSIAttrs.nil);
			if (mXSIAttrs.schemaLocation != null)
				EncodeAttr("xsi:schemaLocation", mXSIAttrs.schemaLocation);
			if (mXSIAttrs.noNamespaceSchemaLocation != null)
				EncodeAttr("xsi:noNamespaceSchemaLocation", mXSIAttrs.noNamespaceSchemaLocation);
		}

		/// <summary>
		/// Writes an attribute into the tag left open, the value escaped.
		/// </summary>
		public virtual void EncodeAttr(string qname, string data)
		{
			mHelper.Copy(" " + qname + "=\"" + Asn1XmlEncodeHelper.Escape(data, true) + "\"");
		}

		public virtual void EncodeObjectId(int[] data)
		{
			CloseOpenTag();
			mHelper.EncodeObjectId(data);
			mState = Asn1XerEncoder_Fields.XERDATA;
		}

		public virtual void EncodeByte(byte data)
		{
			CloseOpenTag();
			mHelper.EncodeByte(data);
			mState = Asn1XerEncoder_Fields.XERDATA;
		}

		public virtual void EncodeBinStrValue(byte[] bits, int nbits)
		{
			CloseOpenTag();
			mHelper.EncodeBinStrValue(bits, nbits);
			mState = Asn1XerEncoder_Fields.XERDATA;
		}

		public virtual void EncodeHexStrValue(byte[] data)
		{
			CloseOpenTag();
			mHelper.EncodeHexStrValue(data);
			mState = Asn1XerEncoder_Fields.XERDATA;
		}

		public virtual void EncodeNamedValueElement(string elemName)
		{
			CloseOpenTag();
			mHelper.EncodeNamedValueElement(elemName);
			mState = Asn1XerEncoder_Fields.XERDATA;
		}

		public virtual void EncodeStartDocument()
		{
			mHelper.EncodeStartDocument();
		}

		public virtual void EncodeEndDocument()
		{
			CloseOpenTag();
			mHelper.EncodeEndDocument();
		}

		/// <summary>
		/// Writes character data; '&amp;', '&lt;' and '&gt;' are escaped.
		/// </summary>
		public virtual void EncodeData(string data)
		{
			CloseOpenTag();
			mHelper.EncodeData(data);
			mState = Asn1XerEncoder_Fields.XERDATA;
		}

		/// <summary>
		/// The Copy methods write as they are and leave an open tag open, so they can add
		/// attribute text to it.
		/// </summary>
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
	} // end class Asn1XmlEncodeBuffer
}
