namespace Com.Garlabex.Asn1.Runtime
{
	#pragma warning disable 1591

	public struct Asn1XerEncoder_Fields
	{
		/// <summary>
		/// Each nesting level adds this many blanks to the line's indent.
		/// </summary>
		public static readonly int XERINDENT = 3;    // number of blanks to indent line

		// States used in debug mode
		public static readonly int XERINIT = 0;    // Initializing parser
		public static readonly int XERSTART = 1;   // Processing start tag 
		public static readonly int XERDATA = 2;    // Processing data (non-start/end tag processing)
		public static readonly int XEREND = 3;     // Processing end tag 
	}

	#pragma warning restore 1591
}
