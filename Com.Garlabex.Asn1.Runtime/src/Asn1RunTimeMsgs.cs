/*
 * Holds the text, helpers and checks used by the run-time license logic: message builders return
 * or print fixed texts, CheckDate tests the current time against an issue/expiry window, Key
 * derives an 8-byte value from the shared Asn1RunTime key, and RunUname collects output from a
 * "uname -n" process. The static constructor fills the string fields and path settings before any
 * member is used, and an instance wraps one message that Run writes to standard output.
 */
using System;
using System.Text;
using System.IO;

namespace Com.Garlabex.Asn1.Runtime
{

	internal class Asn1RunTimeMsgs
	{
		private StreamWriter mOut;
		private string str;

		/// <summary> Get trace key value encrypted with the run-time key value.
		/// 
		/// </summary>
		/// <returns> Trace key byte array
		/// </returns>
		internal static byte[] Key
		{
			
			// Copies Asn1RunTime.mKey and hands the copy, not mKey, to Encrypt, then gathers the
			// eight bytes at the positions listed in indices; mKey must be longer than 22 bytes or
			// the gather step throws.
			get
			{
                byte[] tmpKey = new byte[Asn1RunTime.mKey.Length];
                for (int i = 0; i < tmpKey.Length; i++)
                {
                    tmpKey[i] = Asn1RunTime.mKey[i];
                }
                Asn1RunTime.Encrypt(tmpKey);

				byte[] key = new byte[8];
				for (int i = 0;i < indices.Length; i++) {
					key[i] = tmpKey[indices[i]];
				}
				
				return key;
			}
			
		}
		
		internal static System.String asn1c_prop;
		internal static System.String getHostName;
		internal static System.String getLocalHost;
		internal static System.String getLocalHostName;
		internal static System.String hosts;
		internal static System.String impl;
		private static readonly int[] indices = new int[]{ 2, 5, 0, 12, 22, 3, 7, 13};
		internal static System.String jarExt;
		internal static System.String localHost;

		internal static string mFileSep;
        internal static string mPath, mPathSep;

		internal Asn1RunTimeMsgs(System.String s)
		{
			InitBlock();
			str = s;
		}
		
		/// <summary>
		/// If reading PATH throws, mPath becomes empty; an unset variable leaves it null instead.
		/// </summary>
		static Asn1RunTimeMsgs()
		{
            asn1c_prop = "asn1c.prop";
            getHostName = "getHostName";
            getLocalHost = "getLocalHost";
            getLocalHostName = "getLocalHostName";
            hosts = "hosts";
            impl = "impl";
            jarExt = ".dll";
            localHost = "localHost";

            mFileSep = Path.DirectorySeparatorChar.ToString();
            mPathSep = Path.PathSeparator.ToString();

            try
            {
                mPath = Environment.GetEnvironmentVariable("PATH");
            }
            catch (Exception)
            {
                mPath = "";
            }
        }
		internal static System.String BadVersion()
		{
			return "The version of the license file found is not compatible" + "with this release\nof ASN1C. Please contact " + "support@vendor.example to get a new license." + "\n" + "\n";
		}
		/// <summary>
		/// Both arguments are seconds; each becomes milliseconds and the window widens by one day
		/// per side, so issue=100 gives 100000-86400000. The current time is measured in
		/// milliseconds from local 1969-12-31 20:00. An inverted or missed window throws
		/// CException(332); a valid window with issue before expire ends by throwing
		/// GoodException(false) rather than returning.
		/// </summary>
		internal static bool CheckDate(long issue, long expire)
		{
			System.DateTime now = System.DateTime.Now;

			issue = (issue * 1000) - (86400000);
			expire = (expire * 1000) + (86400000);
			
			DateTime jstart = new DateTime(1969, 12, 31, 20, 0, 0);

			long time = now.Ticks / TimeSpan.TicksPerMillisecond;
			long jsTime = jstart.Ticks / TimeSpan.TicksPerMillisecond;

			time = time - jsTime;

			if (expire < issue || time > expire || time < issue)
			{
				throw new Asn1RunTime.CException(332);
			}
			if (issue < expire)
			{
				throw new Asn1RunTime.GoodException(false);
			}
			return true;
		}
		internal static System.String CheckFailed()
		{
			return "License check failed.\n";
		}
		internal static System.String Expired()
		{
			return "Evaluation license is expired.\n";
		}
		private void  InitBlock()
		{
            // AutoFlush makes each Run write reach standard output at once, without a later Flush.
            mOut = new StreamWriter(Console.OpenStandardOutput(), Console.Out.Encoding);
            mOut.AutoFlush = true;
		}
		internal static System.String LicDecFailed()
		{
			return "Decode of license data failed.\n";
		}
		internal static System.String NotAllowed()
		{
			return "This action is not allowed by license.\n";
		}
		internal static void  NotFound()
		{
			throw new Asn1RunTime.CException("\n"+"The license file was not found"+"\n");
		}
		internal static System.String NotLicensed()
		{
			return "Product is not licensed to run on this host.\n";
		}
		internal static System.String NullRtkey()
		{
			return "Run-time key value not set.\n";
		}
		/// <summary>
		/// Any exception from WaitTerminate is swallowed so the finally block cannot replace the
		/// result; a non-null instance yields CheckFailed's text.
		/// </summary>
		internal static System.String Print(System.String s)
		{
			Asn1RunTimeMsgs msg = null;
			try
			{
				msg = new Asn1RunTimeMsgs("License check failed: " + s);
				msg.StartThr();
			}
			finally
			{
                       try
                       {
                           if (msg != null)
                               msg.WaitTerminate();
                        }
                        catch (Exception) {}
			}
			if (msg != null)
				return CheckFailed();
			else
				return null;
		}
		internal static void  PropFileNotFound(System.String licDirs)
		{
			System.Console.Out.Write(" file not found in " + licDirs + "\n" + "Check licdir property in asn1c.prop file.\n");
		}
		internal static void  PropFileNotLoaded(System.String propFileName)
		{
			System.Console.Out.Write("Properties file " + propFileName + "could not be loaded.\n");
		}
		public  void  Run()
		{
			mOut.Write(str);
		}
		/// <summary>
		/// Output lines are joined with "\n" and carry no trailing newline; any exception yields
		/// null rather than partial text.
		/// </summary>
		internal static System.String RunUname()
		{
			StringBuilder sb = new StringBuilder();
			
			try
			{
                System.Diagnostics.Process runtime = new System.Diagnostics.Process();
                runtime.StartInfo.UseShellExecute = false;
                runtime.StartInfo.RedirectStandardOutput = true;
                runtime.StartInfo.FileName = "uname";
                runtime.StartInfo.Arguments = "-n";

                String line;
                StreamReader stdout = runtime.StandardOutput;
                runtime.WaitForExit();
                int result = runtime.ExitCode;
                while ((line = stdout.ReadLine()) != null)
                {
                    if (sb.Length != 0)
                        sb.Append("\n");
                    sb.Append(line);
                }
				
			}
			catch (System.Exception)
			{
				return null;
			}
						
			return sb.ToString();
		}
		private  void  StartThr()
		{
		}
		private  void  WaitTerminate()
		{
		}
	}
}
