namespace Com.Garlabex.Asn1.Runtime
{
	using System;
	using StreamWriter = System.IO.StreamWriter;
	using MemoryStream = System.IO.MemoryStream;
	
	/// <summary>This class handles debug routines for Asn1PerOutputStream.</summary>
	public class Asn1PerOutputStreamTraceHandler:Asn1PerTraceHandler
	{
		
		/// <summary>
		/// Collects every byte written to the output, so Print can show the whole message after
		/// buffer flushes.
		/// </summary>
		private MemoryStream mCaptureBuffer;
		private Asn1PerOutputStream mMessageStream;
		
		/// <summary>This function instantiates trace handler for Asn1PerOutputStream.
		/// </summary>
		public Asn1PerOutputStreamTraceHandler(Asn1PerOutputStream outs):base(outs.mBuffer)
		{
			mMessageStream = outs;
		}
		
		/// <summary>This function enables to collect a debug information.
		/// </summary>
		public override void  Enable()
		{
			mBitFieldList = new Asn1PerBitFieldList();
			mCaptureBuffer = new MemoryStream(256);
			// Each call registers a new capture stream without removing the previous one.
			mMessageStream.AddCaptureBuffer(mCaptureBuffer);
		}
		
		/// <summary>Retrieves a debug information to an output stream.
		/// </summary>
		public override void  Print(StreamWriter outs, System.String varName)
		{
			if (mBitFieldList != null)
			{
				try
				{
					// Copies the captured bytes. Bits not yet flushed from mBuffer are not
					// included.
					MemoryStream captureBuf = new MemoryStream(mCaptureBuffer.ToArray());
					Asn1PerBitFieldPrinter bitPrinter = new Asn1PerBitFieldPrinter(mMessageStream.mBuffer, captureBuf);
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
		public override void  Reset()
		{
		}

        /// <summary>
        /// Resets debug buffer.
        /// </summary>
		public virtual void ResetTrace()
		{
			if (mBitFieldList != null)
			{
				mBitFieldList.Reset();
                // Rewinds and truncates the capture stream, keeping it registered with the output
                // stream.
                mCaptureBuffer.Seek(0, System.IO.SeekOrigin.Begin);
				mCaptureBuffer.SetLength(0);
			}
		}
	}
}
