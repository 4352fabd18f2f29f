/*
 * Defines BER encoders and decoders for a set of message structures: one Asn1Type subclass per
 * message, plus two constrained primitive types. Most messages decode by matching their own
 * application-class constructed tag when explicit tagging is requested. They then read fields in
 * declaration order through an Asn1BerDecodeContext bounded by the content length, throwing
 * Asn1MissingRequiredException when a required field's tag is not next. Encode writes the same
 * fields in reverse order and adds the tag and length only afterwards, once the content length is
 * known. Every constructor passes the same shared _rtkey value to SetKey.
 */
using System;
using Com.Garlabex.Asn1.Runtime;
using System.Collections;
namespace Radius.Protocol
{
	/// <summary>
	/// A SEQUENCE of a required IA5String fileName, a required INTEGER maxBlock and an optional
	/// INTEGER offset, under application tag 16.
	/// </summary>
	public class FTGetRQ:Asn1Type
	{
		/// <summary>
		/// fileName and maxBlock are required: Decode throws if either is absent, and Encode calls
		/// them without a null check, so both must be set before encoding.
		/// </summary>
		public Asn1IA5String fileName;
		public Asn1Integer maxBlock;
		/// <summary>
		/// Optional: when null it is left out of the encoding, and on decode it stays null when no
		/// second INTEGER follows maxBlock.
		/// </summary>
		public Asn1Integer offset;
		
		
		
		
		/// <summary>
		/// Leaves every field null; fileName and maxBlock must be assigned before Encode is called.
		/// </summary>
		public FTGetRQ()
		{
			Init();
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public FTGetRQ(Asn1IA5String fileName_, Asn1Integer maxBlock_, Asn1Integer offset_)
		{
			fileName = fileName_;
			maxBlock = maxBlock_;
			offset = offset_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		/// <summary>
		/// Leaves offset null, so Encode writes only fileName and maxBlock.
		/// </summary>
		public FTGetRQ(Asn1IA5String fileName_, Asn1Integer maxBlock_)
		{
			fileName = fileName_;
			maxBlock = maxBlock_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public FTGetRQ(System.String fileName_, long maxBlock_, long offset_)
		{
			fileName = new Asn1IA5String(fileName_);
			maxBlock = new Asn1Integer(maxBlock_);
			offset = new Asn1Integer(offset_);
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public FTGetRQ(System.String fileName_, long maxBlock_)
		{
			fileName = new Asn1IA5String(fileName_);
			maxBlock = new Asn1Integer(maxBlock_);
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		/// <summary>
		/// Decode calls this first, so an instance reused for decoding keeps no optional value from
		/// earlier input.
		/// </summary>
		public void  Init()
		{
			fileName = null;
			maxBlock = null;
			offset = null;
		}
		
		/// <summary>
		/// Application class (64), constructed (32), tag number 16. Decode with explicitTagging
		/// expects this tag before the content, and Encode adds it after the content.
		/// </summary>
		public static readonly Asn1Tag _TAG = new Asn1Tag(64, 32, 16);
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			IntHolder lenHolder = new IntHolder();
			// With explicit tagging the length comes from the tag header just matched; otherwise
			// the caller has already consumed the header and passes the content length in.
			int len = explicitTagging?MatchTag(buffer, _TAG):implicitLength;
			
			Init();
			
			// The context limits field matching to len bytes, so matching stops at the end of this
			// sequence instead of reading into whatever follows.
			Asn1BerDecodeContext seq0Context = new Asn1BerDecodeContext(buffer, len);
			
			// Universal primitive tag 22 is IA5String. Fields must appear in this order, because
			// the context only examines the next element.
			if (seq0Context.MatchElemTag(0, 0, 22, lenHolder, false))
			{
				fileName = new Asn1IA5String();
				fileName.Decode(buffer, true, lenHolder.mValue);
			}
			else
			{
				throw new Asn1MissingRequiredException(buffer);
			}
			
			// maxBlock and offset share INTEGER tag 2, so position decides: the first INTEGER is
			// maxBlock, and a second one, if present, is offset.
			if (seq0Context.MatchElemTag(0, 0, 2, lenHolder, false))
			{
				maxBlock = new Asn1Integer();
				maxBlock.Decode(buffer, true, lenHolder.mValue);
			}
			else
			{
				throw new Asn1MissingRequiredException(buffer);
			}
			
			if (seq0Context.MatchElemTag(0, 0, 2, lenHolder, false))
			{
				offset = new Asn1Integer();
				offset.Decode(buffer, true, lenHolder.mValue);
			}
			
			// An indefinite-length encoding ends with an end-of-contents marker that must be
			// consumed here; a definite length needs no terminator.
			if (explicitTagging)
			{
				if (len == Asn1Status.INDEFLEN)
				{
					MatchTag(buffer, Asn1Tag.EOC);
				}
			}
		}
		
		/// <summary>Encode method to BER encode the type. </summary>
		public override int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging)
		{
			// totalLength sums the byte counts returned by each field so the header can carry the
			// content length. For example, fields taking 3, 4 and 10 bytes give 17, and the tag
			// and length bytes are then added on top.
			int totalLength = 0;
			int seqOfLength;
			
			if (offset != null)
			{
				seqOfLength = offset.Encode(buffer, true);
				totalLength += seqOfLength;
			}
			
			seqOfLength = maxBlock.Encode(buffer, true);
			totalLength += seqOfLength;
			
			seqOfLength = fileName.Encode(buffer, true);
			totalLength += seqOfLength;
			
			// Without explicit tagging only the content bytes are written and counted, leaving the
			// tag to the caller.
			if (explicitTagging)
			{
				totalLength += buffer.EncodeTagAndLength(_TAG, totalLength);
			}
			return totalLength;
		}
	}
}
namespace Radius.Protocol
{
	/// <summary>
	/// Same layout as FTGetRQ without fileName: a required INTEGER maxBlock followed by an optional
	/// INTEGER offset, under application tag 15.
	/// </summary>
	public class FTPutACK:Asn1Type
	{
		public Asn1Integer maxBlock;
		public Asn1Integer offset;
		
		
		
		public FTPutACK()
		{
			Init();
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public FTPutACK(Asn1Integer maxBlock_, Asn1Integer offset_)
		{
			maxBlock = maxBlock_;
			offset = offset_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		/// <summary>
		/// Leaves offset null, so it is left out when encoding.
		/// </summary>
		public FTPutACK(Asn1Integer maxBlock_)
		{
			maxBlock = maxBlock_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public FTPutACK(long maxBlock_, long offset_)
		{
			maxBlock = new Asn1Integer(maxBlock_);
			offset = new Asn1Integer(offset_);
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public FTPutACK(long maxBlock_)
		{
			maxBlock = new Asn1Integer(maxBlock_);
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		public void  Init()
		{
			maxBlock = null;
			offset = null;
		}
		
		public static readonly Asn1Tag _TAG = new Asn1Tag(64, 32, 15);
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			IntHolder lenHolder = new IntHolder();
			int len = explicitTagging?MatchTag(buffer, _TAG):implicitLength;
			
			Init();
			
			Asn1BerDecodeContext seq0Context = new Asn1BerDecodeContext(buffer, len);
			
			// The first INTEGER is always taken as maxBlock; a second INTEGER, if any, becomes
			// offset.
			if (seq0Context.MatchElemTag(0, 0, 2, lenHolder, false))
			{
				maxBlock = new Asn1Integer();
				maxBlock.Decode(buffer, true, lenHolder.mValue);
			}
			else
			{
				throw new Asn1MissingRequiredException(buffer);
			}
			
			if (seq0Context.MatchElemTag(0, 0, 2, lenHolder, false))
			{
				offset = new Asn1Integer();
				offset.Decode(buffer, true, lenHolder.mValue);
			}
			
			if (explicitTagging)
			{
				if (len == Asn1Status.INDEFLEN)
				{
					MatchTag(buffer, Asn1Tag.EOC);
				}
			}
		}
		
		/// <summary>Encode method to BER encode the type. </summary>
		public override int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging)
		{
			int totalLength = 0;
			int seqOfLength;
			
			// offset is written before maxBlock because fields are written in reverse of their
			// decode order.
			if (offset != null)
			{
				seqOfLength = offset.Encode(buffer, true);
				totalLength += seqOfLength;
			}
			
			seqOfLength = maxBlock.Encode(buffer, true);
			totalLength += seqOfLength;
			
			if (explicitTagging)
			{
				totalLength += buffer.EncodeTagAndLength(_TAG, totalLength);
			}
			return totalLength;
		}
	}
}
namespace Radius.Protocol
{
	/// <summary>
	/// A SEQUENCE of a required IA5String fileName, a required INTEGER totalLen and an optional
	/// OCTET STRING appendFLAG, under application tag 14.
	/// </summary>
	public class FTPutRQ:Asn1Type
	{
		public Asn1IA5String fileName;
		public Asn1Integer totalLen;
		/// <summary>
		/// appendFLAG may only be empty: Decode and Encode both reject any nonzero length, so the
		/// only thing it conveys is whether it is present.
		/// </summary>
		public Asn1OctetString appendFLAG;
		
		
		
		public FTPutRQ()
		{
			Init();
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public FTPutRQ(Asn1IA5String fileName_, Asn1Integer totalLen_, Asn1OctetString appendFLAG_)
		{
			fileName = fileName_;
			totalLen = totalLen_;
			appendFLAG = appendFLAG_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public FTPutRQ(Asn1IA5String fileName_, Asn1Integer totalLen_)
		{
			fileName = fileName_;
			totalLen = totalLen_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		/// <summary>
		/// Passing a non-empty array builds an object that Encode will reject with
		/// Asn1ConsVioException.
		/// </summary>
		public FTPutRQ(System.String fileName_, long totalLen_, byte[] appendFLAG_)
		{
			fileName = new Asn1IA5String(fileName_);
			totalLen = new Asn1Integer(totalLen_);
			appendFLAG = new Asn1OctetString(appendFLAG_);
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public FTPutRQ(System.String fileName_, long totalLen_)
		{
			fileName = new Asn1IA5String(fileName_);
			totalLen = new Asn1Integer(totalLen_);
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		public void  Init()
		{
			fileName = null;
			totalLen = null;
			appendFLAG = null;
		}
		
		public static readonly Asn1Tag _TAG = new Asn1Tag(64, 32, 14);
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			IntHolder lenHolder = new IntHolder();
			int len = explicitTagging?MatchTag(buffer, _TAG):implicitLength;
			
			Init();
			
			Asn1BerDecodeContext seq0Context = new Asn1BerDecodeContext(buffer, len);
			
			if (seq0Context.MatchElemTag(0, 0, 22, lenHolder, false))
			{
				fileName = new Asn1IA5String();
				fileName.Decode(buffer, true, lenHolder.mValue);
			}
			else
			{
				throw new Asn1MissingRequiredException(buffer);
			}
			
			if (seq0Context.MatchElemTag(0, 0, 2, lenHolder, false))
			{
				totalLen = new Asn1Integer();
				totalLen.Decode(buffer, true, lenHolder.mValue);
			}
			else
			{
				throw new Asn1MissingRequiredException(buffer);
			}
			
			// Tag 4 is OCTET STRING. The length check runs after decoding, so a 1-byte value, for
			// example, is read in full and then rejected.
			if (seq0Context.MatchElemTag(0, 0, 4, lenHolder, false))
			{
				appendFLAG = new Asn1OctetString();
				appendFLAG.Decode(buffer, true, lenHolder.mValue);
				if (appendFLAG.Length != 0)
				{
					throw new Asn1ConsVioException("appendFLAG.Length", appendFLAG.Length);
				}
			}
			
			if (explicitTagging)
			{
				if (len == Asn1Status.INDEFLEN)
				{
					MatchTag(buffer, Asn1Tag.EOC);
				}
			}
		}
		
		/// <summary>Encode method to BER encode the type. </summary>
		public override int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging)
		{
			int totalLength = 0;
			int seqOfLength;
			
			// The check runs before this field is written, so a non-empty flag throws before any
			// of its bytes are added.
			if (appendFLAG != null)
			{
				if (appendFLAG.Length != 0)
				{
					throw new Asn1ConsVioException("appendFLAG.Length", appendFLAG.Length);
				}
				seqOfLength = appendFLAG.Encode(buffer, true);
				totalLength += seqOfLength;
			}
			
			seqOfLength = totalLen.Encode(buffer, true);
			totalLength += seqOfLength;
			
			seqOfLength = fileName.Encode(buffer, true);
			totalLength += seqOfLength;
			
			if (explicitTagging)
			{
				totalLength += buffer.EncodeTagAndLength(_TAG, totalLength);
			}
			return totalLength;
		}
	}
}
namespace Radius.Protocol
{
	/// <summary>
	/// Six required fields in a fixed order, four OCTET STRING values followed by two ENUMERATED
	/// values, under application tag 1.
	/// </summary>
	public class Hello:Asn1Type
	{
		public VendorID vendorID;
		public ClientID clientID;
		public Asn1OctetString clientType;
		public SettingsHash settingsHash;
		public ModeID modeID;
		public BusID busID;
		
		
		
		public Hello()
		{
			Init();
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public Hello(VendorID vendorID_, ClientID clientID_, Asn1OctetString clientType_, SettingsHash settingsHash_, ModeID modeID_, BusID busID_)
		{
			vendorID = vendorID_;
			clientID = clientID_;
			clientType = clientType_;
			settingsHash = settingsHash_;
			modeID = modeID_;
			busID = busID_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		/// <summary>
		/// Wraps the four byte arrays in their types; the two enumerated values are passed in as
		/// already built objects.
		/// </summary>
		public Hello(byte[] vendorID_, byte[] clientID_, byte[] clientType_, byte[] settingsHash_, ModeID modeID_, BusID busID_)
		{
			vendorID = new VendorID(vendorID_);
			clientID = new ClientID(clientID_);
			clientType = new Asn1OctetString(clientType_);
			settingsHash = new SettingsHash(settingsHash_);
			modeID = modeID_;
			busID = busID_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		public void  Init()
		{
			vendorID = null;
			clientID = null;
			clientType = null;
			settingsHash = null;
			modeID = null;
			busID = null;
		}
		
		public static readonly Asn1Tag _TAG = new Asn1Tag(64, 32, 1);
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			IntHolder lenHolder = new IntHolder();
			int len = explicitTagging?MatchTag(buffer, _TAG):implicitLength;
			
			Init();
			
			Asn1BerDecodeContext seq0Context = new Asn1BerDecodeContext(buffer, len);
			
			// vendorID, clientID, clientType and settingsHash all use OCTET STRING tag 4, so only
			// position tells them apart. If one is missing, the rest shift up and the error is
			// raised at a later field rather than at the missing one.
			if (seq0Context.MatchElemTag(0, 0, 4, lenHolder, false))
			{
				vendorID = new VendorID();
				vendorID.Decode(buffer, true, lenHolder.mValue);
			}
			else
			{
				throw new Asn1MissingRequiredException(buffer);
			}
			
			if (seq0Context.MatchElemTag(0, 0, 4, lenHolder, false))
			{
				clientID = new ClientID();
				clientID.Decode(buffer, true, lenHolder.mValue);
			}
			else
			{
				throw new Asn1MissingRequiredException(buffer);
			}
			
			if (seq0Context.MatchElemTag(0, 0, 4, lenHolder, false))
			{
				clientType = new Asn1OctetString();
				clientType.Decode(buffer, true, lenHolder.mValue);
				// clientType must hold 1 to 512 bytes. An empty value or one of 513 bytes throws,
				// and Encode applies the same range.
				if (clientType.Length < 1 || clientType.Length > 512)
				{
					throw new Asn1ConsVioException("clientType.Length", clientType.Length);
				}
			}
			else
			{
				throw new Asn1MissingRequiredException(buffer);
			}
			
			if (seq0Context.MatchElemTag(0, 0, 4, lenHolder, false))
			{
				settingsHash = new SettingsHash();
				settingsHash.Decode(buffer, true, lenHolder.mValue);
			}
			else
			{
				throw new Asn1MissingRequiredException(buffer);
			}
			
			// Tag 10 is ENUMERATED. The raw integer goes through ModeID.ValueOf, which throws
			// Asn1InvalidEnumException for anything other than 0, 1 or 2, so modeID ends up as one
			// of its shared instances.
			if (seq0Context.MatchElemTag(0, 0, 10, lenHolder, false))
			{
				int n = buffer.DecodeEnumValue(Asn1Enumerated._TAG, true, lenHolder.mValue);
				modeID = Radius.Protocol.ModeID.ValueOf(n);
			}
			else
			{
				throw new Asn1MissingRequiredException(buffer);
			}
			
			// busID is resolved through BusID.ValueOf in the same way.
			if (seq0Context.MatchElemTag(0, 0, 10, lenHolder, false))
			{
				int n = buffer.DecodeEnumValue(Asn1Enumerated._TAG, true, lenHolder.mValue);
				busID = Radius.Protocol.BusID.ValueOf(n);
			}
			else
			{
				throw new Asn1MissingRequiredException(buffer);
			}
			
			if (explicitTagging)
			{
				if (len == Asn1Status.INDEFLEN)
				{
					MatchTag(buffer, Asn1Tag.EOC);
				}
			}
		}
		
		/// <summary>Encode method to BER encode the type. </summary>
		public override int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging)
		{
			int totalLength = 0;
			int seqOfLength;
			
			// All six fields are required here: a null field fails when it is dereferenced, and a
			// modeID equal to dec() is rejected by ModeID.Encode.
			seqOfLength = busID.Encode(buffer, true);
			totalLength += seqOfLength;
			
			seqOfLength = modeID.Encode(buffer, true);
			totalLength += seqOfLength;
			
			seqOfLength = settingsHash.Encode(buffer, true);
			totalLength += seqOfLength;
			
			// The range check comes before clientType is written, so an out-of-range value throws
			// before its own bytes are encoded.
			if (clientType.Length < 1 || clientType.Length > 512)
			{
				throw new Asn1ConsVioException("clientType.Length", clientType.Length);
			}
			seqOfLength = clientType.Encode(buffer, true);
			totalLength += seqOfLength;
			
			seqOfLength = clientID.Encode(buffer, true);
			totalLength += seqOfLength;
			
			seqOfLength = vendorID.Encode(buffer, true);
			totalLength += seqOfLength;
			
			if (explicitTagging)
			{
				totalLength += buffer.EncodeTagAndLength(_TAG, totalLength);
			}
			return totalLength;
		}
	}
}
namespace Radius.Protocol
{
	/// <summary>
	/// A message with no fields, under application tag 26.
	/// </summary>
	public class HelloRq:Asn1Type
	{
		
		
		
		public HelloRq()
		{
			Init();
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		public void  Init()
		{
		}
		
		public static readonly Asn1Tag _TAG = new Asn1Tag(64, 32, 26);
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			int len = explicitTagging?MatchTag(buffer, _TAG):implicitLength;
			
			Init();
			
			Asn1BerDecodeContext seq0Context = new Asn1BerDecodeContext(buffer, len);
			
			{
				// Any elements found inside are read whole (tag, length and contents) and then
				// ignored. The message content itself is never used.
				while (!seq0Context.Expired())
				{
					buffer.Mark();
					buffer.DecodeOpenType();
				}
			}
			
			if (explicitTagging)
			{
				if (len == Asn1Status.INDEFLEN)
				{
					MatchTag(buffer, Asn1Tag.EOC);
				}
			}
		}
		
		/// <summary>Encode method to BER encode the type. </summary>
		public override int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging)
		{
			// Produces just a tag with zero length when explicitTagging is set, and zero bytes
			// otherwise; the returned count covers only those header bytes.
			int totalLength = 0;
			
			if (explicitTagging)
			{
				totalLength += buffer.EncodeTagAndLength(_TAG, totalLength);
			}
			return totalLength;
		}
	}
}
namespace Radius.Protocol
{
	/// <summary>
	/// A SEQUENCE OF ParameterString under application tag 22, held as a plain array instead of one
	/// field per member.
	/// </summary>
	public class LoadSettings:Asn1Type
	{
		/// <summary>
		/// Encode reads elements.Length without a null check, so this must hold an array whose
		/// entries are all set. A decoded object always gets an array, which is empty when the
		/// sequence has no members.
		/// </summary>
		public ParameterString[] elements;
		
		
		
		public LoadSettings()
		{
			elements = null;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		/// <summary>
		/// Allocates numRecords empty slots that the caller must fill before Encode.
		/// </summary>
		public LoadSettings(int numRecords)
		{
			elements = new ParameterString[numRecords];
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public LoadSettings(ParameterString[] elements_)
		{
			elements = elements_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		public static readonly Asn1Tag _TAG = new Asn1Tag(64, 32, 22);
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			int len = explicitTagging?MatchTag(buffer, _TAG):implicitLength;
			
			System.Collections.ArrayList elemList = new System.Collections.ArrayList();
			
			Asn1BerDecodeContext seqOfContext = new Asn1BerDecodeContext(buffer, len);
			
			{
				ParameterString elem;
				
				// Elements are read until the context's length is used up; the count is not known
				// in advance, so they are collected in a growing list first.
				while (!seqOfContext.Expired())
				{
					elem = new ParameterString();
					
					// explicitTagging is true, so each element is expected to carry its own tag
					// and length.
					elem.Decode(buffer, true, 0);
					
					elemList.Add(elem);
				}
			}
			
			// The array is sized exactly to the count, so a sequence with no members yields an
			// empty array, not null.
			elements = new ParameterString[elemList.Count];
			
			Asn1Util.ToArray(elemList, elements);
			
			if (explicitTagging)
			{
				if (len == Asn1Status.INDEFLEN)
				{
					MatchTag(buffer, Asn1Tag.EOC);
				}
			}
		}
		
		/// <summary>Encode method to BER encode the type. </summary>
		public override int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging)
		{
			int totalLength = 0;
			int seqOfLength;
			{
				
				int i;
				// Walking from the last index back to 0 matches the reverse writing used for
				// fields. With three elements, index 2 is written first and index 0 last, so the
				// output keeps array order.
				for (i = elements.Length - 1; i >= 0; i--)
				{
					
					seqOfLength = elements[i].Encode(buffer, true);
					totalLength += seqOfLength;
				}
			}
			
			if (explicitTagging)
			{
				totalLength += buffer.EncodeTagAndLength(_TAG, totalLength);
			}
			return totalLength;
		}
	}
}
namespace Radius.Protocol
{
	/// <summary>
	/// An OCTET STRING restricted to exactly 16 bytes. The check runs after the base class decodes
	/// and before it encodes, so a 15-byte or 17-byte value is rejected either way.
	/// </summary>
	public class MD5HMAC:Asn1OctetString
	{
		public MD5HMAC()
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		/// <summary>
		/// The constructors do not check the length; a wrong-sized value is only caught by Encode
		/// or Decode.
		/// </summary>
		public MD5HMAC(byte[] data):base(data)
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public MD5HMAC(byte[] data, int offset, int nbytes):base(data, offset, nbytes)
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public MD5HMAC(System.String value_):base(value_)
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		/// <summary>
		/// The whole value is decoded before its length is checked, so oversized input is consumed
		/// from the buffer before the exception is thrown.
		/// </summary>
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			base.Decode(buffer, explicitTagging, implicitLength);
			
			if (base.Length != 16)
			{
				throw new Asn1ConsVioException("Length", base.Length);
			}
		}
		
		/// <summary>Encode method to BER encode the type. </summary>
		public override int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging)
		{
			
			if (base.Length != 16)
			{
				throw new Asn1ConsVioException("Length", base.Length);
			}
			return base.Encode(buffer, explicitTagging);
		}
	}
}
namespace Radius.Protocol
{
	/// <summary>
	/// An ENUMERATED type accepting 0 (tcpServer), 1 (tcpClient) and 2 (lgkClient). The constructor
	/// is protected, so instances come from the static accessors or ValueOf.
	/// </summary>
	public class ModeID:Asn1Enumerated
	{
		protected ModeID(int value_):base(value_)
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		/// <summary>tcpServer constant value </summary>
		// Enumerated value definitions       
		
		private static ModeID _tcpServer = null;
		/// <summary>
		/// The instance is created on the first call and reused afterwards, so this and ValueOf(0)
		/// return the same object from then on.
		/// </summary>
		public static ModeID tcpServer()
		{
			if (_tcpServer == null)
			{
				_tcpServer = new ModeID(0);
			}
			return _tcpServer;
		}
		
		/// <summary>tcpClient constant value </summary>
		private static ModeID _tcpClient = null;
		public static ModeID tcpClient()
		{
			if (_tcpClient == null)
			{
				_tcpClient = new ModeID(1);
			}
			return _tcpClient;
		}
		
		/// <summary>lgkClient constant value </summary>
		private static ModeID _lgkClient = null;
		public static ModeID lgkClient()
		{
			if (_lgkClient == null)
			{
				_lgkClient = new ModeID(2);
			}
			return _lgkClient;
		}
		
		/// <summary>dec constant value </summary>
		private static ModeID _dec = new ModeID(- 1);
		/// <summary>
		/// Unlike the other constants, -1 is created eagerly and lies outside the accepted set.
		/// ValueOf, Decode and Encode all reject it, so it can be neither sent nor received.
		/// </summary>
		public static ModeID dec()
		{
			return _dec;
		}
		
		/// <summary>
		/// Maps a decoded integer to its shared instance. Any value outside 0 to 2, including -1,
		/// throws Asn1InvalidEnumException.
		/// </summary>
		public static ModeID ValueOf(int _value)
		{
			switch (_value)
			{
				
				case 0: 
					return ModeID.tcpServer();
				
				case 1: 
					return ModeID.tcpClient();
				
				case 2: 
					return ModeID.lgkClient();
				
				default: 
					throw new Asn1InvalidEnumException(_value);
				
			}
		}
		
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			
			base.Decode(buffer, explicitTagging, implicitLength);
			// The base class accepts any integer, so the allowed range is enforced here, after
			// decoding.
			if (mValue != 0 && mValue != 1 && mValue != 2)
			{
				throw new Asn1InvalidEnumException(mValue);
			}
		}
		
		/// <summary>Encode method to BER encode the type. </summary>
		public override int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging)
		{
			if (mValue != 0 && mValue != 1 && mValue != 2)
			{
				throw new Asn1InvalidEnumException(mValue);
			}
			return base.Encode(buffer, explicitTagging);
		}
	}
}
namespace Radius.Protocol
{
	/// <summary>
	/// A required OCTET STRING requestCode, followed by an optional SEQUENCE nakParameters and an
	/// optional ENUMERATED errCode, under application tag 21.
	/// </summary>
	public class NakPacket:Asn1Type
	{
		public Asn1OctetString requestCode;
		public _SeqOfParameterString nakParameters;
		public ErrCode errCode;
		
		
		
		public NakPacket()
		{
			Init();
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public NakPacket(Asn1OctetString requestCode_, _SeqOfParameterString nakParameters_, ErrCode errCode_)
		{
			requestCode = requestCode_;
			nakParameters = nakParameters_;
			errCode = errCode_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		/// <summary>
		/// Leaves nakParameters and errCode null, so the encoding carries only requestCode.
		/// </summary>
		public NakPacket(Asn1OctetString requestCode_)
		{
			requestCode = requestCode_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public NakPacket(byte[] requestCode_, _SeqOfParameterString nakParameters_, ErrCode errCode_)
		{
			requestCode = new Asn1OctetString(requestCode_);
			nakParameters = nakParameters_;
			errCode = errCode_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public NakPacket(byte[] requestCode_)
		{
			requestCode = new Asn1OctetString(requestCode_);
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		public void  Init()
		{
			requestCode = null;
			nakParameters = null;
			errCode = null;
		}
		
		public static readonly Asn1Tag _TAG = new Asn1Tag(64, 32, 21);
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			IntHolder lenHolder = new IntHolder();
			int len = explicitTagging?MatchTag(buffer, _TAG):implicitLength;
			
			Init();
			
			Asn1BerDecodeContext seq0Context = new Asn1BerDecodeContext(buffer, len);
			
			if (seq0Context.MatchElemTag(0, 0, 4, lenHolder, false))
			{
				requestCode = new Asn1OctetString();
				requestCode.Decode(buffer, true, lenHolder.mValue);
			}
			else
			{
				throw new Asn1MissingRequiredException(buffer);
			}
			
			// Form 32 with number 16 is a constructed universal SEQUENCE. The two optional fields
			// have distinct tags, so either can be present or absent independently, unlike the
			// shared INTEGER tags in FTGetRQ.
			if (seq0Context.MatchElemTag(0, 32, 16, lenHolder, false))
			{
				nakParameters = new _SeqOfParameterString();
				nakParameters.Decode(buffer, true, lenHolder.mValue);
			}
			
			if (seq0Context.MatchElemTag(0, 0, 10, lenHolder, false))
			{
				int n = buffer.DecodeEnumValue(Asn1Enumerated._TAG, true, lenHolder.mValue);
				// The integer is converted through ErrCode.ValueOf, in the same way as the
				// enumerated fields in Hello.
				errCode = Radius.Protocol.ErrCode.ValueOf(n);
			}
			
			if (explicitTagging)
			{
				if (len == Asn1Status.INDEFLEN)
				{
					MatchTag(buffer, Asn1Tag.EOC);
				}
			}
		}
		
		/// <summary>Encode method to BER encode the type. </summary>
		public override int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging)
		{
			int totalLength = 0;
			int seqOfLength;
			
			// Each optional field is written only when set. requestCode is required and is written
			// last, so it ends up first in the sequence.
			if (errCode != null)
			{
				seqOfLength = errCode.Encode(buffer, true);
				totalLength += seqOfLength;
			}
			
			if (nakParameters != null)
			{
				seqOfLength = nakParameters.Encode(buffer, true);
				totalLength += seqOfLength;
			}
			
			seqOfLength = requestCode.Encode(buffer, true);
			totalLength += seqOfLength;
			
			if (explicitTagging)
			{
				totalLength += buffer.EncodeTagAndLength(_TAG, totalLength);
			}
			return totalLength;
		}
	}
}
