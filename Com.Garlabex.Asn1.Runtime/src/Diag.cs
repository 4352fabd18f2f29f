using System;
using System.IO;
using System.Text;

namespace Com.Garlabex.Asn1.Runtime
{
	using StreamWriter = System.IO.StreamWriter;
	
	/// <summary> The <code>Diag</code> module provides a simple way to debug
	/// or trace the flow of a program by printing to the system
	/// console or an optional alternate location (<code>PrintStream</code>).
	/// It also allows the printing of the values of bytes in an
	/// array.<P>
	///
	/// Example usage:<P>
	/// <pre>
	/// using Com.Garlabex.Asn1.Runtime;
	/// Diag.SetTraceLevel(Diag.DebugTrace);	// enable debugging messages
	/// Diag.Prtln("foobar = " + f);		// prints foobar = <value of object f>
	/// Diag.Prtln(code, offset, 10);           // prints hex values of the first 8
	/// 					//      of 10 bytes of array code starting from byte offset
	/// Diag.Prtln(code, offset, 10, Diag.DebugTrace);
	/// Diag.SetTraceLevel(Diag.NoTrace);	// turn off all Diag messages
	/// Diag.Prtln("foobar = " + f);		// does not print anything
	/// Diag.Prtln(code, offset, 10);		// does not print anything
	/// </pre></P>
	///
	/// When tracing is enabled, messages are printed by default to the
	/// system console.  An optional alternate location may be specified
	/// by setting the <code>PrintStream</code> property.
	/// </summary>

	public class Diag
	{
		/* ------------------------------ New Methods ------------------------------ */

		/// <summary> Display the contents of an array in hex.
		///
		/// </summary>
		/// <param name="bytes">the array of bytes to be displayed
		/// </param>
		// -----------------------------------------------------------
		//    Hex dump methods.  Printing only occurs if tracing is
		//    enabled.  If the "traceLevel" variant is used, printing
		//    will occur based on the value of the trace level value
		//    that is passed to the method.
		// -----------------------------------------------------------
		public static void  HexDump(byte[] bytes)
		{
			// This overload always writes to a new console writer, not to the writer set through
			// PrintStream. AutoFlush makes each line appear at once, since the writer is never
			// closed.
			StreamWriter printStream = new StreamWriter(System.Console.OpenStandardOutput(), System.Console.Out.Encoding);
			printStream.AutoFlush = true;
			HexDump(new MemoryStream(bytes), printStream);
		}
		
		/// <summary> Display the contents of an input stream in hex to the specified
		/// output stream.
		///
		/// </summary>
		/// <param name="istrm">input stream whose contents are to be dumped
		/// </param>
		/// <param name="ostrm">the stream to be written on.
		/// 
		/// </param>
		public static void  HexDump(System.IO.Stream istrm, StreamWriter ostrm)
		{
			// Only checks that the level is above zero. Any nonzero level dumps, regardless of a
			// message level.
			if(Instance().IsEnabled())
			{
				StringBuilder sb = new StringBuilder(100);
				StringBuilder acc = new StringBuilder(100);
				
				for (int nbytes = 0; true; nbytes++)
				{
					int b;
					
					try
					{
						// ReadByte returns 0 to 255 for a byte and -1 at end of stream, so the -1
						// test below cannot clash with data.
						b = istrm.ReadByte();
					}
					catch (System.IO.IOException e)
					{
						ostrm.WriteLine("HexDump failed:");
						ostrm.WriteLine("I/O exception: " + e.ToString());
						// An I/O error ends the dump. A partly filled line gathered before the
						// error is still printed after the loop.
						break;
					}
					
					// b is indeed an unsigned byte value
					if (b == - 1)
						// Done!
						break;
					
					// The hex text has no leading zero and is lowercase, so 10 gives "a". It is
					// padded to "0a" so every byte takes exactly three characters with its space.
					String hexDigits = System.Convert.ToString(b, 16);
					int n = hexDigits.Length;
					
					if (n < 2)
					{
						sb.Append('0');
						sb.Append(hexDigits);
					}
					else if (n > 2)
					{
						// Should never happen, I hope!
						sb.Append(hexDigits[n - 2]);
						sb.Append(hexDigits[n - 1]);
					}
					else
						sb.Append(hexDigits);
					sb.Append(' ');
					
					// Bytes 32 to 127 are shown as characters in the text column. Every other byte
					// shows as '.'.
					if (b >= 32 && b <= 127)
					{
						acc.Append((char) b);
					}
					else
					{
						acc.Append('.');
					}
					// A full line holds 16 bytes: 48 characters of hex, a space, then 16 text
					// characters.
					if ((nbytes + 1) % 16 == 0)
					{
						ostrm.WriteLine(sb + " " + acc);
						sb.Length = 0;
						acc.Length = 0;
					}
				}
				
				if (sb.Length > 0)
				{
					// Pads a short last line to the 48 hex characters of a full line so its text
					// column lines up. For example, 5 bytes give 15 characters plus 33 spaces.
					while (sb.Length < 48)
					{
						sb.Append(' ');
					}
					ostrm.WriteLine(sb + " " + acc);
				}
			}
		}
		
		/// <summary> Display the contents of an array in hex if the tracing
		/// level is set for this message.
		///
		/// </summary>
		/// <param name="bytes">the array of bytes to be displayed.
		/// </param>
		/// <param name="traceLevel">the trace level for this message.
		/// </param>
		public static void HexDump(byte[] bytes, int traceLevel)
		{
			if(Instance().IsEnabled(traceLevel))
			{
				StreamWriter printStream = new StreamWriter(System.Console.OpenStandardOutput(), System.Console.Out.Encoding);
				printStream.AutoFlush = true;
				HexDump(new MemoryStream(bytes), printStream);
			}
		}
		
		/// <summary>Return singleton instance of <code>Diag</code>.</summary>
		// Support for the singleton pattern...
		
		public static Diag Instance()
		{
			// Locking on the type makes sure only one instance is created when threads call this
			// at once. A new instance starts at trace level 0, so all output is off until a level
			// is set.
			lock (typeof(Diag))
			{
				// The mInstance is stored in the type object for Diag which
				//  is unique per class.
				if (mInstance == null)
				{
					mInstance = new Diag();
				}
				return mInstance;
			}
		}
		
		/// <summary>
		/// Returns diag's enable state: enabled if the trace level is
		/// greater than zero.
		/// </summary>
		public virtual bool IsEnabled()
		{
			return mTraceLevel > 0;
		}
		
		/// <summary>
		/// Returns diag's enable state for the specified trace level.
		/// </summary>
		public virtual bool IsEnabled(int traceLevel)
		{
			// A larger stored level lets more messages through. A message level of 0 or less
			// always passes, even when tracing is off.
			return mTraceLevel >= traceLevel;
		}
		
		/// <summary>
		/// Writes the given String s to the Diag's print stream or system console
		/// if no specific print stream was supplied to the Diag object.
		/// </summary>
		public  virtual void  Println(System.String s)
		{
			// Writing to a null PrintStream throws here only when tracing is on.
			if(mTraceLevel > 0)
			{
				mPrintStream.WriteLine(s);
			}
		}
		
		/// <summary>
		/// Writes the given String s to the Diag's print stream or system console
		/// if no specific print stream was supplied to the Diag object if
		/// the trace level corresponding to the message is set.
		/// </summary>
		public  virtual void  Println(System.String s, int traceLevel)
		{
			if(IsEnabled(traceLevel))
				mPrintStream.WriteLine(s);
		}
		
		/// <summary>
		/// A static class method that accepts a String argument, s,
		/// and calls the Diag.Println (as a function of the singleton class
		/// instance).
		/// </summary>
		public static void  Prtln(System.String s)
		{
			Instance().Println(s);
		}
		
		/// <summary>
		/// A static class method that accepts a String argument, s and trace
		/// level, tl, and calls the Diag.Println (as a function of the singleton
		/// class instance).
		/// </summary>
		public static void  Prtln(System.String s, int traceLevel)
		{
			Instance().Println(s, traceLevel);
		}
		
		/// <summary>
		/// A static class method that formats a String showing the values of the
		/// bytes passed with the expectation that this will match dissassembled
		/// code.
		/// </summary>
		public static void  Prtln(byte[] b, int offset, int nbytes)
		{
			if(Instance().IsEnabled())
			{
				System.String hexstr = "";
				// At most 8 bytes are shown. For 10 bytes, the first 8 print followed by " ...".
				if(nbytes > 8)
				{
					hexstr = Asn1Util.ToHexString(b, offset, 8);
					Prtln(hexstr + " ...");
					return ;
				}
				hexstr = Asn1Util.ToHexString(b, offset, nbytes);
				Prtln(hexstr);
			}
		}
		
		/// <summary>
		/// A static class method that formats a String showing the values of the
		/// bytes passed with the expectation that this will match dissassembled
		/// code.  Tracing level is checked before printing.
		/// </summary>
		public static void Prtln(byte[] b, int offset, int nbytes, int tl)
		{
			// The inner Prtln checks IsEnabled() again, so at level 0 nothing prints even when tl
			// is 0 or less.
			if(Instance().IsEnabled(tl))
			{
				Prtln(b, offset, nbytes);
			}
		}
		
		/// <summary>Set enabled to value of data. </summary>
		public virtual bool SetEnabled(bool data)
		{
			bool old = mTraceLevel > 0;
			// Turning tracing on sets the level to exactly 1, which drops any higher level set
			// before. The return value is the old on/off state, not the old level.
			mTraceLevel = (data) ? 1 : 0;
			return old;
		}

		/**
		 * Sets the value of the trace level.
		 */ 
		public  static int SetTraceLevel(int level)
		{
			return Instance().SetTraceLevel2(level);
		}

		/**
		 * Sets the value of the trace level.
		 */ 
		public  virtual int SetTraceLevel2(int level)
		{
			int old = mTraceLevel;
			// Returns the previous level so a caller can restore it afterwards.
			mTraceLevel = level;
			return old;
		}

		/**
		 * Sets the print stream to the specified stream.
		 */
		public virtual StreamWriter PrintStream
		{
			set
			{
				// Affects only Println and Prtln of strings. HexDump always writes to the console.
				mPrintStream = value;
			}
		}

		/// <summary>Singleton instance. </summary>
		private static Diag mInstance;

		/// <summary>Stream for output. </summary>
		private System.IO.StreamWriter mPrintStream;

		/// <summary>Trace level (0 = no trace). </summary>
		private int mTraceLevel;
		
		/// <summary>Constructor. </summary>
		private Diag()
		{
			mPrintStream = new System.IO.StreamWriter(System.Console.OpenStandardOutput(), System.Console.Out.Encoding);
			mPrintStream.AutoFlush = true;
			mTraceLevel = 0;
		}

		/// <summary>Constructor, initializes to specified PrintStream. </summary>
		private Diag(System.IO.StreamWriter ps)
		{
			mPrintStream = ps;
			mTraceLevel = 0;
		}
	}
}
