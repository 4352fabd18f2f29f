/*
 * Round-trips each Radius container message through BER encode and decode, pins a few exact byte
 * layouts, and feeds hand-built octets to the decoder to fix its constraints and error types. Send
 * and Receive mirror each other: Send encodes with a zeroed 4-byte crc32 and then PatchCrc
 * overwrites those bytes, while Receive decodes and recomputes the CRC over the same range. Hex,
 * Tlv, Cat and Wrap assemble raw BER, so the decoder tests start from octets the encoder did not
 * produce, and Wrap applies the same CRC patch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Com.Garlabex.Asn1.Runtime;
using Radius.Protocol;
using Xunit;

namespace Radius.Protocol.Tests
{
	/// <summary>
	/// Containers as BusSession builds and reads them: encoded with the one-argument Encode, the
	/// CRC-32 of bytes 3 .. length-6 patched into the last 4 bytes, decoded with the one-argument
	/// Decode and the CRC compared.
	/// </summary>
	public class ContainerTests
	{
		/// <summary>
		/// The identifier octets 7F 81 00 that come before the CRC range; byte 3, the first one
		/// covered, is the container's length octet.
		/// </summary>
		const int CONTAINER_ID_LEN = 3;
		/// <summary>
		/// The trailing crc32 element is tag 04, length 04 and 4 value octets, and all of it lies
		/// outside the CRC range.
		/// </summary>
		const int CRC32_TAG_LEN = 6;

		// Standard CRC-32 (IEEE, reflected 0xEDB88320).
		static uint Crc32(byte[] data, int offset, int count)
		{
			// Starting from all ones and inverting at the end means that leading zero bytes still
			// change the result.
			uint crc = 0xFFFFFFFF;
			for (int i = offset; i < offset + count; i++)
			{
				crc ^= data[i];
				// Each byte is folded in low bit first: shift right, and XOR the reflected
				// polynomial when the bit shifted out was 1.
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return ~crc;
		}

		static void PatchCrc(byte[] msg)
		{
			// Example: the 22-byte ReadSettings container in ContainerBytesFollowBer gives count
			// 22 - 3 - 6 = 13, which covers the length octet 0x12 and the 12-octet message TLV and
			// stops before 04 04.
			uint crc = Crc32(msg, CONTAINER_ID_LEN, msg.Length - CONTAINER_ID_LEN - CRC32_TAG_LEN);
			// The CRC goes into the crc32 value octets in the machine's byte order, the same order
			// in which Receive reads it back.
			BitConverter.GetBytes(crc).CopyTo(msg, msg.Length - 4);
		}

		static byte[] Send(Container_message message, uint? messageId = null)
		{
			// A messageId, when given, is the four BitConverter bytes of the uint. The crc32
			// starts as four zero octets, so the encoded length is already final when PatchCrc
			// fills them in.
			Container ct = messageId != null
				? new Container(BitConverter.GetBytes(messageId.Value), message, new byte[4])
				: new Container(message, new byte[4]);
			Asn1BerEncodeBuffer asnBuf = new Asn1BerEncodeBuffer();
			ct.Encode(asnBuf);
			byte[] msg = asnBuf.MsgCopy;
			PatchCrc(msg);
			return msg;
		}

		static Container Receive(byte[] buffer)
		{
			Assert.NotEqual(0x53, buffer[2]);
			Container ct = new Container();
			ct.Decode(new Asn1BerDecodeBuffer(buffer));
			// The CRC is recomputed over the received bytes and compared with the decoded crc32
			// value.
			Assert.Equal(Crc32(buffer, CONTAINER_ID_LEN, buffer.Length - CONTAINER_ID_LEN - CRC32_TAG_LEN),
				BitConverter.ToUInt32(ct.crc32.mValue, 0));
			return ct;
		}

		static byte[] Hex(string s)
		{
			// Takes space-separated hex pairs, so expected octets can be written as they appear in
			// a dump.
			return s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(h => Convert.ToByte(h, 16)).ToArray();
		}

		// BER TLV with a definite length (short form below 128, else long form).
		static byte[] Tlv(string tag, byte[] content)
		{
			List<byte> r = new List<byte>(Hex(tag));
			int n = content.Length;
			// Example: 18 content octets give 12, 200 give 81 C8, and 300 give 82 01 2C.
			if (n < 128) r.Add((byte)n);
			else if (n < 256) r.AddRange(new byte[] { 0x81, (byte)n });
			else r.AddRange(new byte[] { 0x82, (byte)(n >> 8), (byte)n });
			r.AddRange(content);
			return r.ToArray();
		}

		static byte[] Cat(params byte[][] parts)
		{
			return parts.SelectMany(p => p).ToArray();
		}

		// A container around a hand-built message TLV, with a correct CRC.
		static byte[] Wrap(byte[] message)
		{
			// Puts the message and a zeroed crc32 element under the identifier 7F 81 00. The outer
			// length counts both, and PatchCrc then fills in the four zero octets.
			byte[] msg = Tlv("7F 81 00", Cat(message, Hex("04 04 00 00 00 00")));
			PatchCrc(msg);
			return msg;
		}

		static ParameterItem Text(string s)
		{
			// Each key and value here is alternative 4 of ParameterItem holding an IA5String; a
			// key encoded as an INTEGER is rejected in WrongTagOrMissingElementFails.
			return new ParameterItem(4, new Asn1IA5String(s));
		}

		static Asn1Type Build(int choice)
		{
			// The choice numbers are Container_message alternative IDs. 7, 10, 12 and 16 have no
			// case here, and any number without a case throws ArgumentException.
			switch (choice)
			{
				case 1: return new Hello(Encoding.ASCII.GetBytes("GALS"), Encoding.ASCII.GetBytes("A1"), Encoding.ASCII.GetBytes("ADS99.1"),
					BitConverter.GetBytes(0x01020304), ModeID.tcpClient(), BusID.bus2());
				case 2: return new AuthChallenge(Enumerable.Range(1, 16).Select(i => (byte)i).ToArray());
				case 3: return new AuthResponse(Enumerable.Range(100, 16).Select(i => (byte)i).ToArray());
				case 4: return new Ack();
				case 5: return new FTPutRQ(new Asn1IA5String("boot.s"), new Asn1Integer(70000));
				case 6: return new FTPutACK(512);
				// With 0 and 3, only the first three bytes (1, 2, 3) end up in the value, as
				// FieldsReadAsBusSessionReadsThem checks.
				case 8: return new FTBlock(new byte[] { 1, 2, 3, 4, 5 }, 0, 3);
				case 9: return new FTClose(BitConverter.GetBytes(-123456789));
				case 11: return new NakPacket(new byte[] { 5 }, null, ErrCode.ftSendError());
				case 13: return new ReadSettings(new _SeqOfParameterString(new[] { new ParameterString(Text("8198")), new ParameterString(Text("8202")) }));
				case 14: return new Settings(new _SeqOfParameterString(new[] { new ParameterString(Text("8198"), Text("12345")), new ParameterString(Text("8202"), Text("1")) }));
				case 15: return new ConnectionTerminate(new ParameterString(Text("T"), Text("900")));
				case 17: return new ServiceCommand(Command.bootldrStart());
			}
			throw new ArgumentException();
		}

		[Theory]
		[InlineData(1)] [InlineData(2)] [InlineData(3)] [InlineData(4)] [InlineData(5)] [InlineData(6)] [InlineData(8)]
		[InlineData(9)] [InlineData(11)] [InlineData(13)] [InlineData(14)] [InlineData(15)] [InlineData(17)]
		public void EveryMessageSurvivesAContainerRoundTrip(int choice)
		{
			Asn1Type sent = Build(choice);
			// Even choices carry messageId 0x0A0B0C0D and odd ones carry none, so the data rows
			// cover both container shapes.
			byte[] wire = Send(new Container_message(choice, sent), choice % 2 == 0 ? (uint?)0x0A0B0C0D : null);
			Container ct = Receive(wire);

			Assert.Equal(choice, ct.message.ChoiceID);
			Assert.IsType(sent.GetType(), ct.message.GetElement());
			// The messageId must decode exactly when it was sent, and with the same four bytes.
			Assert.Equal(choice % 2 == 0 ? BitConverter.GetBytes(0x0A0B0C0D) : null, ct.messageId == null ? null : ct.messageId.mValue);
			// Everything decoded encodes back to the very same bytes, CRC included.
			Asn1BerEncodeBuffer again = new Asn1BerEncodeBuffer();
			ct.Encode(again);
			Assert.Equal(wire, again.MsgCopy);
		}

		[Fact]
		public void FieldsReadAsBusSessionReadsThem()
		{
			Hello hlo = Receive(Send(new Container_message(1, Build(1)))).message.GetElement() as Hello;
			Assert.Equal("A1", Encoding.ASCII.GetString(hlo.clientID.mValue));
			Assert.Equal("ADS99.1", Encoding.ASCII.GetString(hlo.clientType.mValue));
			// settingsHash is 4 raw octets read back as a machine-order int, matching
			// BitConverter.GetBytes(0x01020304) in Build.
			Assert.Equal(0x01020304, BitConverter.ToInt32(hlo.settingsHash.mValue, 0));
			// The enumerations come back as numbers: tcpClient as 1 and bus2 as 2.
			Assert.Equal(1, hlo.modeID.mValue);
			Assert.Equal(2, hlo.busID.mValue);

			Settings st = Receive(Send(new Container_message(14, Build(14)))).message.GetElement() as Settings;
			Assert.Equal("12345", (st.settingsList.elements[0].value_.GetElement() as Asn1IA5String).mValue);
			Assert.Equal("1", (st.settingsList.elements[1].value_.GetElement() as Asn1IA5String).mValue);

			FTBlock blk = Receive(Send(new Container_message(8, Build(8)))).message.GetElement() as FTBlock;
			Assert.Equal(new byte[] { 1, 2, 3 }, blk.mValue);

			FTPutACK ack = Receive(Send(new Container_message(6, Build(6)))).message.GetElement() as FTPutACK;
			Assert.Equal(512L, (long)ack.maxBlock.mValue);
		}

		[Fact]
		public void ContainerBytesFollowBer()
		{
			// Identifier 7F 81 00 (APPLICATION constructed, tag 128: three octets), length 0x12,
			// ReadSettings 77 { SEQUENCE OF { SEQUENCE { IA5String "8202" } } }, crc32 04 04 last.
			byte[] wire = Send(new Container_message(13, new ReadSettings(new _SeqOfParameterString(new[] { new ParameterString(Text("8202")) }))));
			// 0x12 = 18, which is the 12-octet ReadSettings TLV plus the 6-octet crc32; the four
			// zeros are then replaced by PatchCrc, just as Send does.
			byte[] expected = Hex("7F 81 00 12 77 0A 30 08 30 06 16 04 38 32 30 32 04 04 00 00 00 00");
			PatchCrc(expected);
			Assert.Equal(expected, wire);
			Assert.NotEqual(0x53, wire[2]);

			// With messageId: 04 04 id first; Ack is 64 00.
			Assert.Equal(Wrap(Hex("04 04 01 00 00 00 64 00")), Send(new Container_message(4, new Ack()), 1));
			Assert.Equal(Hex("51 02 AA BB"), Tail(Send(new Container_message(8, new FTBlock(new byte[] { 0xAA, 0xBB }))), 4));
			Assert.Equal(Hex("7B 03 0A 01 00"), Tail(Send(new Container_message(17, Build(17))), 5));
		}

		// The message TLV of a container without messageId: after the 4 identifier/length octets.
		static byte[] Tail(byte[] wire, int messageLen)
		{
			// Skipping four octets passes over three identifier octets and a one-octet length,
			// which holds only while the container length is below 128.
			return wire.Skip(4).Take(messageLen).ToArray();
		}

		static byte[] HelloTlv(int clientTypeLen, int mode, int bus)
		{
			// The fields are in the order Hello decodes them: four OCTET STRINGs, the third being
			// clientType of the requested length, then ENUMERATEDs for mode and bus with one
			// content octet each.
			return Tlv("61", Cat(Tlv("04", Hex("47 41 4C 53")), Tlv("04", Hex("41 31")),
				Tlv("04", Enumerable.Repeat((byte)0x41, clientTypeLen).ToArray()), Tlv("04", Hex("01 02 03 04")),
				Tlv("0A", new[] { (byte)mode }), Tlv("0A", new[] { (byte)bus })));
		}

		[Theory]
		[InlineData(1, 0, 1, null)]
		[InlineData(512, 2, 2, null)]
		[InlineData(0, 0, 1, typeof(Asn1ConsVioException))]
		[InlineData(513, 0, 1, typeof(Asn1ConsVioException))]
		[InlineData(1, 3, 1, typeof(Asn1InvalidEnumException))]
		[InlineData(1, 0, 0, typeof(Asn1InvalidEnumException))]
		[InlineData(1, 0, 3, typeof(Asn1InvalidEnumException))]
		public void HelloRules(int clientTypeLen, int mode, int bus, Type fault)
		{
			// The rows mark the bounds: clientType of 1 and 512 octets passes while 0 and 513
			// violate its size constraint, and mode 0 to 2 and bus 1 to 2 pass while mode 3 and
			// bus 0 or 3 are invalid enumerations.
			byte[] wire = Wrap(HelloTlv(clientTypeLen, mode, bus));
			if (fault != null)
			{
				Assert.Throws(fault, () => Receive(wire));
				return;
			}
			Hello hlo = Receive(wire).message.GetElement() as Hello;
			Assert.Equal(clientTypeLen, hlo.clientType.mValue.Length);
			Assert.Equal(mode, hlo.modeID.mValue);
			Assert.Equal(bus, hlo.busID.mValue);
		}

		[Theory]
		[InlineData("75 03 04 01 05", -1)]
		[InlineData("75 06 04 01 05 0A 01 00", 0)]
		[InlineData("75 08 04 01 05 30 00 0A 01 07", 7)]
		public void NakPacketWithAndWithoutErrCode(string nak, int errCode)
		{
			// There are three shapes: no errCode, errCode 0 right after requestCode, and errCode 7
			// after an empty SEQUENCE 30 00 in the optional middle position.
			Container ct = Receive(Wrap(Hex(nak)));
			Assert.Equal(11, ct.message.ChoiceID);
			NakPacket np = ct.message.GetElement() as NakPacket;
			Assert.Equal(new byte[] { 5 }, np.requestCode.mValue);
			if (errCode < 0)
				Assert.Null(np.errCode);
			else
				Assert.Equal(errCode, np.errCode.mValue);
		}

		[Theory]
		[InlineData("7F 81 01 08 64 00 04 04 00 00 00 00")] // not a Container tag
		[InlineData("7F 81 00 02 64 00")]                   // crc32 missing
		[InlineData("7F 81 00 06 04 04 00 00 00 00")]       // message missing
		[InlineData("7F 81 00 07 64 00 04 03 00 00 00")]    // crc32 of 3 bytes
		[InlineData("6A 00")]                               // application 10: no alternative
		[InlineData("63 11 04 0F 00 00 00 00 00 00 00 00 00 00 00 00 00 00 00")] // 15-byte response
		[InlineData("75 06 04 01 05 0A 01 08")]             // errCode 8
		[InlineData("7B 00")]                               // ServiceCommand without command
		[InlineData("77 06 30 04 30 02 02 00")]             // key not an IA5String
		public void WrongTagOrMissingElementFails(string hex)
		{
			// Rows starting 7F are complete containers used as they are. Only Decode is called,
			// not Receive, so no CRC compare runs. Every other row is a message TLV that Wrap
			// places inside a well-formed container.
			byte[] wire = hex.StartsWith("7F") ? Hex(hex) : Wrap(Hex(hex));
			Assert.ThrowsAny<Asn1Exception>(() => new Container().Decode(new Asn1BerDecodeBuffer(wire)));
		}
	}
}
