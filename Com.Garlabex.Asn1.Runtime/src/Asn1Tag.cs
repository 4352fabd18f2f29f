namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// A BER tag: class, form and identifier code. The decoder fills a tag in place, so the object
	/// is mutable; the shared static tags (EOC, SEQUENCE and every _TAG) must not be changed.
	/// </summary>
	[System.Serializable]
	public class Asn1Tag
	{
		/// <summary>
		/// Class bits of the identifier octet (bits 8-7). Application is 0x40 and private 0xC0.
		/// </summary>
		public const short UNIV = 0x00;
		public const short CONTEXT = 0x80;

		/// <summary>
		/// Form bit of the identifier octet (bit 6).
		/// </summary>
		public const short PRIM = 0x00;
		public const short CONSTRUCTED = 0x20;

		/// <summary>
		/// End-of-contents: the octets 00 00 that close an indefinite-length value.
		/// </summary>
		public static readonly Asn1Tag EOC = new Asn1Tag(UNIV, PRIM, 0);
		public static readonly Asn1Tag SEQUENCE = new Asn1Tag(UNIV, CONSTRUCTED, 16);

		public short mClass;
		public short mForm;
		/// <summary>
		/// Tag number. Numbers of 31 and more take the multi-octet (high-tag-number) form.
		/// </summary>
		public int mIDCode;

		/// <summary>
		/// An empty tag (universal, primitive, 0), to be filled by DecodeTagAndLength.
		/// </summary>
		public Asn1Tag()
		{
		}

		/// <param name="tagClass">UNIV, 0x40 (application), CONTEXT or 0xC0 (private).</param>
		/// <param name="tagForm">PRIM or CONSTRUCTED.</param>
		/// <param name="tagIDCode">Tag number.</param>
		public Asn1Tag(short tagClass, short tagForm, int tagIDCode)
		{
			mClass = tagClass;
			mForm = tagForm;
			mIDCode = tagIDCode;
		}

		public bool Constructed
		{
			get
			{
				return (mForm == CONSTRUCTED);
			}
		}

		/// <summary>
		/// Tags are equal when class, form and number are all equal.
		/// </summary>
		public override bool Equals(System.Object value)
		{
			Asn1Tag tag = value as Asn1Tag;
			if (tag == null)
			{
				return false;
			}
			return (mClass == tag.mClass && mForm == tag.mForm && mIDCode == tag.mIDCode);
		}

		public override int GetHashCode()
		{
			return (mClass | mForm) ^ (mIDCode << 8);
		}

		/// <summary>
		/// For example "[CONTEXT 0] constructed" or "[UNIVERSAL 2]".
		/// </summary>
		public override System.String ToString()
		{
			System.String className;
			switch (mClass)
			{
				case UNIV:
					className = "UNIVERSAL";
					break;
				case 0x40:
					className = "APPLICATION";
					break;
				case CONTEXT:
					className = "CONTEXT";
					break;
				default:
					className = "PRIVATE";
					break;
			}
			return "[" + className + " " + mIDCode + "]" + (Constructed ? " constructed" : "");
		}
	}
}
