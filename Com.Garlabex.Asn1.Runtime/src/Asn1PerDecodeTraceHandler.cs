namespace Com.Garlabex.Asn1.Runtime
{
	using System;

	/// <summary> Utility class for decoder traceability. This manages a buffer of
	/// captured octets of encoded data.
	/// 
	/// </summary>
	public class Asn1PerDecodeTraceHandler:Asn1PerTraceHandler
	{
		private System.IO.MemoryStream mCaptureBuffer;
		private Asn1PerDecodeBuffer mMessageBuffer;

		public Asn1PerDecodeTraceHandler(Asn1PerDecodeBuffer messageBuffer):base(messageBuffer)
		{
			mMessageBuffer = messageBuffer;
		}
		
		/// <summary>
		/// This must run before decoding. The capture buffer records the octets that are read so
		/// that Print can replay them.
		/// </summary>
		public override void Enable()
		{
			mBitFieldList = new Asn1PerBitFieldList();
			mCaptureBuffer = new System.IO.MemoryStream(256);
			mMessageBuffer.AddCaptureBuffer(mCaptureBuffer);
		}

		/// <summary> Prints the bit fields to given stream.</summary>
		/// <param name="varName">variable name or value.</param>
		public override void Print(System.IO.StreamWriter outs, System.String varName)
		{
			// Prints nothing unless Enable has run.
			if (mBitFieldList == null)
				return;
			
			try
			{
                // Create a message buffer from capture buffer
				System.IO.MemoryStream stream = new System.IO.MemoryStream(mCaptureBuffer.ToArray());
				
				// The printer works on a copy of the captured bytes from offset 0, so capturing is
				// not disturbed.
				new Asn1PerBitFieldPrinter(mMessageBuffer, stream).Print(outs, varName);
			}
			catch (System.Exception e)
			{
				// Errors are written to outs and standard error and are not rethrown.
				outs.WriteLine(e.Message);
                (System.Console.Error).Write(e.StackTrace);
                (System.Console.Error).Flush();
			}
		}
		
		public override void Reset()
		{
			if (mBitFieldList != null)
			{
				// The field list and the captured bytes are cleared together so that their offsets
				// stay in step.
				mBitFieldList.Reset();
                mCaptureBuffer.Seek(0, System.IO.SeekOrigin.Begin);
                mCaptureBuffer.SetLength(0);
			}
		}
	}
}
