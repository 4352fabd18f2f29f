using System;

namespace Com.Garlabex.Asn1.Runtime
{
	/// 
	/// This is the base class for all generated Enumerated classes.  It
	/// implements all basic encode and decode methods.
	///				     
	[Serializable()]		    
    public abstract class Asn1Enumerated : Asn1Type
    {
        /// <summary>
        /// The enumerated value; binary serialization carries it with the object.
        /// </summary>
        public int mValue;

        /// <summary>
        /// A sentinel for "no value". DecodeXER rejects any text that maps to it.
        /// </summary>
        public const int UNDEFINED = -999;

        /// <summary>
        /// Universal primitive tag 10 (0x0A) is the ENUMERATED tag.
        /// </summary>
        public static readonly Asn1Tag _TAG = new Asn1Tag(Asn1Tag.UNIV, Asn1Tag.PRIM, Asn1TagValue.ENUMERATED);

        /// 
        /// Constructor for Asn1Enumerated objects created for use.
        /// 
        public Asn1Enumerated()
        {
            mValue = UNDEFINED;
        }

        /// 
        /// Constructor for Asn1Enumerated objects that are to be decoded.
        /// @param value initial enumerated value
        /// 
        public Asn1Enumerated(int value_)
        {
            mValue = value_;
        }

        /// 
        /// This method decodes the enumerated from the provided data buffer.  
        /// 
        /// @param buffer is the buffer containing the encoded type
        /// @param explicitTagging if explicit tagging is to be used
        /// @param implicitLength the length of the encoded data (in bytes); only needed if explicitTagging = false
        /// 
        public override void Decode(Asn1BerDecodeBuffer buffer, System.Boolean explicitTagging, System.Int32 implicitLength)
        {
            // With explicit tagging, MatchTag consumes the tag and returns the content length.
            // Otherwise the caller supplies that length.
            int elemLength = explicitTagging ? MatchTag(buffer, _TAG) : implicitLength;
            mValue = (int)Asn1RunTime.DecodeIntValue(buffer, elemLength, true);
            buffer.TypeCode = Asn1TagValue.ENUMERATED;
        }

        /// 
        /// This method decodes the enumerated from the provided data buffer.
        /// 
        /// @param buffer is the buffer containing the encoded type
        /// 
        public virtual void Decode(Asn1PerDecodeBuffer buffer, long lower, long upper)
        {
            // Number of values in the range. For lower 0 and upper 4 this is 5, so a decoded
            // offset of 3 gives the value 3.
            long n = upper - lower + 1;
            // A range with a single value takes no bits, so nothing is read and the value is lower
            // itself.
            if (lower != upper)
            {
                mValue = (int)(buffer.DecodeConsWholeNumber(n) + lower);
            }
            else
            {
                mValue = (int)lower;
            }
            buffer.TypeCode = Asn1TagValue.ENUMERATED;
        }

        /// 
        /// This method decodes the enumerated from the provided buffer containing entire type.  
        /// 
        /// @param buffer the the raw XER encoded data
        /// 
        public virtual void DecodeXER(System.String buffer, System.String attrs)
        {
            mValue = ParseValue(buffer);
            if (mValue == UNDEFINED)
                throw new Asn1InvalidEnumException(buffer);

        }

        /// 
        /// This method decodes the enumerated from the provided buffer containing entire type.
        /// 
        /// @param buffer the the raw XER encoded data
        /// 
        public override void DecodeXML(System.String buffer, System.String attrs)
        {
            DecodeXER(buffer, attrs);

        }

        /// 
        /// This method encodes the enumerated and writes into the provided buffer.  
        /// 
        /// @param buffer is the buffer for writing the encoded data
        ///
        public virtual void Encode(Asn1XerEncodeBuffer buffer)
        {

            System.String str = ToString();

            // Values that have no name are refused rather than written as the text "UNDEFINED".
            if (str.Equals("UNDEFINED"))
            {
                throw new Asn1InvalidEnumException(mValue);
            }

            buffer.EncodeNamedValueElement(str);

        }  // encode


        /// 
        /// This method encodes the enumerated and writes into the provided buffer.
        /// 
        /// @param buffer is the buffer for writing the encoded data
        /// @param explicitTagging if explicit tagging is to be used
        ///
        public override int Encode(Asn1BerEncodeBuffer buffer, System.Boolean explicitTagging)
        {
            // The contents are encoded first because their byte count is the length that goes with
            // the tag.
            long totalByteCount = buffer.EncodeIntValue(mValue);
            
            if (explicitTagging)
            {
                totalByteCount += buffer.EncodeTagAndLength(_TAG, (int) totalByteCount);
            }
            
            return (int) totalByteCount;

        }  // encode

        /// 
        /// This method encodes the enumerated and writes into the provided buffer.
        /// This method should not be used for length determination.  Use the other
        /// encode method instead
        /// 
        /// @param buffer is the buffer for writing the encoded data
        /// @param explicitTagging if explicit tagging is to be used
        ///
        public override void Encode(Asn1BerOutputStream outs, System.Boolean explicitTagging)
        {
            if (explicitTagging)
            {
                outs.EncodeTag(_TAG);
            }
            
            // With explicitTagging false, no tag is written; only the integer value call follows.
            outs.EncodeIntValue(mValue, true);

        }  // encode

        /// 
        /// This method encodes the enumerated and writes into the provided buffer.  
        /// 
        /// @param buffer is the buffer for writing the encoded data
        /// @param elemName the XML element name
        ///
        public override void Encode(Asn1XerEncoder buffer, System.String elemName)
        {
            if (elemName == null)
            {
                // This default element name is used when the caller gives none.
                elemName = "ENUMERATED";
            }

            System.String str = ToString();

            if (str.Equals("UNDEFINED"))
            {
                throw new Asn1InvalidEnumException(mValue);
            }

            buffer.EncodeNamedValue(str, elemName);


        }  // encode

        /// 
        /// This method encodes the enumerated and writes into the provided buffer.  
        /// 
        /// @param buffer is the buffer for writing the encoded data
        ///
        public virtual void Encode(Asn1PerEncodeBuffer buffer, long lower, long upper)
        {
            // The range check runs before any bits are written, so a failed value leaves the
            // buffer unchanged here.
            if (mValue < lower || mValue > upper)
            {
                throw new Asn1ConsVioException("Asn1Enumerated.value", mValue);
            }

            // The offset from lower is what gets encoded. For lower -1, upper 2 and value 1, vlu
            // is 2 and n is 4.
            long vlu = mValue - lower;
            long n = upper - lower + 1;
            // A single-value range writes nothing, which matches the decoder reading nothing.
            if (lower != upper)
            {
                buffer.EncodeConsWholeNumber(vlu, n);
            }

        }  // encode

        /// 
        /// This method encodes the enumerated and writes into the provided buffer.  
        /// 
        /// @param buffer is the buffer for writing the encoded data
        ///
        public virtual void Encode(Asn1PerOutputStream outs, long lower, long upper)
        {

            // The value is encoded into the stream's own buffer, and then that buffer is written
            // out.
            Encode(outs.mBuffer, lower, upper);
            outs.WriteBuffer(false);

        }  // encode

        /// 
        /// This method encodes the enumerated and writes into the provided buffer.  
        /// 
        /// @param buffer is the buffer for writing the encoded data
        /// @param elemName the XML element name
        /// @param nsPrefix the namespace prefix
        ///
        public override void Encode(Asn1XmlEncoder buffer, System.String elemName, System.String nsPrefix)
        {
            if (elemName == null)
                elemName = "ENUMERATED";

            System.String str = ToString();

            if (str.Equals("UNDEFINED"))
            {
                throw new Asn1InvalidEnumException(mValue);
            }

            buffer.EncodeNamedValue(str, elemName, nsPrefix);


        }  // encode

        /// 
        /// This method compares the enumerated against a value for equality.
        /// 
        public virtual System.Boolean Equals(System.Int32 value)
        {
            return (mValue == value);
        }

        /// 
        /// This method compares the enumerated against a value for equality.
        /// 
        public override bool Equals(System.Object value)
        {
            Asn1Enumerated e = value as Asn1Enumerated;
            if (e == null)
                return false;
            // Only the numeric value is compared, so two different enumerated subclasses holding
            // the same number are equal.
            return (mValue == e.mValue);
        }

        /// 
        /// Method required by compiler to use items of type Asn1Enumerated
        /// within a hashtable.
        /// 
        /// Hash code enumerated value
        /// 
        public override int GetHashCode()
        {
            // This hashes the same field Equals compares, so equal objects share a hash code.
            return (mValue.GetHashCode());
        }

        /// 
        /// This method converts a string to its enumerated integer equivalent.
        ///  
        public static int ParseValue(System.String value)
        {
            return (-1);

        }  // parseValue

        /// 
        /// This method converts the enumerated type to a String.
        ///  
        public override System.String ToString()
        {
            return null;
        }

    }
}
