namespace Com.Garlabex.Asn1.Runtime
{
	using System;
	using StreamWriter = System.IO.StreamWriter;
	using MemoryStream = System.IO.MemoryStream;
    using Console = System.Console;
	
	/// <summary>This class handles debug messages for Asn1PerEncodeBuffer.</summary>
	public class Asn1PerEncodeTraceHandler:Asn1PerTraceHandler
	{
		/// <summary>This function instantiates trace handler for Asn1PerEncodeBuffer.
		/// </summary>
		public Asn1PerEncodeTraceHandler(Asn1PerEncodeBuffer messageBuffer):base(messageBuffer)
		{
			// Keeps a typed reference because Print needs GetInputStream, which the base class's
			// reference does not offer.
			mMessageBuffer = messageBuffer;
		}
		
		
		/// <summary>This function enables to collect a debug information.
		/// </summary>
		public override void  Enable()
		{
			// Creating the list turns tracing on. Any earlier trace is discarded.
			mBitFieldList = new Asn1PerBitFieldList();
		}
		
		
		/// <summary>This function prints a debug information to an output stream.
		/// </summary>
		public override void  Print(StreamWriter outs, System.String varName)
		{
			if (mBitFieldList != null)
			{
				try
				{
					// The printer reads a snapshot of the bytes encoded so far.
					Asn1PerBitFieldPrinter bitPrinter =
						new Asn1PerBitFieldPrinter(mMessageBuffer, mMessageBuffer.GetInputStream());
					bitPrinter.Print(outs, varName);
				}
				catch (System.Exception e)
				{
					outs.WriteLine(e.Message);
					Console.Error.Write(e.StackTrace);
				}
			}
		}
		
		
		/// <summary>This function reset recording the tracing information.
		/// </summary>
		public override void Reset()
		{
			if (mBitFieldList != null)
			{
				mBitFieldList.Reset();
			}
		}
		
		private Asn1PerEncodeBuffer mMessageBuffer;
	}
}
