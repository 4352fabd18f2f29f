namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// The XML Schema instance attributes (namespace http://www.w3.org/2001/XMLSchema-instance)
	/// an Asn1XmlEncoder writes on the next element it is given them for. A null field is not
	/// written.
	/// </summary>
	public class Asn1XmlXSIAttrs
	{
		/// <summary>
		/// The namespace the "xsi" prefix stands for.
		/// </summary>
		public const string XSI_NAMESPACE = "http://www.w3.org/2001/XMLSchema-instance";

		/// <summary>xsi:type, the qualified name of the element's actual type.</summary>
		public string type;

		/// <summary>xsi:nil, "true" for an element with no content.</summary>
		public string nil;

		/// <summary>xsi:schemaLocation, pairs of namespace and schema location.</summary>
		public string schemaLocation;

		/// <summary>xsi:noNamespaceSchemaLocation, the schema of elements without a namespace.</summary>
		public string noNamespaceSchemaLocation;
	} // end class Asn1XmlXSIAttrs
}
