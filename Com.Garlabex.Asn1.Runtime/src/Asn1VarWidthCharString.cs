namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Base of the character string types whose characters may take more than one octet in
	/// their character set (T61String, VideotexString, GraphicString, GeneralString). In BER
	/// the runtime reads and writes them one octet per character.
	/// </summary>
	[System.Serializable]
	public abstract class Asn1VarWidthCharString : Asn1CharString
	{
		/// <summary>
		/// Universal tag number of VideotexString.
		/// </summary>
		public const short VIDEOTEXSTRING_TAG = 21;

		/// <param name="typeCode">The universal tag number of the string type.</param>
		protected internal Asn1VarWidthCharString(short typeCode) : base(typeCode)
		{
		}

		/// <param name="data">The string value.</param>
		/// <param name="typeCode">The universal tag number of the string type.</param>
		protected internal Asn1VarWidthCharString(System.String data, short typeCode) : base(data, typeCode)
		{
		}
	}
}
