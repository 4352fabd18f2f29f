/*
 * Holds a license's issue and expiry times as two ASN.1 integers and rebuilds them from a BER
 * buffer. Decode reads the outer SEQUENCE tag only under explicit tagging, and otherwise uses the
 * length the caller passes. It then clears both fields through Init and reads issueTime, then
 * expireTime, in that fixed order.
 */
namespace Com.Garlabex.Asn1.Runtime {
	using System.Xml.Serialization;

	public class LicenseValidityPeriod : Asn1Type {
	  
		public Asn1Integer expireTime;
		public Asn1Integer issueTime;
	  
		public LicenseValidityPeriod() {
			Init();
		}

		public LicenseValidityPeriod(Asn1Integer issueTime_, Asn1Integer expireTime_) {
		  this.issueTime = issueTime_;
		  this.expireTime = expireTime_;
		}

		public LicenseValidityPeriod(long issueTime_, long expireTime_) {
		  this.issueTime = new Asn1Integer(issueTime_);
		  this.expireTime = new Asn1Integer(expireTime_);
		}

		public override void Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength) {
		  int decodeLength;

		  if (explicitTagging) {
			decodeLength = MatchTag(buffer, Asn1Tag.SEQUENCE);
		  }
		  else decodeLength = implicitLength;

		  Init();
		  Asn1BerDecodeContext dContext = new Asn1BerDecodeContext(buffer, decodeLength);
		  IntHolder lenHolder = new IntHolder();

		  // A missing tag throws at once. Because the fields are decoded in order, a failure on
		  // the second element leaves issueTime already set.
		  if (!dContext.MatchElemTag(128, 0, 0, lenHolder, true)) 
			throw new Asn1MissingRequiredException(buffer);
 
		  issueTime = new Asn1Integer();
		  issueTime.Decode(buffer, false, lenHolder.mValue);

		  if (!dContext.MatchElemTag(128, 0, 1, lenHolder, true)) 
			throw new Asn1MissingRequiredException(buffer);
 
		  expireTime = new Asn1Integer();
		  expireTime.Decode(buffer, false, lenHolder.mValue);

		  if (explicitTagging && decodeLength == -9999) {
			MatchTag(buffer, Asn1Tag.EOC);
		  }
		}

		public void Init() {
		  this.issueTime = null;
		  this.expireTime = null;
		}

	}
}
