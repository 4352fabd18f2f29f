using System;
using Com.Garlabex.Asn1.Runtime;
using System.Collections;
namespace Radius.Protocol
{
	/// <summary>
	/// Value of a parameter, a CHOICE. Only alternative 4, an IA5String (text), is defined: it is
	/// the one parameter numbers and values travel in.
	/// </summary>
	public class ParameterItem:Asn1Choice
	{
		public ParameterItem()
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public ParameterItem(int choiceId_, Asn1Type element_)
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
					case 4: return "text";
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
			
			if (tag.Equals(Asn1IA5String._TAG)) SetElement(4, new Asn1IA5String());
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
	/// A parameter as a universal SEQUENCE: key names it (its number as text), and value_, when
	/// present, holds its value. Requests carry the key alone.
	/// </summary>
	public class ParameterString:Asn1Type
	{
		public ParameterItem key;
		public ParameterItem value_;
		
		
		
		public ParameterString()
		{
			Init();
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public ParameterString(ParameterItem key_, ParameterItem value__)
		{
			key = key_;
			value_ = value__;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		/// <summary>
		/// Leaves value_ null, so Encode sends the key alone.
		/// </summary>
		public ParameterString(ParameterItem key_)
		{
			key = key_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		public void  Init()
		{
			key = null;
			value_ = null;
		}
		
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			int len = explicitTagging?MatchTag(buffer, Asn1Tag.SEQUENCE):implicitLength;
			
			Init();
			
			Asn1BerDecodeContext seq0Context = new Asn1BerDecodeContext(buffer, len);
			
			if (!seq0Context.Expired())
			{
				key = new ParameterItem();
				key.Decode(buffer, true, 0);
			}
			else
			{
				throw new Asn1MissingRequiredException(buffer);
			}
			
			// A second element, if any, is value_.
			if (!seq0Context.Expired())
			{
				value_ = new ParameterItem();
				value_.Decode(buffer, true, 0);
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
			
			if (value_ != null)
			{
				seqOfLength = value_.Encode(buffer, true);
				totalLength += seqOfLength;
			}
			
			seqOfLength = key.Encode(buffer, true);
			totalLength += seqOfLength;
			
			if (explicitTagging)
			{
				totalLength += buffer.EncodeTagAndLength(Asn1Tag.SEQUENCE, totalLength);
			}
			return totalLength;
		}
	}
}
namespace Radius.Protocol
{
	/// <summary>
	/// Asks the device for parameter values, application tag 23. Each element of settingsList
	/// carries a parameter number as its key.
	/// </summary>
	public class ReadSettings:Asn1Type
	{
		public _SeqOfParameterString settingsList;
		
		
		
		public ReadSettings()
		{
			Init();
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public ReadSettings(_SeqOfParameterString settingsList_)
		{
			settingsList = settingsList_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		public void  Init()
		{
			settingsList = null;
		}
		
		public static readonly Asn1Tag _TAG = new Asn1Tag(64, 32, 23);
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			IntHolder lenHolder = new IntHolder();
			int len = explicitTagging?MatchTag(buffer, _TAG):implicitLength;
			
			Init();
			
			Asn1BerDecodeContext seq0Context = new Asn1BerDecodeContext(buffer, len);
			
			if (seq0Context.MatchElemTag(0, 32, 16, lenHolder, false))
			{
				settingsList = new _SeqOfParameterString();
				settingsList.Decode(buffer, true, lenHolder.mValue);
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
			
			seqOfLength = settingsList.Encode(buffer, true);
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
	/// Asks the device to carry out a Command, application tag 27.
	/// </summary>
	public class ServiceCommand:Asn1Type
	{
		public Command command;
		
		
		
		public ServiceCommand()
		{
			Init();
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public ServiceCommand(Command command_)
		{
			command = command_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		public void  Init()
		{
			command = null;
		}
		
		public static readonly Asn1Tag _TAG = new Asn1Tag(64, 32, 27);
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			IntHolder lenHolder = new IntHolder();
			int len = explicitTagging?MatchTag(buffer, _TAG):implicitLength;
			
			Init();
			
			Asn1BerDecodeContext seq0Context = new Asn1BerDecodeContext(buffer, len);
			
			if (seq0Context.MatchElemTag(0, 0, 10, lenHolder, false))
			{
				int n = buffer.DecodeEnumValue(Asn1Enumerated._TAG, true, lenHolder.mValue);
				command = Radius.Protocol.Command.ValueOf(n);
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
			
			seqOfLength = command.Encode(buffer, true);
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
	/// The device's answer to ReadSettings, application tag 24. Its elements come in the order of
	/// the request, each with the value in value_.
	/// </summary>
	public class Settings:Asn1Type
	{
		public _SeqOfParameterString settingsList;
		
		
		
		public Settings()
		{
			Init();
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public Settings(_SeqOfParameterString settingsList_)
		{
			settingsList = settingsList_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		public void  Init()
		{
			settingsList = null;
		}
		
		public static readonly Asn1Tag _TAG = new Asn1Tag(64, 32, 24);
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			IntHolder lenHolder = new IntHolder();
			int len = explicitTagging?MatchTag(buffer, _TAG):implicitLength;
			
			Init();
			
			Asn1BerDecodeContext seq0Context = new Asn1BerDecodeContext(buffer, len);
			
			if (seq0Context.MatchElemTag(0, 32, 16, lenHolder, false))
			{
				settingsList = new _SeqOfParameterString();
				settingsList.Decode(buffer, true, lenHolder.mValue);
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
			
			seqOfLength = settingsList.Encode(buffer, true);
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
	/// Hash of the device's settings, carried as an OCTET STRING. The service reads its first 4
	/// bytes.
	/// </summary>
	public class SettingsHash:Asn1OctetString
	{
		public SettingsHash()
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public SettingsHash(byte[] data):base(data)
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public SettingsHash(byte[] data, int offset, int nbytes):base(data, offset, nbytes)
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public SettingsHash(System.String value_):base(value_)
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
	}
}
namespace Radius.Protocol
{
	/// <summary>
	/// Maker of the device, carried as an OCTET STRING.
	/// </summary>
	public class VendorID:Asn1OctetString
	{
		public VendorID()
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public VendorID(byte[] data):base(data)
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public VendorID(byte[] data, int offset, int nbytes):base(data, offset, nbytes)
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public VendorID(System.String value_):base(value_)
		{
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
	}
}
namespace Radius.Protocol
{
	/// <summary>
	/// Values of the GalsanorProtocol module. _rtkey is the run-time key handed to every value
	/// through SetKey: it holds none.
	/// </summary>
	public class _GalsanorProtocolValues
	{
		public static readonly byte[] _rtkey = null;
	}
}
namespace Radius.Protocol
{
	/// <summary>
	/// SEQUENCE OF ParameterString under the universal SEQUENCE tag. Element order is kept on
	/// both encode and decode.
	/// </summary>
	public class _SeqOfParameterString:Asn1Type
	{
		public ParameterString[] elements;
		
		
		
		public _SeqOfParameterString()
		{
			elements = null;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public _SeqOfParameterString(int numRecords)
		{
			elements = new ParameterString[numRecords];
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		
		public _SeqOfParameterString(ParameterString[] elements_)
		{
			elements = elements_;
			base.SetKey(_GalsanorProtocolValues._rtkey);
			;
		}
		
		public override void  Decode(Asn1BerDecodeBuffer buffer, bool explicitTagging, int implicitLength)
		{
			int len = explicitTagging?MatchTag(buffer, Asn1Tag.SEQUENCE):implicitLength;
			
			System.Collections.ArrayList elemList = new System.Collections.ArrayList();
			
			Asn1BerDecodeContext seqOfContext = new Asn1BerDecodeContext(buffer, len);
			
			{
				ParameterString elem;
				
				while (!seqOfContext.Expired())
				{
					elem = new ParameterString();
					
					elem.Decode(buffer, true, 0);
					
					elemList.Add(elem);
				}
			}
			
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
				for (i = elements.Length - 1; i >= 0; i--)
				{
					
					seqOfLength = elements[i].Encode(buffer, true);
					totalLength += seqOfLength;
				}
			}
			
			if (explicitTagging)
			{
				totalLength += buffer.EncodeTagAndLength(Asn1Tag.SEQUENCE, totalLength);
			}
			return totalLength;
		}
	}
}
