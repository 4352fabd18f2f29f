// Stands in for the TCP/IP-to-RS-485 adapter device. It connects to the service's adapter port
// and speaks the container protocol with the project's own 002 classes: HELLO, the challenge,
// settings, session terminate and reset, service commands and file transfer, answered from its
// command line. Every HMAC-MD5 and CRC-32 is computed from what it sends and receives. Bytes that
// are not a container are bus bytes, and it echoes them as a device on the bus would answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Com.Garlabex.Asn1.Runtime;
using Radius.Protocol;
using Radius.Service;
using Radius.Service.Checksums;

namespace Radius.Stubs
{
	/// <summary>
	/// The adapter stand-in: one connection, one bus. Prints one line per message.
	/// </summary>
	public class AdapterStub
	{
		// The same framing as BusSession: the CRC covers bytes 3 .. length-6 and fills the last 4.
		const int CONTAINER_ID_LEN = 3;
		const int CRC32_TAG_LEN = 6;

		public string Host = "127.0.0.1";
		public int Port = 7700;
		public string Id = "A1";
		public string Password = "secret";
		public int Bus = 1;
		public string Type = "ADS99.x";
		public string Vendor = "NT";
		public int Hash;
		public string Serial = "1234";
		public string Maker = "77";
		public string Prot = "0";
		public string Boot = "1";
		public int Block = 64;
		/// <summary>
		/// Sends every container with a wrong CRC.
		/// </summary>
		public bool BadCrc;
		/// <summary>
		/// Leaves the settings request unanswered, as an adapter that hangs after authenticating.
		/// </summary>
		public bool NoSettings;
		public TextWriter Output = Console.Out;

		/// <summary>
		/// Every line printed.
		/// </summary>
		public readonly List<string> Lines = new List<string>();
		/// <summary>
		/// Set once the settings are answered, i.e. the service has all it needs to make the bus ready.
		/// </summary>
		public readonly ManualResetEvent SettingsSent = new ManualResetEvent(false);
		/// <summary>
		/// Set when the connection has ended.
		/// </summary>
		public readonly ManualResetEvent Closed = new ManualResetEvent(false);
		/// <summary>
		/// The file of the last completed transfer.
		/// </summary>
		public byte[] ReceivedFile;

		TcpClient client;
		NetworkStream stream;
		AsnStreamReader reader;
		byte[] containerId;
		long pending;
		MemoryStream file;
		long fileLength;
		Crc32 fileCrc;
		int blocks;

		public static int Run(string[] args)
		{
			AdapterStub adapter = new AdapterStub();
			string send = null;
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--host": adapter.Host = args[++i]; break;
					case "--port": adapter.Port = int.Parse(args[++i]); break;
					case "--id": adapter.Id = args[++i]; break;
					case "--password": adapter.Password = args[++i]; break;
					case "--bus": adapter.Bus = int.Parse(args[++i]); break;
					case "--type": adapter.Type = args[++i]; break;
					case "--hash": adapter.Hash = int.Parse(args[++i]); break;
					case "--serial": adapter.Serial = args[++i]; break;
					case "--maker": adapter.Maker = args[++i]; break;
					case "--prot": adapter.Prot = args[++i]; break;
					case "--boot": adapter.Boot = args[++i]; break;
					case "--block": adapter.Block = int.Parse(args[++i]); break;
					case "--send": send = args[++i]; break;
					case "--badcrc": adapter.BadCrc = true; break;
					case "--nosettings": adapter.NoSettings = true; break;
					default: Console.WriteLine("unknown option {0}", args[i]); return 2;
				}
			}
			adapter.Start();
			// Bus bytes of its own go out a moment after the settings, when the service relays raw bytes.
			if (send != null && WaitHandle.WaitAny(new WaitHandle[] { adapter.SettingsSent, adapter.Closed }) == 0)
			{
				Thread.Sleep(1000);
				adapter.SendRaw(Encoding.ASCII.GetBytes(send));
			}
			adapter.Closed.WaitOne();
			return 0;
		}

		/// <summary>
		/// Connects, sends HELLO and answers on a background thread until the connection ends.
		/// </summary>
		public void Start()
		{
			client = new TcpClient();
			client.Connect(Host, Port);
			stream = client.GetStream();
			reader = new AsnStreamReader(onContainer);
			print("connected {0} -> {1}:{2}", client.Client.LocalEndPoint, Host, Port);
			Hello hello = new Hello(Encoding.ASCII.GetBytes(Vendor), Encoding.ASCII.GetBytes(Id), Encoding.ASCII.GetBytes(Type),
				BitConverter.GetBytes(Hash), ModeID.tcpClient(), BusID.ValueOf(Bus));
			send(1, hello, string.Format("HELLO id={0} bus={1} type={2} hash={3}", Id, Bus, Type, Hash));
			new Thread(receive) { IsBackground = true }.Start();
		}

		/// <summary>
		/// Sends bytes as if they came from a device on the bus.
		/// </summary>
		public void SendRaw(byte[] data)
		{
			lock (stream)
			{
				stream.Write(data, 0, data.Length);
			}
			print("-> bus bytes {0}: {1}", data.Length, hex(data));
		}

		public void Close()
		{
			client.Close();
		}

		void receive()
		{
			byte[] buf = new byte[4096];
			try
			{
				int n;
				while ((n = stream.Read(buf, 0, buf.Length)) > 0)
				{
					// Between containers, anything that does not start with a Container's identifier is bus bytes.
					if (pending == 0 && !buf.Take(Math.Min(n, CONTAINER_ID_LEN)).SequenceEqual(containerId.Take(Math.Min(n, CONTAINER_ID_LEN))))
					{
						byte[] data = new byte[n];
						Buffer.BlockCopy(buf, 0, data, 0, n);
						print("<- bus bytes {0}: {1}, echoed", n, hex(data));
						lock (stream)
						{
							stream.Write(data, 0, n);
						}
						continue;
					}
					pending += n;
					reader.Process(buf, 0, n);
				}
				print("connection closed by the service");
			}
			catch (Exception e)
			{
				print("connection ended: {0}", e.Message);
			}
			finally
			{
				client.Close();
				Closed.Set();
			}
		}

		void onContainer(byte[] buffer)
		{
			pending -= buffer.Length;
			Container ct = new Container();
			try
			{
				ct.Decode(new Asn1BerDecodeBuffer(buffer));
			}
			catch (Exception e)
			{
				print("<- container of {0} bytes not decoded: {1}", buffer.Length, e.Message);
				return;
			}
			uint received = BitConverter.ToUInt32(ct.crc32.mValue, 0);
			uint computed = crcOf(buffer);
			if (received != computed)
			{
				print("<- {0}: CRC {1:X8}, computed {2:X8}: ignored", ct.message.ElemName, received, computed);
				return;
			}
			Asn1Type element = ct.message.GetElement();
			switch (ct.message.ChoiceID)
			{
				case 2:
					byte[] challenge = ((AuthChallenge)element).challenge.mValue;
					byte[] response = new HMACMD5(Encoding.ASCII.GetBytes(Password)).ComputeHash(challenge);
					print("<- AuthChallenge {0}", hex(challenge));
					send(3, new AuthResponse(response), "AuthResponse HMAC-MD5 " + hex(response));
					break;
				case 13:
					if (NoSettings)
					{
						print("<- ReadSettings: not answered");
						break;
					}
					List<ParameterString> values = new List<ParameterString>();
					foreach (ParameterString p in ((ReadSettings)element).settingsList.elements)
					{
						string number = text(p.key);
						values.Add(new ParameterString(p.key, new ParameterItem(4, new Asn1IA5String(setting(number)))));
					}
					print("<- ReadSettings {0}", string.Join(" ", values.Select(v => text(v.key))));
					send(14, new Settings(new _SeqOfParameterString(values.ToArray())),
						"Settings " + string.Join(" ", values.Select(v => text(v.key) + "=" + text(v.value_))));
					SettingsSent.Set();
					break;
				case 15:
					ParameterString parameter = ((ConnectionTerminate)element).parameter;
					string key = text(parameter.key);
					print("<- ConnectionTerminate \"{0}\"{1} ({2})", key, parameter.value_ != null ? " \"" + text(parameter.value_) + "\"" : "",
						key == "T" ? "session end" : key == "R" ? "reset" : "?");
					send(4, new Ack(), "Ack");
					break;
				case 17:
					Command command = ((ServiceCommand)element).command;
					print("<- ServiceCommand {0}", command.mValue == Command.bootldrStart().mValue ? "bootldrStart" : command.mValue.ToString());
					send(4, new Ack(), "Ack");
					break;
				case 5:
					FTPutRQ put = (FTPutRQ)element;
					file = new MemoryStream();
					fileLength = put.totalLen.mValue;
					fileCrc = new Crc32();
					blocks = 0;
					print("<- FTPutRQ \"{0}\" {1} bytes", put.fileName.mValue, fileLength);
					send(6, new FTPutACK(Block), "FTPutACK maxBlock=" + Block);
					break;
				case 8:
					byte[] block = ((FTBlock)element).mValue;
					file.Write(block, 0, block.Length);
					fileCrc.Update(block, 0, block.Length);
					blocks++;
					print("<- FTBlock #{0} {1} bytes", blocks, block.Length);
					break;
				case 9:
					uint theirs = BitConverter.ToUInt32(((FTClose)element).crc32.mValue, 0);
					uint mine = (uint)fileCrc.Value;
					ReceivedFile = file.ToArray();
					print("<- FTClose CRC {0:X8}; received {1} blocks, {2} of {3} bytes, CRC {4:X8}", theirs, blocks, ReceivedFile.Length, fileLength, mine);
					if (theirs == mine && ReceivedFile.Length == fileLength)
					{
						send(4, new Ack(), "Ack");
					}
					else
					{
						// requestCode: the choice number of the refused request.
						send(11, new NakPacket(new Asn1OctetString(new byte[] { 9 }), null, ErrCode.ftSendError()), "NakPacket ftSendError");
					}
					break;
				default:
					print("<- {0}: not for an adapter, ignored", ct.message.ElemName);
					break;
			}
		}

		/// <summary>
		/// Value of a parameter by its number (ADS and SPT numbers).
		/// </summary>
		string setting(string number)
		{
			switch (number)
			{
				case "8198": case "8256": return Serial;
				case "8199": case "8257": return Maker;
				case "8195": case "8227": return Prot;
				case "8202": return Boot;
				default: return "";
			}
		}

		void send(int choice, Asn1Type element, string description)
		{
			Container ct = new Container(new Container_message(choice, element), new byte[4]);
			Asn1BerEncodeBuffer asnBuf = new Asn1BerEncodeBuffer();
			ct.Encode(asnBuf);
			byte[] msg = asnBuf.MsgCopy;
			uint crc = crcOf(msg);
			if (BadCrc)
			{
				crc = ~crc;
			}
			BitConverter.GetBytes(crc).CopyTo(msg, msg.Length - 4);
			if (containerId == null)
			{
				containerId = msg.Take(CONTAINER_ID_LEN).ToArray();
			}
			lock (stream)
			{
				stream.Write(msg, 0, msg.Length);
			}
			print("-> {0} (container {1} bytes, CRC {2:X8})", description, msg.Length, crc);
		}

		static uint crcOf(byte[] msg)
		{
			Crc32 crc32 = new Crc32();
			crc32.Update(msg, CONTAINER_ID_LEN, msg.Length - CONTAINER_ID_LEN - CRC32_TAG_LEN);
			return (uint)crc32.Value;
		}

		static string text(ParameterItem item)
		{
			return ((Asn1IA5String)item.GetElement()).mValue;
		}

		static string hex(byte[] data)
		{
			return BitConverter.ToString(data, 0, Math.Min(data.Length, 32)).Replace('-', ' ') + (data.Length > 32 ? " ..." : "");
		}

		void print(string format, params object[] args)
		{
			string line = string.Format("{0:HH:mm:ss.fff} adapter {1}/{2}: {3}", DateTime.Now, Id, Bus, string.Format(format, args));
			lock (Lines)
			{
				Lines.Add(line);
			}
			Output.WriteLine(line);
		}
	}
}
