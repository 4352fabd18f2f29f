using System.IO;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// An input source for the XML decoder: a string of XML text, read through a new reader each
	/// time it is asked for one.
	/// </summary>
	public class XmlSource
	{
		private string mText;

		/// <summary>
		/// Creates a source over the given XML text.
		/// </summary>
		/// <param name="text">XML text, e.g. "&lt;flag&gt;&lt;true/&gt;&lt;/flag&gt;".</param>
		public XmlSource(string text)
		{
			mText = text;
		}

		/// <summary>
		/// Returns a reader positioned at the start of the text.
		/// </summary>
		public virtual TextReader CharacterStream
		{
			get
			{
				return new StringReader(mText);
			}
		}
	} // end class XmlSource
}
