using System;
using System.Text;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Base class for the time types. The value is held as text in mValue and, once parsed, as
	/// separate date and time fields. A derived class parses its own text form (ParseString) and
	/// builds the text back from the fields (CompileString).
	/// </summary>
	[Serializable]
	public abstract class Asn1Time : Asn18BitCharString, IComparable
	{
		/// <summary>
		/// Days in each month of a common year, indexed by month 1 to 12 (index 0 is unused).
		/// </summary>
		protected internal static readonly int[] daysInMonth = { 0, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

		/// <summary>
		/// Date and time fields. Year, month, day and hour are -1 while unset; minute and second
		/// are 0 until parsed, because both may be left out of the text.
		/// </summary>
		protected internal int year;
		protected internal int month;
		protected internal int day;
		protected internal int hour;
		protected internal int minute;
		protected internal int second;

		/// <summary>
		/// Offset from UTC, in hours and minutes; both carry the sign of the offset.
		/// </summary>
		protected internal int diffHour;
		protected internal int diffMin;

		/// <summary>
		/// Digits of the fraction of a second, without the decimal mark; empty when absent.
		/// </summary>
		protected internal string secFraction = "";

		/// <summary>
		/// True when the text ends in 'Z' (the time is UTC).
		/// </summary>
		protected internal bool utcFlag;

		/// <summary>
		/// True when the DER/CER/PER form is required.
		/// </summary>
		protected internal bool derRules;

		/// <summary>
		/// True when the fields hold the parsed form of mValue.
		/// </summary>
		protected internal bool parsed;

		/// <summary>
		/// Creates an empty time value.
		/// </summary>
		/// <param name="typeCode">Universal tag number of the time type.</param>
		/// <param name="useDerRules">If true, the value is DER/PER compliant.</param>
		protected internal Asn1Time(short typeCode, bool useDerRules) : base(typeCode)
		{
			derRules = useDerRules;
			Clear();
		}

		/// <summary>
		/// Creates a time value from its text. The text is parsed here, so an invalid string
		/// throws an Asn1Exception.
		/// </summary>
		/// <param name="data">Time string.</param>
		/// <param name="typeCode">Universal tag number of the time type.</param>
		/// <param name="useDerRules">If true, the value is DER/PER compliant.</param>
		protected internal Asn1Time(string data, short typeCode, bool useDerRules) : base(data, typeCode)
		{
			derRules = useDerRules;
			ParseString(data);
		}

		/// <summary>
		/// Builds mValue from the fields. Returns false if the fields are not all set.
		/// </summary>
		protected internal abstract bool CompileString();

		/// <summary>
		/// Parses a time string into the fields.
		/// </summary>
		/// <param name="data">Time string.</param>
		public abstract void ParseString(string data);

		/// <summary>
		/// Compares two time values by the instant they denote: each is taken back to UTC by its
		/// own offset first, so "20261214101530+0200" equals "20261214081530Z".
		/// </summary>
		/// <param name="obj">The time value to compare to.</param>
		/// <returns>Less than zero, zero or greater than zero as this value is earlier, the same or
		/// later.</returns>
		public virtual int CompareTo(object obj)
		{
			if (obj == null)
			{
				return 1;
			}
			Asn1Time other = obj as Asn1Time;
			if (other == null)
			{
				throw new ArgumentException("Object is not a time value");
			}
			DateTime thisTime = GetTime().AddMinutes(-diffMin).AddHours(-diffHour);
			DateTime otherTime = other.GetTime().AddMinutes(-other.diffMin).AddHours(-other.diffHour);
			return thisTime.CompareTo(otherTime);
		}

		/// <summary>
		/// Decodes the value from a BER encoded stream. The new text is parsed again when the
		/// fields are next needed.
		/// </summary>
		protected internal override void Decode(Asn1BerDecodeBuffer buffer,
											   bool explicitTagging,
											   int implicitLength,
											   Asn1Tag tag)
		{
			base.Decode(buffer, explicitTagging, implicitLength, tag);
			parsed = false;
		}

		/// <summary>
		/// Decodes the value from its XER text. The new text is parsed again when the fields are
		/// next needed.
		/// </summary>
		public override void DecodeXER(string buffer, string attrs)
		{
			base.DecodeXER(buffer, attrs);
			parsed = false;
		}

		/// <summary>
		/// Encodes the time string to a BER output stream under the given tag.
		/// </summary>
		/// <param name="outs">BER output stream.</param>
		/// <param name="explicitTagging">True if the tag and length are to be written.</param>
		/// <param name="tag">Tag of the time type.</param>
		protected internal virtual void Encode(Asn1BerOutputStream outs, bool explicitTagging, Asn1Tag tag)
		{
			outs.EncodeCharString(mValue, explicitTagging, tag);
		}

		/// <summary>
		/// Returns the character at index, or '\0' (not a digit) past the end of the string, so a
		/// parser can look one character beyond the last digit.
		/// </summary>
		protected internal char CharAt(string data, int index)
		{
			return (index < data.Length) ? data[index] : '\0';
		}

		/// <summary>
		/// Resets every field to its unset value. mValue is kept.
		/// </summary>
		protected internal void Clear()
		{
			year = month = day = hour = -1;
			minute = second = 0;
			diffHour = diffMin = 0;
			secFraction = "";
			utcFlag = false;
			parsed = false;
		}

		/// <summary>
		/// Returns the date and time the fields hold, as written (the offset is not applied).
		/// The fraction of a second is kept to 100 ns.
		/// </summary>
		public virtual DateTime GetTime()
		{
			SafeParseString();
			DateTime time = new DateTime(year, month, day, hour, minute, second);
			if (secFraction.Length > 0)
			{
				string ticks = (secFraction.Length > 7) ? secFraction.Substring(0, 7) : secFraction.PadRight(7, '0');
				time = time.AddTicks(Int32.Parse(ticks));
			}
			return time;
		}

		/// <summary>
		/// Reads ndigits decimal digits at idx and moves idx past them. A character that is not a
		/// digit throws a FormatException; running off the end throws an IndexOutOfRangeException.
		/// </summary>
		protected internal int ParseInt(string data, IntHolder idx, int ndigits)
		{
			int value = 0;
			for (int i = 0; i < ndigits; i++)
			{
				char c = data[idx.mValue];
				if (c < '0' || c > '9')
				{
					throw new FormatException("Digit expected at " + idx.mValue);
				}
				value = value * 10 + (c - '0');
				idx.mValue++;
			}
			return value;
		}

		/// <summary>
		/// Appends value to mStringBuffer, padded with leading zeros to width digits.
		/// </summary>
		protected internal void PutInteger(int width, int value)
		{
			PutInteger(mStringBuffer, width, value);
		}

		/// <summary>
		/// Appends value to sb, padded with leading zeros to width digits, so 7 with width 2
		/// gives "07".
		/// </summary>
		protected internal static void PutInteger(StringBuilder sb, int width, int value)
		{
			sb.Append(value.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(width, '0'));
		}

		/// <summary>
		/// Parses mValue into the fields unless they already hold it.
		/// </summary>
		protected internal void SafeParseString()
		{
			if (!parsed)
			{
				ParseString(mValue);
			}
		}

		/// <summary>
		/// Year of the time value.
		/// </summary>
		public virtual int Year
		{
			get
			{
				SafeParseString();
				return year;
			}
		}
	} // end class Asn1Time
}
