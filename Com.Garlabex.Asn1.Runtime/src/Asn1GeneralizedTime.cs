using System;
using System.Text;

namespace Com.Garlabex.Asn1.Runtime
{
	/// 
	/// GeneralizedTime class based on ASN.1 standard
	/// (X.680)
	/// 
	[Serializable()]
	public class Asn1GeneralizedTime : Asn1Time
	{
		/// <summary>
		/// Universal primitive tag 24 is GeneralizedTime, and it matches the 24 passed to the base
		/// constructors.
		/// </summary>
		public static readonly Asn1Tag _TAG = new Asn1Tag(Asn1Tag.UNIV, Asn1Tag.PRIM, 24);

		/// 
		/// Default constructor. By default DER/PER compliant GeneralizedTime
		/// is not allowed. Use a different constructor to create a DER/PER compliant
		/// GeneralizedTime.
		/// 
		public Asn1GeneralizedTime() : base(24, false)
		{
		}

		/// 
		/// Constructor to create DER/PER compliant GeneralizedTime 
		/// @param useDerRules If true GeneralizedTime will be DER/PER compliant
		/// 
		public Asn1GeneralizedTime(System.Boolean useDerRules) : base(24, useDerRules)
		{
		}

		/// 
		/// Constructs object with the supplied value. 
		/// By default DER/PER compliant GeneralizedTime
		/// is not allowed. Use a different constructor to create a DER/PER compliant
		/// GeneralizedTime.
		/// 
		/// <param name="data"> Input GeneralizedTime string value.</param>
		public Asn1GeneralizedTime(System.String data) : base(data, 24, false)
		{
		}

		/// 
		/// Constructs object with the supplied value.
		///
		/// <param name="data">Input GeneralizedTime string value.</param>
		/// <param name="useDerRules">If true GeneralizedTime will be DER/PER compliant</param>
		/// 
		/// <exception cref="IllegalArgumentException">
		/// if invalid input string is passed.
		/// </exception>
		/// 
		public Asn1GeneralizedTime(System.String data, System.Boolean useDerRules) : base(data, 24, useDerRules)
		{
		}

		public override int CompareTo(System.Object obj)
		{
			return base.CompareTo(obj);
		}

        /// 
        /// Compile string value. Sets mStringValue if all fields are set 
        /// correctly else return false.
        /// 
        protected internal override System.Boolean CompileString()
        {
            int minuteToWrite;

            // Year, month, day and hour must all be set before a string can be built. If not,
            // mValue is left untouched.
            if (year < 0 || month <= 0 || day <= 0 || hour < 0)
            {
                return false;
            }
            mValue = "";

            // The builder is reused across calls and emptied first, so text from an earlier call
            // never leaks into this one.
            if (mStringBuffer == null)
                mStringBuffer = new StringBuilder();
            else
                mStringBuffer.Length = 0;

            // Under DER or UTC with a nonzero offset, the date fields come from GetTime() instead
            // of the stored fields.
            if ((derRules || utcFlag) && (diffHour != 0 || diffMin != 0))
            {
                DateTime cal = GetTime();

                cal = cal.AddMinutes(-diffMin);
                cal = cal.AddHours(-diffHour);

                PutInteger(4, cal.Year);
                PutInteger(2, cal.Month);
                PutInteger(2, cal.Day);
                PutInteger(2, cal.Hour);

                minuteToWrite = cal.Minute;
            }
            else
            {
                PutInteger(4, year);
                PutInteger(2, month);
                PutInteger(2, day);
                PutInteger(2, hour);

                minuteToWrite = minute;
            }

            // Outside DER, minutes appear only when needed. For 1999-03-07 at 05:00:00 with no
            // offset this gives "1999030705"; with derRules it gives "19990307050000Z".
            if (derRules || minuteToWrite > 0 || second > 0 || secFraction.Length > 0)
            {
                PutInteger(2, minuteToWrite);
                if (derRules || second > 0 || secFraction.Length > 0)
                {
                    PutInteger(2, second);

                    if (secFraction.Length > 0)
                    {
                        mStringBuffer.Append('.');
                        mStringBuffer.Append(secFraction);
                    }
                }
            }
            // DER output always ends in 'Z', and an offset is never written alongside it.
            if (derRules || utcFlag)
            {
                mStringBuffer.Append('Z');
            }
            else if (diffHour != 0 || diffMin != 0)
            {
                // The sign comes from diffHour. Hours -5 and minutes -30 give "-0530", and hours 2
                // and minutes 0 give "+02".
                mStringBuffer.Append(diffHour > 0 ? '+' : '-');
                if (diffMin != 0)
                {
                    PutInteger(2, Math.Abs(diffHour));
                    PutInteger(2, Math.Abs(diffMin));
                }
                else
                {
                    PutInteger(2, Math.Abs(diffHour));
                }
            }
            mValue = mStringBuffer.ToString();
            return true;
        }

        /// 
        /// This method decodes the GeneralizedTime field from the provided data buffer.  
        /// 
        /// @param buffer the encoded data in the decode buffer
        /// @param explicitTagging if explicit tagging is to be used
        /// @param implicitLength the length of the encoded data (in bytes); only needed if explicitTagging = false
        /// 
        public override void Decode(Asn1BerDecodeBuffer buffer, System.Boolean explicitTagging, System.Int32 implicitLength)
        {
            base.Decode(buffer, explicitTagging, implicitLength, _TAG);

        }

        /// 
        /// This method encodes the GeneralizedTime and writes into the provided buffer.  
        /// 
        /// @param buffer is the buffer for writing the encoded data
        /// @param explicitTagging if explicit tagging is to be used
        ///
        public override int Encode(Asn1BerEncodeBuffer buffer, System.Boolean explicitTagging)
        {
            return base.Encode(buffer, explicitTagging, _TAG);

        }

        /// 
        /// This method encodes the GeneralizedTime and writes into the provided buffer.  
        /// 
        /// @param buffer is the buffer for writing the encoded data
        /// @param explicitTagging if explicit tagging is to be used
        ///
        public override void Encode(Asn1BerOutputStream outs, System.Boolean explicitTagging)
        {
            base.Encode(outs, explicitTagging, _TAG);

        }

        /// 
        /// This method encodes the GeneralizedTime and writes into the provided buffer.  
        /// 
        /// @param buffer is the buffer for writing the encoded data
        /// @param elemName XML element name
        ///
        public override void Encode(Asn1XerEncoder buffer, System.String elemName)
        {
            buffer.EncodeStartElement(elemName);
            buffer.EncodeData(mValue);
            buffer.EncodeEndElement(elemName);

        }  // encode

        /// 
        /// This method encodes the GeneralizedTime and writes into the provided buffer.  
        /// 
        /// @param buffer is the buffer for writing the encoded data
        /// @param elemName XML element name
        /// @param nsPrefix the namespace prefix
        ///
        public override void Encode(Asn1XmlEncoder buffer, System.String elemName, System.String nsPrefix)
        {
            buffer.EncodeStartElement(elemName, nsPrefix, true);
            EncodeXMLData(buffer);
            buffer.EncodeEndElement(elemName, nsPrefix);

        }

        /// 
        /// This method encodes the GeneralizedTime and writes into the provided buffer.  
        /// 
        /// @param buffer is the buffer for writing the encoded data
        ///
        public virtual void EncodeXMLData(Asn1XmlXerEncoder buffer)
        {

            // The fields are rebuilt from mValue so the XML form always reflects the stored
            // string.
            ParseString(mValue);
            
            if (year < 0 || day <= 0 || month <= 0 || hour < 0 || minute < 0 || second < 0)
            {
                throw new Asn1Exception("Invalid date format");
            }
            
            StringBuilder retVal = new StringBuilder();
            
            // Writes the extended form, for example "1999-03-07T05:00:00", with the offset as
            // "+HH:MM".
            Asn1Time.PutInteger(retVal, 4, year);
            retVal.Append('-');
            Asn1Time.PutInteger(retVal, 2, month);
            retVal.Append('-');
            Asn1Time.PutInteger(retVal, 2, day);
            retVal.Append('T');
            Asn1Time.PutInteger(retVal, 2, hour);
            retVal.Append(':');
            Asn1Time.PutInteger(retVal, 2, minute);
            retVal.Append(':');
            Asn1Time.PutInteger(retVal, 2, second);
            
            if (secFraction.Length > 0)
            {
                retVal.Append('.');
                retVal.Append(secFraction);
            }
            if (utcFlag)
            {
                retVal.Append('Z');
            }
            else if (diffHour != 0 || diffMin != 0)
            {
                retVal.Append(diffHour > 0 ? '+' : '-');
                Asn1Time.PutInteger(retVal, 2, Math.Abs(diffHour));
                retVal.Append(':');
                Asn1Time.PutInteger(retVal, 2, Math.Abs(diffMin));
            }

            buffer.Copy(retVal.ToString());
        }

        public override void ParseString(System.String data)
        {
            if (data == null)
            {
                throw new Asn1Exception("Invalid parameter");
            }
            // Fields are reset first so that values left from an earlier parse do not survive into
            // this one.
            Clear();
            // A shared cursor. Each ParseInt call moves it past the digits it read.
            IntHolder idx = new IntHolder(0);

            try
            {
                year = ParseInt(data, idx, 4);

                month = ParseInt(data, idx, 2);
                day = ParseInt(data, idx, 2);

                if (year < 0)
                {
                    throw new Asn1Exception("Invalid year value: " + year);
                }
                if (month < 1 || month > 12)
                {
                    throw new Asn1Exception("Invalid month value: " + month);
                }
                int daysInMonth = Asn1Time.daysInMonth[month];
                // Gregorian leap rule: February 2000 has 29 days, and February 1900 has 28.
                if (month == 2 && year % 4 == 0)
                {
                    if (year % 100 != 0 || year % 400 == 0)
                    {
                        daysInMonth++;
                    }
                }
                if (day < 1 || day > daysInMonth)
                {
                    throw new Asn1Exception("Invalid day value: " + day);
                }

                int gotTime = 0;
                // Must have hours at least
                if (!Char.IsDigit(CharAt(data, idx.mValue)))
                {
                    throw new Asn1Exception("Hours expected");
                }
                // Hours are required. Minutes are read only after hours, and seconds only after
                // minutes.
                hour = ParseInt(data, idx, 2);
                gotTime++;
                if (Char.IsDigit(CharAt(data, idx.mValue)))
                {
                    minute = ParseInt(data, idx, 2);
                    gotTime++;
                    if (Char.IsDigit(CharAt(data, idx.mValue)))
                    {
                        second = ParseInt(data, idx, 2);
                        gotTime++;
                    }
                }
                if (gotTime >= 1)
                {
                    if (hour < 0 || hour > 23)
                    {
                        throw new Asn1Exception("Invalid hour value: " + hour);
                    }
                }
                if (gotTime >= 2)
                {
                    if (minute < 0 || minute > 59)
                    {
                        throw new Asn1Exception("Invalid minute value: " + minute);
                    }
                }
                if (gotTime == 3)
                {
                    if (second < 0 || second > 59)
                    {
                        throw new Asn1Exception("Invalid second value: " + second);
                    }
                }
                char c = CharAt(data, idx.mValue);
                // DER accepts only '.' as the decimal mark.
                if (derRules && c == ',')
                {
                    throw new Asn1Exception("Invalid decimal mark");
                }
                if (c == '.' || c == ',')
                {
                    idx.mValue++;
                    // A fraction is accepted only after seconds, so "1999030705.5" is rejected.
                    if (gotTime != 3)
                    {
                        throw new Asn1Exception("Unexpected '.' or ','");
                    }
                    int secFractLen = 0;
                    while (Char.IsDigit(CharAt(data, idx.mValue + secFractLen)))
                    {
                        secFractLen++;
                    }
                    if (secFractLen == 0)
                    {
                        throw new Asn1Exception("Unexpected '.' or ','");
                    }
                    // Only the fraction's digits are kept, so "...3025.25Z" stores "25".
                    secFraction = data.Substring(idx.mValue, secFractLen);
                    idx.mValue += secFractLen;
                }
                if (CharAt(data, idx.mValue) == 'Z')
                {
                    idx.mValue++;
                    utcFlag = true;
                    // 'Z' must be the last character of the string.
                    if (idx.mValue != data.Length)
                    {
                        throw new Asn1Exception("Unexpected values at end of string");
                    }
                }
                else
                {
                    // Without 'Z', DER rejects the string, so DER input must end in 'Z'.
                    if (derRules)
                    {
                        throw new Asn1Exception("Unexpected zone offset in DER/CER/PER time string");
                    }
                    utcFlag = false;
                    c = CharAt(data, idx.mValue);
                    if (c == '+' || c == '-')
                    {
                        idx.mValue++;
                        if (!Char.IsDigit(CharAt(data, idx.mValue)))
                        {
                            throw new Asn1Exception("Invalid diffhour");
                        }
                        diffHour = ParseInt(data, idx, 2);
                        if (Char.IsDigit(CharAt(data, idx.mValue)))
                        {
                            diffMin = ParseInt(data, idx, 2);
                        }
                        // Offset hours are limited to 0 to 12 and minutes to 0 to 59. Both are
                        // checked before the sign is applied.
                        if (diffHour < 0 || diffHour > 12)
                        {
                            throw new Asn1Exception("Invalid diffhour value: " + diffHour);
                        }
                        if (diffMin < 0 || diffMin > 59)
                        {
                            throw new Asn1Exception("Invalid diffminute value: " + diffMin);
                        }
                        // A '-' offset makes both parts negative, so "-0530" stores -5 and -30.
                        if (c == '-')
                        {
                            diffHour = -diffHour;
                            diffMin = -diffMin;
                        }
                    }
                }
                parsed = true;
                // Rebuilds mValue only when the input differs from it, which puts the stored text
                // into this class's own form.
                if (!data.Equals(mValue))
                {
                    CompileString();
                }
            }
            catch (System.IndexOutOfRangeException)
            {
                throw new Asn1Exception("Invalid date format");
            }
            catch (FormatException)
            {
                throw new Asn1Exception("Invalid number format");
            }
            catch (System.ArgumentException)
            {
                throw new Asn1Exception("Invalid date format");
            }
        }

        /// 
        ///  Returns the century of the GeneralizedTime value held. 
        /// 
        public virtual int Century
        {
            get
            {

                int year = Year;
                if (year < 0)
                {
                    throw new Asn1Exception("Invalid year value: " + year);
                }
                // Integer division, so 1999 gives 19.
                return year / 100;
            }
            set
            {
                // Only 0 to 99 is accepted. The two low digits of the year are kept, so 1999 with
                // century 20 becomes 2099.
                if (value < 0 || value > 99)
                {
                    throw new Asn1Exception("Invalid century value: " + value);
                }
                else
                {
                    SafeParseString();
                    year = value * 100 + (year % 100);
                    CompileString();
                }
            }
        }
    }
}
