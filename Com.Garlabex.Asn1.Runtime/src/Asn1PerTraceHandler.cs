namespace Com.Garlabex.Asn1.Runtime
{
	using System;
	using StreamWriter = System.IO.StreamWriter;
	
	/// <summary>
	/// Base for trace handlers. Tracing is off while mBitFieldList is null, and every method here
	/// then does nothing.
	/// </summary>
	public abstract class Asn1PerTraceHandler
	{
		protected internal Asn1PerBitFieldList mBitFieldList = null;
		private Asn1PerMessageBuffer mMessageBuffer;
		
		/// <summary>This function is used to enable to collect a debug information.
		/// </summary>
		public abstract void  Enable();
		
		/// <summary>This function is used to print a debug information to an output stream.
		/// </summary>
		public abstract void  Print(StreamWriter outs, System.String varName);
		
		/// <summary>This function is used to reset recording the tracing information.
		/// </summary>
		public abstract void  Reset();
		
		/// <summary>This function instantiates trace handler for message buffer.
		/// </summary>
		protected internal Asn1PerTraceHandler(Asn1PerMessageBuffer messageBuffer)
		{
			this.mMessageBuffer = messageBuffer;
		}
		
		/// <summary>This function is used to add name of element being encoding/decoding to trace information.
		/// </summary>
		public virtual void  AddElemName(System.String name, int arrayx)
		{
			if (mBitFieldList != null)
			{
				mBitFieldList.AddElemName(name, arrayx);
			}
		}
		
		/// <summary>This function is used to add the start of new bit field to trace information.
		/// </summary>
		public virtual void  NewBitField(System.String name, int bitCount)
		{
			if (mBitFieldList != null)
			{
				// Records the current bit count as the new field's start, so it must be called
				// before the field's bits are written.
				mBitFieldList.NewBitField(name, mMessageBuffer.MsgBitCnt, bitCount);
			}
		}
		
		/// <summary>This function is used to remove the last element name in list of element.
		/// </summary>
		public virtual void  RemoveLastElemName()
		{
			if (mBitFieldList != null)
			{
				mBitFieldList.RemoveLastElemName();
			}
		}
		
		/// <summary>This function is used to set bit count field in trace information.
		/// </summary>
		public virtual void  SetBitCount()
		{
			// Sets current bitfield's bitcnt in tracing info
			if (mBitFieldList != null)
			{
				Asn1PerBitField curbf = mBitFieldList.CurrBitField;
				if (curbf != null)
				{
					// Measures the field from its recorded start to the current position.
					curbf.BitCount = (mMessageBuffer.MsgBitCnt - curbf.BitOffset);
				}
			}
		}
		
		/// <summary>This function is used to set bit offset field in trace information.
		/// </summary>
		public virtual void  SetBitOffset()
		{
			// Sets current bitfield's bitoffset in tracing info
			if (mBitFieldList != null)
			{
				mBitFieldList.BitOffset = mMessageBuffer.MsgBitCnt;
			}
		}
		
		/// <summary>Returns internal bit field list to string.
		/// </summary>
		public virtual Asn1PerBitFieldList BitFieldList
		{
			get
			{
				return mBitFieldList;
			}
		}
	}
}
