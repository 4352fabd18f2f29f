/*
 * Checks the ASN.1 runtime's basic types against hand-written BER, DER and CER octets: each value
 * is encoded through Ber and compared with the expected hex, then decoded back through Dec.
 * Further tests drive the output and input streams, including a stream that cannot seek, decode
 * nested generated types such as LicenseData and LicenseHost, and pin which exception each
 * malformed input raises. The License constant is shared, and replacing its {min} placeholder
 * yields either a complete value or one that lacks a required element.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Com.Garlabex.Asn1.Runtime;
using Xunit;

namespace Runtime.Tests
{
	/// <summary>
	/// BER/DER/CER jobs of the runtime. Expected octets are written from X.690, not taken from
	/// the encoder.
	/// </summary>
	public class BerTests
	{
		/// <summary>
		/// Marked Serializable so that BinarySerialization_KeepsTheValue can pass it through
		/// BinaryFormatter; the parameterless constructor satisfies the new() constraint on Dec.
		/// </summary>
		[Serializable]
		private class TestEnum : Asn1Enumerated
		{
			public TestEnum() { }
			public TestEnum(int value_) : base(value_) { }
		}

		/// <summary>A stream that cannot seek, like a socket.</summary>
		private class OneWayStream : MemoryStream
		{
			public OneWayStream(byte[] data) : base(data) { }
			public override bool CanSeek { get { return false; } }
		}

		private static byte[] Hex(string hex)
		{
			// Takes hex pairs with no separators, so 0101FF becomes 01 01 FF.
			byte[] b = new byte[hex.Length / 2];
			for (int i = 0; i < b.Length; i++)
				b[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
			return b;
		}

		private static string Hex(byte[] b)
		{
			return BitConverter.ToString(b).Replace("-", "");
		}

		// A tiny size increment makes every encoding grow the buffer.
		private static string Ber(Asn1Type value)
		{
			Asn1BerEncodeBuffer buffer = new Asn1BerEncodeBuffer(2);
			int length = value.Encode(buffer);
			// The returned count must equal the buffer's message length, which shows that growing
			// the buffer left no stray octets.
			Assert.Equal(length, buffer.MsgLength);
			return Hex(buffer.MsgCopy);
		}

		private static T Dec<T>(string hex) where T : Asn1Type, new()
		{
			T value = new T();
			value.Decode(new Asn1BerDecodeBuffer(Hex(hex)));
			return value;
		}

		[Fact]
		public void Boolean_RoundTrip()
		{
			Assert.Equal("0101FF", Ber(new Asn1Boolean(true)));
			Assert.Equal("010100", Ber(new Asn1Boolean(false)));
			// Any non-zero content octet is true.
			Assert.True(Dec<Asn1Boolean>("010101").mValue);
		}

		/// <summary>
		/// The content is the shortest two's complement form: 128 needs a leading 00 so that it
		/// does not read as negative, -128 fits in 80, and -129 needs FF 7F.
		/// </summary>
		[Theory]
		[InlineData(0L, "020100")]
		[InlineData(127L, "02017F")]
		[InlineData(128L, "02020080")]
		[InlineData(256L, "02020100")]
		[InlineData(-128L, "020180")]
		[InlineData(-129L, "0202FF7F")]
		[InlineData(long.MinValue, "02088000000000000000")]
		public void Integer_RoundTrip(long value, string hex)
		{
			Assert.Equal(hex, Ber(new Asn1Integer(value)));
			Assert.Equal(value, Dec<Asn1Integer>(hex).mValue);
		}

		[Fact]
		public void Enumerated_RoundTrip()
		{
			Assert.Equal("0A0105", Ber(new TestEnum(5)));
			// 0x012C = 300, so an enumeration above 127 takes two content octets.
			Assert.Equal(300, Dec<TestEnum>("0A02012C").mValue);
		}

		[Fact]
		public void OctetString_RoundTrip_LongFormLength()
		{
			Assert.Equal("040401020304", Ber(new Asn1OctetString(Hex("01020304"))));
			byte[] big = new byte[300];
			big[0] = 0xAB;
			big[299] = 0xCD;
			string hex = Ber(new Asn1OctetString(big));
			// 300 = 0x012C needs the long-form length 82 01 2C, which is followed by the first
			// content octet AB.
			Assert.StartsWith("0482012CAB", hex);
			Assert.Equal(big, Dec<Asn1OctetString>(hex).mValue);
		}

		[Fact]
		public void BitString_RoundTrip_AndDerTrim()
		{
			// Bits 1011: one content octet B0 with 4 unused bits.
			Assert.Equal("030204B0", Ber(new Asn1BitString("1011")));
			Asn1BitString decoded = Dec<Asn1BitString>("030204B0");
			Assert.Equal(4, decoded.numbits);
			Assert.True(decoded.Get(0) && !decoded.Get(1) && decoded.Get(2) && decoded.Get(3));

			// BER keeps trailing zero bits; DER drops them (X.690 11.2.2).
			Assert.Equal("030202A0", Ber(new Asn1BitString("101000")));
			Asn1DerEncodeBuffer der = new Asn1DerEncodeBuffer();
			new Asn1BitString("101000").Encode(der, true);
			// Under DER only the significant bits 101 remain, so 5 of the 8 bits in A0 are unused.
			Assert.Equal("030205A0", Hex(der.MsgCopy));
		}

		[Theory]
		[InlineData(typeof(Asn1IA5String), "16024869")]
		[InlineData(typeof(Asn1PrintableString), "13024869")]
		[InlineData(typeof(Asn1T61String), "14024869")]
		[InlineData(typeof(Asn1VideotexString), "15024869")]
		[InlineData(typeof(Asn1GeneralString), "1B024869")]
		[InlineData(typeof(Asn1GraphicString), "19024869")]
		[InlineData(typeof(Asn1BMPString), "1E0400480069")]
		public void CharString_RoundTrip(Type type, string hex)
		{
			// Each string type here has the same content octets and differs only in its universal
			// tag, except BMPString, which uses two octets per character.
			Asn1CharString value = (Asn1CharString) Activator.CreateInstance(type, "Hi");
			Assert.Equal(hex, Ber(value));
			Asn1CharString decoded = (Asn1CharString) Activator.CreateInstance(type);
			decoded.Decode(new Asn1BerDecodeBuffer(Hex(hex)));
			Assert.Equal("Hi", decoded.mValue);
		}

		[Fact]
		public void GeneralizedTime_RoundTrip()
		{
			// "20240102030405Z" is 15 octets of text under universal tag 24.
			Assert.Equal("180F32303234303130323033303430355A",
				Ber(new Asn1GeneralizedTime("20240102030405Z")));
			Asn1GeneralizedTime decoded = Dec<Asn1GeneralizedTime>("180F32303234303130323033303430355A");
			Assert.Equal("20240102030405Z", decoded.mValue);
			Assert.Equal(2024, decoded.Year);
		}

		[Fact]
		public void OpenType_TakesOneWholeElement()
		{
			// An indefinite-length SEQUENCE holding an INTEGER, then a BOOLEAN.
			Asn1BerDecodeBuffer buffer = new Asn1BerDecodeBuffer(Hex("308002010500000101FF"));
			Asn1OpenType open = new Asn1OpenType();
			open.Decode(buffer, true, 0);
			// The open type keeps the whole first element, including the indefinite length and the
			// 00 00 end marker, and leaves the buffer positioned at the BOOLEAN.
			Assert.Equal("30800201050000", Hex(open.mValue));
			Asn1Boolean next = new Asn1Boolean();
			next.Decode(buffer);
			Assert.True(next.mValue);
			// Encoding an open type writes its stored octets unchanged, so the indefinite form
			// survives.
			Assert.Equal("30800201050000", Ber(new Asn1OpenType(open.mValue)));
		}

		// LicenseData, indefinite-length outer SEQUENCE:
		// [0] 67, [1] 5, [2] 7, [3] bits 0,1,3,11 of 12, [4] "ACME", [5] {[0] "b", [1] "e"},
		// [6] {[0] {[0] {[0] "h1", [1] 127.0.0.1, [3] TRUE}}, [1] {[0] 1, [1] 2}}
		private const string License =
			"3080" + "800143" + "{min}" + "820107" + "830304D010" + "840441434D45" +
			"A506800162810165" +
			"A619" + "A00F" + "A00D" + "80026831" + "81047F000001" + "8301FF" +
			"A106800101810102" + "0000";

		[Fact]
		public void LicenseData_DecodesHandBuiltBer()
		{
			// {min} becomes 81 01 05, element [1] with value 5. The bit string 04 D0 10 gives 12
			// bits: D0 sets bits 0, 1 and 3, and 10 sets bit 11.
			LicenseData data = Dec<LicenseData>(License.Replace("{min}", "810105"));
			Assert.Equal(67, data.product.mValue);
			Assert.Equal(5, data.minVersion.mValue);
			Assert.Equal(7, data.maxVersion.mValue);
			Assert.Equal(12, data.bitFlags.numbits);
			Assert.True(data.bitFlags.Get(LicenseBitFlags.ber) && data.bitFlags.Get(LicenseBitFlags.xer));
			Assert.True(data.bitFlags.Get(LicenseBitFlags.csharp));
			Assert.False(data.bitFlags.Get(LicenseBitFlags.per));
			Assert.Equal("ACME", data.companyName.mValue);
			Assert.Equal("e", data.userInfo.userEMail.mValue);
			LicenseHost host = data.licChoice.hosts.elements[0];
			Assert.Equal("6831", Hex(host.name.mValue));
			Assert.Equal("7F000001", Hex(host.ipAddress.mValue));
			Assert.True(host.runtimeOnly.mValue);
			// id is an optional element that is absent from the input, so it stays null.
			Assert.Null(host.id);
			Assert.Equal(2, data.licChoice.validityPeriod.expireTime.mValue);
		}

		[Fact]
		public void StreamOutput_MatchesBufferEncoding()
		{
			Asn1Type[] values =
			{
				new Asn1Boolean(true), new Asn1Integer(-129), new TestEnum(300),
				new Asn1IA5String("Hi"), new Asn1BMPString("Hi"), new Asn1OctetString(new byte[200]),
				new Asn1OpenType(Hex("0101FF"))
			};
			MemoryStream expected = new MemoryStream();
			MemoryStream actual = new MemoryStream();
			Asn1BerOutputStream outs = new Asn1BerOutputStream(actual);
			foreach (Asn1Type value in values)
			{
				byte[] encoded = Hex(Ber(value));
				expected.Write(encoded, 0, encoded.Length);
				// Each value is written straight to the stream and must give the same octets as
				// the buffer encoder; the 200-octet OCTET STRING covers the 81 C8 long-form
				// length.
				value.Encode(outs, true);
			}
			Assert.Equal(Hex(expected.ToArray()), Hex(actual.ToArray()));
		}

		[Fact]
		public void Der_EncodeAndDecode()
		{
			Asn1DerEncodeBuffer buffer = new Asn1DerEncodeBuffer();
			Assert.False(buffer.isBER());
			// The DER buffer fills from the end, so the BOOLEAN encoded second comes first in
			// MsgCopy, and the lengths add up to 4 + 3 = 7.
			int length = new Asn1Integer(128).Encode(buffer, true);
			length += new Asn1Boolean(true).Encode(buffer, true);
			Assert.Equal(7, length);
			Assert.Equal("0101FF02020080", Hex(buffer.MsgCopy));

			Asn1DerDecodeBuffer input = new Asn1DerDecodeBuffer(buffer.MsgCopy);
			Asn1Boolean b = new Asn1Boolean();
			// Decoding reads from the front, so the BOOLEAN is read before the INTEGER.
			b.Decode(input);
			Asn1Integer i = new Asn1Integer();
			i.Decode(input);
			Assert.True(b.mValue);
			Assert.Equal(128, i.mValue);
		}

		[Fact]
		public void DerInputStream_DecodesSequenceFromUnseekableStream()
		{
			// SEQUENCE { [1] 127.0.0.1, [3] TRUE }: absent [0] and [2] are looked for first, so the
			// buffer must give back octets it has read from the stream.
			Asn1DerInputStream ins = new Asn1DerInputStream(new OneWayStream(Hex("300981047F0000018301FF")));
			LicenseHost host = new LicenseHost();
			host.Decode(ins);
			Assert.Null(host.name);
			Assert.Equal("7F000001", Hex(host.ipAddress.mValue));
			Assert.True(host.runtimeOnly.mValue);
			// All 11 input octets must count as consumed, including those read while looking for
			// the absent fields.
			Assert.Equal(11, ins.ByteCount);
		}

		[Fact]
		public void CerInputStream_DecodesConstructedIndefiniteString()
		{
			// CER splits strings into OCTET STRING segments inside an indefinite-length value.
			Asn1CerInputStream ins = new Asn1CerInputStream(new OneWayStream(Hex("368004024869040121000002012A")));
			Asn1IA5String s = new Asn1IA5String();
			s.Decode(ins);
			Asn1Integer after = new Asn1Integer();
			// The INTEGER 02 01 2A after the end-of-contents 00 00 decodes to 42, which shows that
			// the string decode stopped exactly at its end marker.
			after.Decode(ins);
			Assert.Equal("Hi!", s.mValue);
			Assert.Equal(42, after.mValue);
		}

		[Fact]
		public void ConstructedStrings_Decode()
		{
			// Two primitive segments of 2 octets each join into one 4-octet value.
			Assert.Equal("01020304", Hex(Dec<Asn1OctetString>("24080402010204020304").mValue));
			// Nested: a constructed segment inside an indefinite-length value.
			Assert.Equal("010203", Hex(Dec<Asn1OctetString>("24802403040101040202030000").mValue));
			Assert.Equal("Hi", Dec<Asn1BMPString>("3E8004020048040200690000").mValue);
			// The segments 03 02 00 F0 (8 bits) and 03 02 04 B0 (4 bits, 4 unused) join into 12
			// bits, F0 B0.
			Asn1BitString bits = Dec<Asn1BitString>("2308030200F0030204B0");
			Assert.Equal(12, bits.numbits);
			Assert.Equal("F0B0", Hex(bits.mValue));
			// A second decode into the same object holds only the new text.
			Asn1IA5String reused = Dec<Asn1IA5String>("360704024869040121");
			reused.Decode(new Asn1BerDecodeBuffer(Hex("3603040142")));
			Assert.Equal("B", reused.mValue);
		}

		[Fact]
		public void BinarySerialization_KeepsTheValue()
		{
			Asn1Type[] values =
			{
				new Asn1Boolean(true), new TestEnum(5), new Asn1Integer(-129),
				new Asn1IA5String("Hi"), new Asn1OctetString(Hex("0102")), new Asn1BitString("1011")
			};
			foreach (Asn1Type value in values)
			{
				MemoryStream stream = new MemoryStream();
				// Each value goes through BinaryFormatter and must encode to the same BER
				// afterwards.
				new BinaryFormatter().Serialize(stream, value);
				stream.Position = 0;
				Assert.Equal(Ber(value), Ber((Asn1Type) new BinaryFormatter().Deserialize(stream)));
			}
		}

		[Theory]
		[InlineData(30, "7E00")]
		[InlineData(31, "7F1F00")]
		[InlineData(201, "7F814900")]
		[InlineData(16384, "7F81800000")]
		public void MultiOctetTag_RoundTrip(int number, string hex)
		{
			// Class 64 and constructed 32 are the 0x40 and 0x20 identifier bits. Tag 30 still fits
			// in the low five bits (7E), while 31 and above switch to 1F plus base-128 octets: 201
			// = 1 x 128 + 73 gives 81 49, and 16384 = 1 x 128 x 128 gives 81 80 00.
			Asn1Tag tag = new Asn1Tag(64, 32, number);
			Asn1BerEncodeBuffer buffer = new Asn1BerEncodeBuffer();
			// Length 0 adds one 00 octet, and the call returns the count of tag and length octets.
			Assert.Equal(hex.Length / 2, buffer.EncodeTagAndLength(tag, 0));
			Assert.Equal(hex, Hex(buffer.MsgCopy));

			MemoryStream stream = new MemoryStream();
			Asn1BerOutputStream outs = new Asn1BerOutputStream(stream);
			outs.EncodeTag(tag);
			outs.EncodeLength(0);
			Assert.Equal(hex, Hex(stream.ToArray()));

			Asn1Tag parsed = new Asn1Tag();
			// The decoded length is 0 and the parsed tag equals the original.
			Assert.Equal(0, new Asn1BerDecodeBuffer(Hex(hex)).DecodeTagAndLength(parsed));
			Assert.Equal(tag, parsed);
			Assert.Equal(0, new Asn1BerDecodeBuffer(Hex(hex)).MatchTag(tag));
		}

		[Fact]
		public void WrongTag_Throws()
		{
			// 01 is the BOOLEAN tag, not the INTEGER tag.
			Assert.Throws<Asn1TagMatchFailedException>(() => Dec<Asn1Integer>("0101FF"));
		}

		[Fact]
		public void MissingRequiredElement_Throws()
		{
			// Removing {min} drops element [1], which LicenseData requires.
			Assert.Throws<Asn1MissingRequiredException>(() => Dec<LicenseData>(License.Replace("{min}", "")));
		}

		[Theory]
		[InlineData(typeof(Asn1Integer), "020201")]
		[InlineData(typeof(Asn1OctetString), "0403AABB")]
		[InlineData(typeof(Asn1OpenType), "3080020105")]
		[InlineData(typeof(LicenseValidityPeriod), "3006800101")]
		public void EndOfBuffer_Throws(Type type, string hex)
		{
			Asn1Type value = (Asn1Type) Activator.CreateInstance(type);
			// Each row declares more content than it has: 2 octets with 1 present, 3 with 2, an
			// indefinite SEQUENCE with no 00 00, and a 6-octet SEQUENCE with only 3.
			Assert.Throws<Asn1EndOfBufferException>(() => value.Decode(new Asn1BerDecodeBuffer(Hex(hex))));
		}

		[Theory]
		[InlineData(typeof(Asn1OctetString), "04850000000001AA")]
		[InlineData(typeof(Asn1OctetString), "04FF")]
		[InlineData(typeof(Asn1IA5String), "16804869")]
		[InlineData(typeof(Asn1BMPString), "1E03004800")]
		public void BadLength_Throws(Type type, string hex)
		{
			Asn1Type value = (Asn1Type) Activator.CreateInstance(type);
			// The rows are five length octets, the length octet FF, an indefinite length on a
			// primitive IA5String, and a BMPString with an odd octet count.
			Assert.Throws<Asn1InvalidLengthException>(() => value.Decode(new Asn1BerDecodeBuffer(Hex(hex))));
		}

		[Fact]
		public void ConstraintViolation_Throws()
		{
			// LicenseHost.ipAddress is OCTET STRING (SIZE (4)); here it has 3 octets.
			Assert.Throws<Asn1ConsVioException>(() => Dec<LicenseHost>("300581037F0001"));
		}
	}
}
