using System;

namespace Com.Garlabex.Asn1.Runtime
{
	/// <summary>
	/// Run-time services shared by the encoders and decoders: integer decoding, identifier sizes
	/// and the licence check. One instance serves the whole process (Instance).
	/// </summary>
	public class Asn1RunTime
	{
		private static Asn1RunTime rt;

		/// <summary>
		/// The run-time key handed over by Asn1Type.SetKey; null when none was set.
		/// </summary>
		internal static byte[] mKey;

		private Asn1RunTime()
		{
		}

		/// <summary>
		/// The one shared instance, made on first use.
		/// </summary>
		public static Asn1RunTime Instance()
		{
			lock (typeof(Asn1RunTime))
			{
				if (rt == null)
					rt = new Asn1RunTime();
				return rt;
			}
		}

		/// <summary>
		/// Reads an integer of nbytes octets, most significant first, through the buffer's
		/// ReadByte (whole octets for BER, the next 8 bits for PER).
		/// </summary>
		/// <param name="signExtend">
		/// True for a two's complement value (a leading 1 bit makes it negative), false for an
		/// unsigned one.
		/// </param>
		/// <exception cref="Asn1EndOfBufferException">The data ends first.</exception>
		public static long DecodeIntValue(Asn1DecodeBuffer buffer, int nbytes, bool signExtend)
		{
			long value = 0;
			for (int i = 0; i < nbytes; i++)
			{
				int b = buffer.ReadByte();
				if (b < 0)
				{
					throw new Asn1EndOfBufferException(buffer);
				}
				if (i == 0 && signExtend && (b & 0x80) != 0)
				{
					value = -1;
				}
				value = (value << 8) | (long) (b & 0xFF);
			}
			return value;
		}

		/// <summary>
		/// Refuses, like Lcheck: this runtime holds no cipher for the key.
		/// </summary>
		/// <exception cref="CException">Always.</exception>
		public static void Encrypt(byte[] data)
		{
			Refuse();
		}

		/// <summary>
		/// The number of 7-bit groups an object identifier arc takes (X.690 8.19): 1 for 0 to
		/// 127, 2 for 128 to 16383, and so on.
		/// </summary>
		public static int GetIdentBytesCount(long ident)
		{
			int count = 1;
			ulong rest = (ulong) ident >> 7;
			while (rest != 0)
			{
				count++;
				rest >>= 7;
			}
			return count;
		}

		/// <summary>
		/// Checks that the licence grants a feature (its LicenseBitFlags index, 2 for PER). It
		/// refuses: with no run-time key set, and with a key too, since this runtime cannot
		/// verify one.
		/// </summary>
		/// <exception cref="CException">
		/// Always: Asn1RunTimeMsgs.NullRtkey() without a key, Asn1RunTimeMsgs.CheckFailed() with one.
		/// </exception>
		public virtual void Lcheck(int feature)
		{
			Refuse();
		}

		private static void Refuse()
		{
			if (mKey == null)
			{
				throw new CException(Asn1RunTimeMsgs.NullRtkey());
			}
			throw new CException(Asn1RunTimeMsgs.CheckFailed());
		}

		/// <summary>
		/// A licence check failure.
		/// </summary>
		[System.Serializable]
		public class CException : Exception
		{
			public CException(int code) : base("License check failed, code " + code + ".")
			{
			}

			public CException(String message) : base(message)
			{
			}
		}

		/// <summary>
		/// Signals the result of a passed check step.
		/// </summary>
		[System.Serializable]
		public class GoodException : Exception
		{
			public readonly bool mValue;

			public GoodException(bool value_) : base("License check result: " + value_ + ".")
			{
				mValue = value_;
			}
		}
	}
}
