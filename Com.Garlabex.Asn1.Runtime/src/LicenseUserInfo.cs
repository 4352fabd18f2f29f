/*
 * Holds a user name and an e-mail address as two IA5 strings and rebuilds them from a BER buffer.
 * Decode reads the outer SEQUENCE tag only when explicit tagging is requested, and otherwise uses
 * the length the caller passes. It then clears both fields through Init and reads username, then
 * userEMail, in that fixed order.
 */
namespace Com.Garlabex.Asn1.Runtime {
	using System;
	using System.Xml.Serialization;

	public class LicenseUserInfo : Asn1Type {
	  
		public Asn1IA5String userEMail;
		public Asn1IA5String username;
	  
		public LicenseUserInfo() {
			Init();
		}

		public LicenseUserInfo(Asn1IA5String username_, Asn1IA5String userEMail_) {
		  this.username = username_;
		  this.userEMail = userEMail_;
		}

		public LicenseUserInfo(String username_, String userEMail_) {
		  this.username = new Asn1IA5String(username_);
		  this.userEMail = new Asn1IA5String(userEMail_);
		}

		public override void Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength) {
		  int decodeLength;

		  if (explicitTagging) {
			decodeLength = MatchTag(buffer, Asn1Tag.SEQUENCE);
		  }
		  else decodeLength = implicitLength;

		  // Values left over from an earlier decode are cleared before any element is read.
		  Init();
		  Asn1BerDecodeContext dContext = new Asn1BerDecodeContext(buffer, decodeLength);
		  IntHolder lenHolder = new IntHolder();

		  // Both elements are required. MatchElemTag fills lenHolder, which the following implicit
		  // Decode then uses as the field's length.
		  if (!dContext.MatchElemTag(128, 0, 0, lenHolder, true)) 
			throw new Asn1MissingRequiredException(buffer);
 
		  username = new Asn1IA5String();
		  username.Decode(buffer, false, lenHolder.mValue);

		  if (!dContext.MatchElemTag(128, 0, 1, lenHolder, true)) 
			throw new Asn1MissingRequiredException(buffer);
 
		  userEMail = new Asn1IA5String();
		  userEMail.Decode(buffer, false, lenHolder.mValue);

		  if (explicitTagging && decodeLength == -9999) {
			MatchTag(buffer, Asn1Tag.EOC);
		  }
		}

		public void Init() {
		  this.username = null;
		  this.userEMail = null;
		}

	}
}
