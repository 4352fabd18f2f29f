namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Base of the character string types with one octet per character (IA5String,
	/// PrintableString, and the time types).
	/// </summary>
	[System.Serializable]
	public abstract class Asn18BitCharString : Asn1CharString
	{
		/// <param name="typeCode">The universal tag number of the string type.</param>
		protected internal Asn18BitCharString(short typeCode) : base(typeCode)
		{
		}

		/// <param name="data">The string value.</param>
		/// <param name="typeCode">The universal tag number of the string type.</param>
		protected internal Asn18BitCharString(System.String data, short typeCode) : base(data, typeCode)
		{
		}
	}
}
