using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Com.Garlabex.Asn1.Runtime;
using Xunit;

namespace Com.Garlabex.Asn1.Runtime.Tests
{
	/// <summary>
	/// PER (what runs without the licence check, and the check's refusal), XER and XML output read
	/// back, GeneralizedTime, Diag hex dumps. Expected values come from X.680/X.691/X.693.
	/// </summary>
	public class PerXerTimeTests
	{
		/// <summary>An ENUMERATED as a generated class would write it: names for ToString and
		/// for XER decoding.</summary>
		class Color : Asn1Enumerated
		{
			static readonly string[] Names = { "red", "green", "blue" };
			public Color() { }
			public Color(int value) : base(value) { }
			public override string ToString() { return mValue >= 0 && mValue < Names.Length ? Names[mValue] : "UNDEFINED"; }
			public override void DecodeXER(string buffer, string attrs) { mValue = Array.IndexOf(Names, buffer.Trim()); }
		}

		class Str : Asn1IA5String
		{
			public Str(string s) : base(s) { }
			public void EncodePer(Asn1PerEncodeBuffer b, long lower, long upper) { Encode(b, 8, 7, null, lower, upper); }
			public void EncodePer(Asn1PerEncodeBuffer b) { Encode(b, 8, 7, null); }
		}

		class Time : Asn1GeneralizedTime
		{
			public Time(string s) : base(s) { }
			public string DerForm() { derRules = true; CompileString(); return mValue; }
		}

		static string[] Dump(Action<StreamWriter> print)
		{
			MemoryStream ms = new MemoryStream();
			print(new StreamWriter(ms) { AutoFlush = true });
			return Encoding.UTF8.GetString(ms.ToArray()).Split('\n').Select(l => l.TrimEnd()).ToArray();
		}

		static void AssertRefused(Action action)
		{
			Asn1RunTime.CException e = Assert.Throws<Asn1RunTime.CException>(action);
			Assert.Equal("Run-time key value not set.\n", e.Message);
		}

		static XmlElement Parse(string text)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(XmlReader.Create(new Asn1XerDecodeBuffer(text).InputSource.CharacterStream));
			return doc.DocumentElement;
		}

		// X.691: a BOOLEAN is one bit, 1 for TRUE; TRUE then FALSE fill "10", padded to 0x80.
		// The trace shows one line of bits per field, earlier bits of the line as dashes.
		static readonly string[] BoolTrace = {
			"v. value", "1------- -------- -------- --------     --------    ----", "",
			"v. value", "-0------ -------- -------- --------     --------    ----", "", "" };

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void PerBooleanEncodesDecodesAndTraces(bool aligned)
		{
			Asn1PerEncodeBuffer enc = new Asn1PerEncodeBuffer(aligned);
			enc.TraceHandler.Enable();
			new Asn1Boolean(true).Encode(enc);
			new Asn1Boolean(false).Encode(enc);
			Assert.Equal(new byte[] { 0x80 }, enc.MsgCopy);
			Assert.Equal(BoolTrace, Dump(w => enc.BinDump(w, "v")));

			Asn1PerDecodeBuffer dec = new Asn1PerDecodeBuffer(enc.MsgCopy, aligned);
			dec.TraceHandler.Enable();
			Asn1Boolean a = new Asn1Boolean(false), b = new Asn1Boolean(true);
			a.Decode(dec);
			b.Decode(dec);
			Assert.True(a.mValue);
			Assert.False(b.mValue);
			Assert.Equal(BoolTrace, Dump(w => dec.BinDump(w, "v")));

			MemoryStream ms = new MemoryStream();
			Asn1PerOutputStream outs = new Asn1PerOutputStream(ms, aligned);
			outs.TraceHandler.Enable();
			new Asn1Boolean(true).Encode(outs);
			new Asn1Boolean(false).Encode(outs);
			outs.Close();
			Assert.Equal(new byte[] { 0x80 }, ms.ToArray());
			Assert.Equal(BoolTrace, Dump(w => outs.BinDump(w, "v")));

			Asn1PerInputStream ins = new Asn1PerInputStream(new MemoryStream(ms.ToArray()), aligned);
			a.Decode(ins);
			Assert.True(a.mValue);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void PerWholeNumbersAndStringsAreRefusedByTheLicenceCheck(bool aligned)
		{
			AssertRefused(() => new Asn1PerEncodeBuffer(aligned).EncodeConsWholeNumber(5, 10));
			AssertRefused(() => new Asn1PerDecodeBuffer(new byte[] { 0x50 }, aligned).DecodeConsWholeNumber(10));
			AssertRefused(() => new Asn1PerEncodeBuffer(aligned).EncodeCharString("AB", 2, 0, 8, 7, null));
			AssertRefused(() => new Asn1PerDecodeBuffer(new byte[] { 0x41, 0x42 }, aligned)
				.DecodeCharString(2, 8, 7, null, new StringBuilder()));
			AssertRefused(() => new Asn1PerOutputStream(new MemoryStream(), aligned).EncodeLength(3));
			// The fragmented string path (and its terminating zero length) is refused at the first
			// fragment's length.
			AssertRefused(() => new Str(new string('a', 16384)).EncodePer(new Asn1PerEncodeBuffer(aligned)));
			// An upper of -1 (no upper size constraint) takes the unconstrained path too.
			AssertRefused(() => new Str("abc").EncodePer(new Asn1PerEncodeBuffer(aligned), 0, -1));
		}

		[Fact]
		public void PerConstraintViolationsAreRejectedBeforeAnythingIsWritten()
		{
			Asn1PerEncodeBuffer buf = new Asn1PerEncodeBuffer(true);
			Assert.Throws<Asn1ConsVioException>(() => buf.EncodeLength(5, 0, 4));
			Assert.Throws<Asn1ConsVioException>(() => new Str("abcdef").EncodePer(buf, 0, 4));
			Assert.Throws<Asn1ConsVioException>(() => new Color(5).Encode(buf, 0, 2));
			Assert.Throws<Asn1ConsVioException>(() => new Asn1CharRange('A', 'Z').GetCharIndex('0'));
			Assert.Equal(0, buf.MsgByteCnt);
		}

		// X.691 (restricted character strings): unaligned PER spends the fewest bits that hold
		// N-1 for an alphabet of N characters; aligned PER rounds that up to a power of two.
		[Theory]
		[InlineData(65, 66, 1, 1)]
		[InlineData(32, 126, 7, 8)]
		[InlineData(0, 65535, 16, 16)]
		public void CharSetBitsPerCharFollowTheAlphabetSize(int lower, int upper, int ub, int ab)
		{
			Asn1CharSet[] sets = { new Asn1CharRange(lower, upper),
				new Asn1DiscreteCharSet(Enumerable.Range(lower, upper - lower + 1).ToArray()) };
			foreach (Asn1CharSet set in sets)
			{
				Assert.Equal(ub, set.GetNumBitsPerChar(false));
				Assert.Equal(ab, set.GetNumBitsPerChar(true));
			}
		}

		// X.691: the index of an extension CHOICE alternative is a normally small
		// non-negative whole number (7 bits for 3) and precedes the open type; the stream form
		// must start like the buffer form. Both are then refused by the licence check.
		[Fact]
		public void ChoiceExtStreamEncodeWritesTheChoiceIndexFirst()
		{
			Asn1ChoiceExt ext = new Asn1ChoiceExt { choiceIndex = 3, mValue = new byte[] { 0x2A } };
			Asn1PerEncodeBuffer buf = new Asn1PerEncodeBuffer(false);
			Asn1PerOutputStream outs = new Asn1PerOutputStream(new MemoryStream(), false);
			buf.TraceHandler.Enable();
			outs.TraceHandler.Enable();
			AssertRefused(() => ext.Encode(buf));
			AssertRefused(() => ext.Encode(outs));
			foreach (Asn1PerTraceHandler trace in new[] { buf.TraceHandler, outs.TraceHandler })
			{
				System.Collections.IEnumerator fields = trace.BitFieldList.Iterator();
				Assert.True(fields.MoveNext());
				Assert.Equal(0, ((Asn1PerBitField) fields.Current).BitOffset);
				Assert.Equal(7, ((Asn1PerBitField) fields.Current).BitCount);
			}
		}

		// X.693: BOOLEAN and ENUMERATED values are empty elements named by the value, character
		// strings are text with '<' and '&' escaped.
		[Fact]
		public void XerOutputReadsBackAndDecodes()
		{
			Asn1XerEncodeBuffer buf = new Asn1XerEncodeBuffer();
			buf.EncodeStartElement("Msg");
			new Asn1Boolean(true).Encode(buf, "flag");
			new Asn1IA5String("a<b&c").Encode(buf, "text");
			new Color(1).Encode(buf, "color");
			buf.EncodeEndElement("Msg");
			string xer = buf.ToString();
			Assert.Equal("<Msg>\n   <flag><true/></flag>\n   <text>a&lt;b&amp;c</text>\n" +
				"   <color><green/></color>\n</Msg>", xer);

			XmlElement root = Parse(xer);
			Asn1Boolean flag = new Asn1Boolean();
			Asn1IA5String text = new Asn1IA5String();
			Color color = new Color();
			flag.DecodeXER(root["flag"].FirstChild.Name, null);
			text.DecodeXER(root["text"].InnerText, null);
			color.DecodeXER(root["color"].FirstChild.Name, null);
			Assert.True(flag.mValue);
			Assert.Equal("a<b&c", text.mValue);
			Assert.Equal(1, color.mValue);

			Asn1XerEncodeBuffer values = new Asn1XerEncodeBuffer();
			new Asn1Boolean(false).Encode(values);
			new Color(2).Encode(values);
			Assert.Equal("<false/><blue/>", values.ToString());
			Assert.Throws<Asn1Exception>(() => flag.DecodeXER("TRUE", null));
		}

		[Fact]
		public void XmlOutputReadsBackAndDecodes()
		{
			Asn1XmlEncodeBuffer buf = new Asn1XmlEncodeBuffer();
			buf.EncodeStartElement("Msg", "m", false);
			buf.EncodeAttr("xmlns:m", "urn:radius");
			new Asn1Boolean(true).EncodeAttribute(buf, "ok");
			new Asn1Boolean(false).Encode(buf, "flag", "m");
			new Asn1IA5String("a<b&c").Encode(buf, "text", "m");
			new Color(2).Encode(buf, "color", "m");
			new Asn1GeneralizedTime("20261214101530+0200").Encode(buf, "when", "m");
			buf.EncodeEndElement("Msg", "m");
			string xml = buf.ToString();
			Assert.Equal("<m:Msg xmlns:m=\"urn:radius\" ok=\"true\">\n   <m:flag>false</m:flag>\n" +
				"   <m:text>a&lt;b&amp;c</m:text>\n   <m:color>blue</m:color>\n" +
				"   <m:when>2026-12-14T10:15:30+02:00</m:when>\n</m:Msg>", xml);

			XmlElement root = Parse(xml);
			Asn1Boolean ok = new Asn1Boolean(), flag = new Asn1Boolean(true);
			Asn1IA5String text = new Asn1IA5String();
			Color color = new Color();
			ok.DecodeXML(root.GetAttribute("ok"), null);
			flag.DecodeXML(root["flag", "urn:radius"].InnerText, null);
			text.DecodeXML(root["text", "urn:radius"].InnerText, null);
			color.DecodeXML(root["color", "urn:radius"].InnerText, null);
			Assert.True(ok.mValue);
			Assert.False(flag.mValue);
			Assert.Equal("a<b&c", text.mValue);
			Assert.Equal(2, color.mValue);
		}

		// X.680 GeneralizedTime: local time minus the differential is UTC; X.690 11.7: DER ends
		// in 'Z'.
		[Theory]
		[InlineData("20261214101530+0200", "20261214081530Z")]
		[InlineData("20261214101530-0530", "20261214154530Z")]
		[InlineData("20261231233000-0100", "20270101003000Z")]
		[InlineData("20261214101530.25+0100", "20261214091530.25Z")]
		public void GeneralizedTimeWithOffsetGivesUtcInDerForm(string local, string utc)
		{
			Assert.Equal(utc, new Time(local).DerForm());
		}

		[Fact]
		public void GeneralizedTimeParsesFields()
		{
			Asn1GeneralizedTime t = new Asn1GeneralizedTime("20261214101530+0200");
			Assert.Equal("20261214101530+0200", t.mValue);
			Assert.Equal(new DateTime(2026, 12, 14, 10, 15, 30), t.GetTime());
			Assert.Equal(2026, t.Year);
			Assert.Equal(20, t.Century);
			Assert.Equal(0, t.CompareTo(new Asn1GeneralizedTime("20261214081530Z", true)));
		}

		[Theory]
		[InlineData("20261314101530Z", false)]   // month 13
		[InlineData("20260230101530Z", false)]   // 30 February
		[InlineData("19000229120000Z", false)]   // 1900 is no leap year
		[InlineData("20261214", false)]          // no hour
		[InlineData("2026121410153", false)]     // seconds cut short
		[InlineData("2026121410153a", false)]    // not a digit
		[InlineData("2026121410.5", false)]      // fraction without seconds
		[InlineData("20261214101530Zx", false)]  // text after Z
		[InlineData("20261214101530+0200", true)] // DER: offset instead of Z
		[InlineData("20261214101530,5Z", true)]  // DER: comma as decimal mark
		public void BadGeneralizedTimeStringsAreRejected(string text, bool der)
		{
			Assert.Throws<Asn1Exception>(() => new Asn1GeneralizedTime(text, der));
		}

		[Fact]
		public void DiagHexDumpPrintsSixteenOctetsPerLineOnlyWhenTracing()
		{
			byte[] data = Encoding.ASCII.GetBytes("0123456789ABCDEF").Concat(new byte[] { 0x00, 0xFF }).ToArray();
			int old = Diag.SetTraceLevel(0);
			try
			{
				Assert.Equal(new[] { "" }, Dump(w => Diag.HexDump(new MemoryStream(data), w)));
				Diag.SetTraceLevel(1);
				Assert.Equal(new[] {
					"30 31 32 33 34 35 36 37 38 39 41 42 43 44 45 46  0123456789ABCDEF",
					"00 ff" + new string(' ', 43) + " ..", "" }, Dump(w => Diag.HexDump(new MemoryStream(data), w)));
			}
			finally
			{
				Diag.SetTraceLevel(old);
			}
		}
	}
}
