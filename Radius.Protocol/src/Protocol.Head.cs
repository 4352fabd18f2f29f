using System;
using Com.Garlabex.Asn1.Runtime;
using System.Collections;
namespace Radius.Protocol
{
	/// <summary>
	/// Positive confirmation from the device, application tag 4, with no fields. Only the tag and
	/// a zero length are sent.
	/// </summary>
	public class Ack:Asn1Type
	{
		
		
		
		public Ack()
		{
			Init();
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		public void  Init()
		{
		}
		
		public static readonly Asn1Tag _TAG = new Asn1Tag(64, 32, 4);
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			int len = explicitTagging?MatchTag(buffer, _TAG):implicitLength;
			
			Init();
			
			Asn1BerDecodeContext seq0Context = new Asn1BerDecodeContext(buffer, len);
			
			{
				// Any elements found inside are read whole and then ignored, as in HelloRq.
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
	/// Authentication challenge sent to the device, application tag 2. The device answers with
	/// the HMAC-MD5 of challenge keyed with its password.
	/// </summary>
	public class AuthChallenge:Asn1Type
	{
		public Asn1OctetString challenge;
		
		
		
		public AuthChallenge()
		{
			Init();
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public AuthChallenge(Asn1OctetString challenge_)
		{
			challenge = challenge_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public AuthChallenge(byte[] challenge_)
		{
			challenge = new Asn1OctetString(challenge_);
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		public void  Init()
		{
			challenge = null;
		}
		
		public static readonly Asn1Tag _TAG = new Asn1Tag(64, 32, 2);
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			IntHolder lenHolder = new IntHolder();
			int len = explicitTagging?MatchTag(buffer, _TAG):implicitLength;
			
			Init();
			
			Asn1BerDecodeContext seq0Context = new Asn1BerDecodeContext(buffer, len);
			
			if (seq0Context.MatchElemTag(0, 0, 4, lenHolder, false))
			{
				challenge = new Asn1OctetString();
				challenge.Decode(buffer, true, lenHolder.mValue);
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
			
			seqOfLength = challenge.Encode(buffer, true);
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
	/// The device's answer to AuthChallenge, application tag 3. response is an MD5HMAC, so it
	/// must be exactly 16 bytes.
	/// </summary>
	public class AuthResponse:Asn1Type
	{
		public MD5HMAC response;
		
		
		
		public AuthResponse()
		{
			Init();
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public AuthResponse(MD5HMAC response_)
		{
			response = response_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public AuthResponse(byte[] response_)
		{
			response = new MD5HMAC(response_);
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		public void  Init()
		{
			response = null;
		}
		
		public static readonly Asn1Tag _TAG = new Asn1Tag(64, 32, 3);
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			IntHolder lenHolder = new IntHolder();
			int len = explicitTagging?MatchTag(buffer, _TAG):implicitLength;
			
			Init();
			
			Asn1BerDecodeContext seq0Context = new Asn1BerDecodeContext(buffer, len);
			
			// MD5HMAC.Decode rejects any length other than 16.
			if (seq0Context.MatchElemTag(0, 0, 4, lenHolder, false))
			{
				response = new MD5HMAC();
				response.Decode(buffer, true, lenHolder.mValue);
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
			
			seqOfLength = response.Encode(buffer, true);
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
	/// RS-485 bus of the device. The only valid values are 1 and 2, and they are checked on both
	/// encode and decode.
	/// </summary>
	public class BusID:Asn1Enumerated
	{
		protected BusID(int value_):base(value_)
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		/// <summary>bus1 constant value </summary>
		// Enumerated value definitions       
		
		private static BusID _bus1 = null;
		public static BusID bus1()
		{
			if (_bus1 == null)
			{
				_bus1 = new BusID(1);
			}
			return _bus1;
		}
		
		/// <summary>bus2 constant value </summary>
		private static BusID _bus2 = null;
		public static BusID bus2()
		{
			if (_bus2 == null)
			{
				_bus2 = new BusID(2);
			}
			return _bus2;
		}
		
		/// <summary>
		/// Maps a decoded number to a shared instance. Any value other than 1 or 2 throws
		/// Asn1InvalidEnumException.
		/// </summary>
		public static BusID ValueOf(int _value)
		{
			switch (_value)
			{
				
				case 1: 
					return BusID.bus1();
				
				case 2: 
					return BusID.bus2();
				
				default: 
					throw new Asn1InvalidEnumException(_value);
				
			}
		}
		
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			
			base.Decode(buffer, explicitTagging, implicitLength);
			if (mValue != 1 && mValue != 2)
			{
				throw new Asn1InvalidEnumException(mValue);
			}
		}
		
		/// <summary>Encode method to BER encode the type. </summary>
		public override int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging)
		{
			if (mValue != 1 && mValue != 2)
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
	/// Account name of the device (ASCII), carried as an OCTET STRING.
	/// </summary>
	public class ClientID:Asn1OctetString
	{
		public ClientID()
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public ClientID(byte[] data):base(data)
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public ClientID(byte[] data, int offset, int nbytes):base(data, offset, nbytes)
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public ClientID(System.String value_):base(value_)
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
	}
}
namespace Radius.Protocol
{
	/// <summary>
	/// Service command for the device. The only valid value is bootldrStart (0), checked on both
	/// encode and decode.
	/// </summary>
	public class Command:Asn1Enumerated
	{
		protected Command(int value_):base(value_)
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		/// <summary>bootldrStart constant value </summary>
		// Enumerated value definitions       
		
		private static Command _bootldrStart = null;
		public static Command bootldrStart()
		{
			if (_bootldrStart == null)
			{
				_bootldrStart = new Command(0);
			}
			return _bootldrStart;
		}
		
		/// <summary>
		/// Maps a decoded number to a shared instance. Any value other than 0 throws
		/// Asn1InvalidEnumException.
		/// </summary>
		public static Command ValueOf(int _value)
		{
			switch (_value)
			{
				
				case 0: 
					return Command.bootldrStart();
				
				default: 
					throw new Asn1InvalidEnumException(_value);
				
			}
		}
		
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			
			base.Decode(buffer, explicitTagging, implicitLength);
			if (mValue != 0)
			{
				throw new Asn1InvalidEnumException(mValue);
			}
		}
		
		/// <summary>Encode method to BER encode the type. </summary>
		public override int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging)
		{
			if (mValue != 0)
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
	/// Ends the session ("T" with a status as value) or restarts the device ("R"), application
	/// tag 25.
	/// </summary>
	public class ConnectionTerminate:Asn1Type
	{
		public ParameterString parameter;
		
		
		
		public ConnectionTerminate()
		{
			Init();
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public ConnectionTerminate(ParameterString parameter_)
		{
			parameter = parameter_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		public void  Init()
		{
			parameter = null;
		}
		
		public static readonly Asn1Tag _TAG = new Asn1Tag(64, 32, 25);
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			IntHolder lenHolder = new IntHolder();
			int len = explicitTagging?MatchTag(buffer, _TAG):implicitLength;
			
			Init();
			
			Asn1BerDecodeContext seq0Context = new Asn1BerDecodeContext(buffer, len);
			
			if (seq0Context.MatchElemTag(0, 32, 16, lenHolder, false))
			{
				parameter = new ParameterString();
				parameter.Decode(buffer, true, lenHolder.mValue);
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
			
			seqOfLength = parameter.Encode(buffer, true);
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
	/// Frame of every message, application tag 128: its identifier takes three octets (0x7F 0x81
	/// 0x00). messageId is optional; crc32 must be 4 bytes and comes last, so the last 6 bytes of
	/// an encoded container are the crc32 tag, its length and the CRC.
	/// </summary>
	public class Container:Asn1Type
	{
		public Asn1OctetString messageId;
		public Container_message message;
		public Asn1OctetString crc32;
		
		
		
		public Container()
		{
			Init();
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public Container(Asn1OctetString messageId_, Container_message message_, Asn1OctetString crc32_)
		{
			messageId = messageId_;
			message = message_;
			crc32 = crc32_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		/// <summary>
		/// Leaves messageId null, so Encode omits it.
		/// </summary>
		public Container(Container_message message_, Asn1OctetString crc32_)
		{
			message = message_;
			crc32 = crc32_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public Container(byte[] messageId_, Container_message message_, byte[] crc32_)
		{
			messageId = new Asn1OctetString(messageId_);
			message = message_;
			crc32 = new Asn1OctetString(crc32_);
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public Container(Container_message message_, byte[] crc32_)
		{
			message = message_;
			crc32 = new Asn1OctetString(crc32_);
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		public void  Init()
		{
			messageId = null;
			message = null;
			crc32 = null;
		}
		
		public static readonly Asn1Tag _TAG = new Asn1Tag(64, 32, 128);
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			IntHolder lenHolder = new IntHolder();
			int len = explicitTagging?MatchTag(buffer, _TAG):implicitLength;
			
			Init();
			
			Asn1BerDecodeContext seq0Context = new Asn1BerDecodeContext(buffer, len);
			
			// An OCTET STRING before the message is messageId. If the message comes first,
			// messageId stays null.
			if (seq0Context.MatchElemTag(0, 0, 4, lenHolder, false))
			{
				messageId = new Asn1OctetString();
				messageId.Decode(buffer, true, lenHolder.mValue);
				if (messageId.Length != 4)
				{
					throw new Asn1ConsVioException("messageId.Length", messageId.Length);
				}
			}
			
			// The alternative is chosen by the tag of the element that follows.
			if (!seq0Context.Expired())
			{
				message = new Container_message();
				message.Decode(buffer, true, 0);
			}
			else
			{
				throw new Asn1MissingRequiredException(buffer);
			}
			
			if (seq0Context.MatchElemTag(0, 0, 4, lenHolder, false))
			{
				crc32 = new Asn1OctetString();
				crc32.Decode(buffer, true, lenHolder.mValue);
				if (crc32.Length != 4)
				{
					throw new Asn1ConsVioException("crc32.Length", crc32.Length);
				}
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
			
			// crc32 is written first so that it ends the container on the wire.
			if (crc32.Length != 4)
			{
				throw new Asn1ConsVioException("crc32.Length", crc32.Length);
			}
			seqOfLength = crc32.Encode(buffer, true);
			totalLength += seqOfLength;
			
			seqOfLength = message.Encode(buffer, true);
			totalLength += seqOfLength;
			
			if (messageId != null)
			{
				if (messageId.Length != 4)
				{
					throw new Asn1ConsVioException("messageId.Length", messageId.Length);
				}
				seqOfLength = messageId.Encode(buffer, true);
				totalLength += seqOfLength;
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
	/// The message a Container carries. The choice number tells the alternative; on the wire only
	/// the element's own application tag tells it.
	/// </summary>
	public class Container_message:Asn1Choice
	{
		public Container_message()
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public Container_message(int choiceId_, Asn1Type element_)
		{
			SetElement(choiceId_, element_);
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		public override System.String ElemName
		{
			get
			{
				switch (choiceID)
				{
					case 1: return "hello";
					case 2: return "authChallenge";
					case 3: return "authResponse";
					case 4: return "ack";
					case 5: return "ftPutRQ";
					case 6: return "ftPutACK";
					case 7: return "ftGetRQ";
					case 8: return "ftBlock";
					case 9: return "ftClose";
					case 11: return "nakPacket";
					case 12: return "loadSettings";
					case 13: return "readSettings";
					case 14: return "settings";
					case 15: return "connectionTerminate";
					case 16: return "helloRq";
					case 17: return "serviceCommand";
					default: return "UNDEFINED";
				}
			}
		}
		
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			// The tag is read ahead and the buffer put back, so the chosen element reads its own
			// tag and length again.
			Asn1Tag tag = new Asn1Tag();
			buffer.Mark();
			int len = buffer.DecodeTagAndLength(tag);
			buffer.Reset();
			
			if (tag.Equals(Hello._TAG)) SetElement(1, new Hello());
			else if (tag.Equals(AuthChallenge._TAG)) SetElement(2, new AuthChallenge());
			else if (tag.Equals(AuthResponse._TAG)) SetElement(3, new AuthResponse());
			else if (tag.Equals(Ack._TAG)) SetElement(4, new Ack());
			else if (tag.Equals(FTPutRQ._TAG)) SetElement(5, new FTPutRQ());
			else if (tag.Equals(FTPutACK._TAG)) SetElement(6, new FTPutACK());
			else if (tag.Equals(FTGetRQ._TAG)) SetElement(7, new FTGetRQ());
			else if (tag.Equals(FTBlock._TAG)) SetElement(8, new FTBlock());
			else if (tag.Equals(FTClose._TAG)) SetElement(9, new FTClose());
			else if (tag.Equals(NakPacket._TAG)) SetElement(11, new NakPacket());
			else if (tag.Equals(LoadSettings._TAG)) SetElement(12, new LoadSettings());
			else if (tag.Equals(ReadSettings._TAG)) SetElement(13, new ReadSettings());
			else if (tag.Equals(Settings._TAG)) SetElement(14, new Settings());
			else if (tag.Equals(ConnectionTerminate._TAG)) SetElement(15, new ConnectionTerminate());
			else if (tag.Equals(HelloRq._TAG)) SetElement(16, new HelloRq());
			else if (tag.Equals(ServiceCommand._TAG)) SetElement(17, new ServiceCommand());
			else
			{
				throw new Asn1MissingRequiredException(buffer);
			}
			element.Decode(buffer, true, len);
		}
		
		/// <summary>Encode method to BER encode the type. </summary>
		public override int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging)
		{
			// A CHOICE has no tag of its own: the element is written with its own tag.
			return element.Encode(buffer, true);
		}
	}
}
namespace Radius.Protocol
{
	/// <summary>
	/// Reason carried by a NakPacket. The values 0 to 7 are the only valid ones, and they are
	/// checked on both encode and decode.
	/// </summary>
	public class ErrCode:Asn1Enumerated
	{
		protected ErrCode(int value_):base(value_)
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		/// <summary>bootProtect constant value </summary>
		// Enumerated value definitions       
		
		private static ErrCode _bootProtect = null;
		public static ErrCode bootProtect()
		{
			if (_bootProtect == null)
			{
				_bootProtect = new ErrCode(0);
			}
			return _bootProtect;
		}
		
		/// <summary>writeProtect constant value </summary>
		private static ErrCode _writeProtect = null;
		public static ErrCode writeProtect()
		{
			if (_writeProtect == null)
			{
				_writeProtect = new ErrCode(1);
			}
			return _writeProtect;
		}
		
		/// <summary>ftInitError constant value </summary>
		private static ErrCode _ftInitError = null;
		public static ErrCode ftInitError()
		{
			if (_ftInitError == null)
			{
				_ftInitError = new ErrCode(2);
			}
			return _ftInitError;
		}
		
		/// <summary>fileNotFound constant value </summary>
		private static ErrCode _fileNotFound = null;
		public static ErrCode fileNotFound()
		{
			if (_fileNotFound == null)
			{
				_fileNotFound = new ErrCode(3);
			}
			return _fileNotFound;
		}
		
		/// <summary>ftSendError constant value </summary>
		private static ErrCode _ftSendError = null;
		public static ErrCode ftSendError()
		{
			if (_ftSendError == null)
			{
				_ftSendError = new ErrCode(4);
			}
			return _ftSendError;
		}
		
		/// <summary>invalidOptions constant value </summary>
		private static ErrCode _invalidOptions = null;
		public static ErrCode invalidOptions()
		{
			if (_invalidOptions == null)
			{
				_invalidOptions = new ErrCode(5);
			}
			return _invalidOptions;
		}
		
		/// <summary>incorrectSoftware constant value </summary>
		private static ErrCode _incorrectSoftware = null;
		public static ErrCode incorrectSoftware()
		{
			if (_incorrectSoftware == null)
			{
				_incorrectSoftware = new ErrCode(6);
			}
			return _incorrectSoftware;
		}
		
		/// <summary>fatalError constant value </summary>
		private static ErrCode _fatalError = null;
		public static ErrCode fatalError()
		{
			if (_fatalError == null)
			{
				_fatalError = new ErrCode(7);
			}
			return _fatalError;
		}
		
		/// <summary>
		/// Maps a decoded number to a shared instance. Any value outside 0 to 7 throws
		/// Asn1InvalidEnumException.
		/// </summary>
		public static ErrCode ValueOf(int _value)
		{
			switch (_value)
			{
				
				case 0: 
					return ErrCode.bootProtect();
				
				case 1: 
					return ErrCode.writeProtect();
				
				case 2: 
					return ErrCode.ftInitError();
				
				case 3: 
					return ErrCode.fileNotFound();
				
				case 4: 
					return ErrCode.ftSendError();
				
				case 5: 
					return ErrCode.invalidOptions();
				
				case 6: 
					return ErrCode.incorrectSoftware();
				
				case 7: 
					return ErrCode.fatalError();
				
				default: 
					throw new Asn1InvalidEnumException(_value);
				
			}
		}
		
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			
			base.Decode(buffer, explicitTagging, implicitLength);
			if (mValue < 0 || mValue > 7)
			{
				throw new Asn1InvalidEnumException(mValue);
			}
		}
		
		/// <summary>Encode method to BER encode the type. </summary>
		public override int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging)
		{
			if (mValue < 0 || mValue > 7)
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
	/// One block of an uploaded file: an OCTET STRING under application tag 17 (primitive, 0x51).
	/// </summary>
	public class FTBlock:Asn1OctetString
	{
		public FTBlock()
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public FTBlock(byte[] data):base(data)
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public FTBlock(byte[] data, int offset, int nbytes):base(data, offset, nbytes)
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public FTBlock(System.String value_):base(value_)
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		public new static readonly Asn1Tag _TAG = new Asn1Tag(64, 0, 17);
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			// The application tag replaces the OCTET STRING tag, so the base reads the contents
			// only.
			int len = explicitTagging?MatchTag(buffer, _TAG):implicitLength;
			base.Decode(buffer, false, len);
		}
		
		/// <summary>Encode method to BER encode the type. </summary>
		public override int Encode(Asn1BerEncodeBuffer buffer, bool explicitTagging)
		{
			int len = base.Encode(buffer, false);
			if (explicitTagging)
			{
				len += buffer.EncodeTagAndLength(_TAG, len);
			}
			return len;
		}
	}
}
namespace Radius.Protocol
{
	/// <summary>
	/// Ends an upload, application tag 18. crc32 is the CRC-32 of all the blocks sent and must be
	/// 4 bytes.
	/// </summary>
	public class FTClose:Asn1Type
	{
		public Asn1OctetString crc32;
		
		
		
		public FTClose()
		{
			Init();
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public FTClose(Asn1OctetString crc32_)
		{
			crc32 = crc32_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public FTClose(byte[] crc32_)
		{
			crc32 = new Asn1OctetString(crc32_);
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		public void  Init()
		{
			crc32 = null;
		}
		
		public static readonly Asn1Tag _TAG = new Asn1Tag(64, 32, 18);
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			IntHolder lenHolder = new IntHolder();
			int len = explicitTagging?MatchTag(buffer, _TAG):implicitLength;
			
			Init();
			
			Asn1BerDecodeContext seq0Context = new Asn1BerDecodeContext(buffer, len);
			
			if (seq0Context.MatchElemTag(0, 0, 4, lenHolder, false))
			{
				crc32 = new Asn1OctetString();
				crc32.Decode(buffer, true, lenHolder.mValue);
				if (crc32.Length != 4)
				{
					throw new Asn1ConsVioException("crc32.Length", crc32.Length);
				}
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
			
			if (crc32.Length != 4)
			{
				throw new Asn1ConsVioException("crc32.Length", crc32.Length);
			}
			seqOfLength = crc32.Encode(buffer, true);
			totalLength += seqOfLength;
			
			if (explicitTagging)
			{
				totalLength += buffer.EncodeTagAndLength(_TAG, totalLength);
			}
			return totalLength;
		}
	}
}
