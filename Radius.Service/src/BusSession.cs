/*
 * Manages one TCP connection from an adapter. It reads the adapter's framed containers, runs the
 * HELLO, challenge-response and settings handshake, and then hands the session to the server for
 * raw data exchange. Socket receive completions go to onReceive, and the AsnStreamReader is given
 * OnContainerReceived as its callback; that callback checks each container's CRC and queues it,
 * and asyncReceiveContainer takes them off the queue one at a time, with a timeout and an expected
 * message type. Outgoing containers go through SendContainer, which fills in their CRC. Failures
 * lead to Disconnect and OnConnectionError, which report the end of the session to the server
 * unless DisableConnectionEvents was called.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Radius.Protocol;
using System.Security.Cryptography;
using System.Linq;
using Com.Garlabex.Asn1.Runtime;
using Nito.AsyncEx;

namespace Radius.Service
{
    /// <summary>
    /// Устройство TCP/IP - RS-485.
    /// </summary>
    public partial class BusSession : IDisposable
    {
        /// <summary>
        /// The logger is named after the declaring class, resolved through reflection once for all
        /// sessions.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name);

        /// <summary>
        /// The CRC is computed from this offset, so the first three bytes of an encoded container
        /// are left out of it.
        /// </summary>
        private const int CONTAINER_ID_LEN = 3;
        /// <summary>
        /// These trailing bytes are also left out of the CRC; SendContainer writes the CRC into the
        /// last four of them.
        /// </summary>
        private const int CRC32_TAG_LEN = 6;
        /// <summary>
        /// This default timeout applies to every wait for a reply except the bootloader start in
        /// UpgradeFirmware, which waits 60 seconds.
        /// </summary>
        private const int STD_CONTAINER_WAIT_TIME = 15; // время ожидания ответа на запрос, сек

        /// <summary>
        /// IP-адрес и порт адаптера, установившего подключение.
        /// </summary>
        public readonly IPEndPoint RemoteEndPoint;
        /// <summary>
        /// IP-адрес и порт, по которым принято подключение.
        /// </summary>
        public readonly IPEndPoint LocalEndPoint;

        /// <summary>
        /// Valid once the HELLO has been processed, because busId is assigned only in
        /// adapterConnect.
        /// </summary>
        public int BusId
        {
            get { return busId.mValue; }
        }

        /// <summary>
        /// Set by Disconnect before the socket is closed. It stops a second Disconnect, keeps a
        /// timeout from being logged again, and stops adapterConnect from marking the session
        /// ready.
        /// </summary>
        private bool disconnected;
        public DateTime connectedSince; // время установления первого соединения с адаптером
        public DateTime lastActivityTime; // время последнего приёма или передачи по соединению
        private Socket socket;
        private SocketAsyncEventArgs sae;
        private byte[] rcvBuf;
        private AsnStreamReader asnStreamReader;
        /// <summary>
        /// Starts as AsnDecoder. OnReady switches it to RawStream, and SendData writes bytes only
        /// in RawStream; UpgradeFirmware and ResetAdapter switch back to AsnDecoder while they
        /// await replies.
        /// </summary>
        private AdapterConnectionMode Mode;

        private AdsInfo adsInfo;
        private int receivedSettingsHash; // параметры конфигурации, подсчитанные на адаптере
        private ModeID adapterMode; // требуемой режим работы (0 - основной, 1 - перезервный)
        private BusID busId;
        private bool authPassed; // успешное прохождение авторизации (true)

        /// <summary>
        /// Builds the session key from the adapter id and bus number; for example, ("A1", 3) gives
        /// "A1/3".
        /// </summary>
        public static string MakeID(string adapterId, int busId)
        {
            return adapterId + "/" + busId.ToString();
        }

        public string ID
        {
            // Needs both adsInfo and busId, so it is usable only after the HELLO has been handled
            // and the account has been found.
            get { return MakeID(adsInfo.id, busId.mValue); }
        }

        /// <summary>
        /// Идентификатор адаптера по результатам авторизации (уникальное имя/пароль/mac).
        /// </summary>
        public string AdapterId
        {
            get { return adsInfo.id; }
        }

        /// <summary>
        /// Описание типа адаптера, сообщённое адаптером.
        /// </summary>
        public string AdapterType
        {
            get { return adsInfo.typeDesc; }
        }

        /// <summary>
        /// Результат аутентификации: пройдена (true), не пройдена (false).
        /// </summary>
        public bool AuthPassed
        {
            get { return authPassed; }
        }

        /// <summary>
        /// Возвращает событие, связанное с данным соединением.
        /// </summary>
        internal evtBusSessionReady AsEvent
        {
            get
            {
                // Takes a snapshot of the session for the server; serialNo is read through .Value,
                // so this is meant for use after readSettings has assigned it.
                return new evtBusSessionReady
                {
                    id = this.adsInfo.id,
                    typeDescription = this.adsInfo.typeDesc,
                    busId = this.BusId,
                    peer = this.RemoteEndPoint,
                    serialNo = this.adsInfo.serialNo.Value,
                    connectedSince = this.connectedSince,
                    protSwState = this.adsInfo.protectionSwitchState,
                    bootSwState = this.adsInfo.bootSwitchState
                };
            }
        }

        /// <summary>
        /// Holds the random bytes sent to the adapter, which are needed again to compute the
        /// expected HMAC of the reply.
        /// </summary>
        private byte[] challenge;
        /// <summary>
        /// When set by DisableConnectionEvents, OnConnectionError no longer notifies the server.
        /// </summary>
        private bool connectionEventsDisabled;

        /// <summary>
        /// Stays set while ctReceiveQueue holds containers. Both are changed only under the lock on
        /// the queue, so a Set from OnContainerReceived can't be lost to a Reset in
        /// asyncReceiveContainer.
        /// </summary>
        private AsyncManualResetEvent ctReceiveEvent = new AsyncManualResetEvent();
        private Queue<Container> ctReceiveQueue = new Queue<Container>();

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="socket">Соккет для обмена данными с устройством.</param>
        public BusSession(Socket socket)
        {
            // Containers must be decoded from the start, since the handshake runs before OnReady
            // switches to raw mode.
            this.Mode = AdapterConnectionMode.AsnDecoder;
            this.asnStreamReader = new AsnStreamReader(OnContainerReceived);
            this.socket = socket;
            this.LocalEndPoint = (IPEndPoint)socket.LocalEndPoint;
            this.RemoteEndPoint = (IPEndPoint)socket.RemoteEndPoint;
            logger.Debug("подключение {0}", this.RemoteEndPoint.ToString());
            this.rcvBuf = new byte[2048];
            this.sae = new SocketAsyncEventArgs();
            this.sae.Completed += new EventHandler<SocketAsyncEventArgs>(this.socketOperationCompleted);
            // The receive buffer is bound to the event args once and reused for every
            // ReceiveAsync.
            this.sae.SetBuffer(this.rcvBuf, 0, this.rcvBuf.Length);
            lastActivityTime = DateTime.Now;
            this.connectedSince = DateTime.Now;
        }

        /// <summary>
        /// Начало асинхронного приёма данных и запуск обмена данными с адаптером.
        /// </summary>
        public void StartReceiving()
        {
            try
            {
                // ReceiveAsync returns false when it completed synchronously; in that case the
                // Completed event is not raised, so the handler is called directly.
                if (!this.socket.ReceiveAsync(sae))
                {
                    this.socketOperationCompleted(this.socket, this.sae);
                };
                // The returned Task is not awaited. StartReceiving returns while the handshake
                // runs, and exceptions inside the handshake are handled by adapterConnect's own
                // catch.
                this.adapterConnect();
            }
            catch (Exception)
            {
                OnConnectionError();
            }
        }

		/// <summary>
		/// Начало взаимодействия с адаптером: прием и обработка HELLO, аутентификация, чтение версии.
		/// </summary>
		private async Task adapterConnect()
		{
			// If no container arrives in time, or the first one is not a Hello, the method returns
			// without making the session ready; on timeout, asyncReceiveContainer has already
			// disconnected.
			try
			{
				// ждём приёма HELLO
				Container ct = await asyncReceiveContainer(TimeSpan.FromSeconds(STD_CONTAINER_WAIT_TIME), 1, "ожидание сообщения HELLO");
				if (ct != null)
				{
					Hello hlo = ct.message.GetElement() as Hello;
					if (hlo != null)
					{
						// The client id bytes are read as ASCII and used as the key for the
						// account lookup.
						string id = Encoding.ASCII.GetString(hlo.clientID.mValue, 0, hlo.clientID.mValue.Length);
						this.adapterMode = hlo.modeID;
						this.busId = hlo.busID;
						// The first four bytes of the hash are read as an Int32 in machine byte
						// order and stored later by readSettings.
						this.receivedSettingsHash = System.BitConverter.ToInt32(hlo.settingsHash.mValue, 0);
						// считываем идентификатор и пароль из конфигурации
						this.adsInfo = Program.server.GetAdapterInfo(id);
						// An unknown adapter is sent a termination request and then disconnected,
						// rather than just dropped.
						if (adsInfo == null)
						{
							logger.Warn("{0} учетная запись не найдена : {1}/{2}", RemoteEndPoint, id, busId.mValue);
							await SuspendAdapterEndSession();
							return;
						}
						// Set before readSettings, which chooses the parameters by this string and
						// may shorten it for 96x/76x types.
						this.adsInfo.typeDesc = Encoding.ASCII.GetString(hlo.clientType.mValue);
						await this.authenticate();
						if (!this.AuthPassed)
						{
							logger.Warn("{0} ошибка аутентификации: {1}/{2}", RemoteEndPoint, this.adsInfo.id, busId.mValue);
							await SuspendAdapterEndSession();
							return;
						}
						else
						{
							// читаем параметры адаптера
							await this.readSettings();
							// A session that ended while its settings were awaited is not made ready.
							if (this.disconnected)
							{
								return;
							}
							this.adsInfo.lastSeen = DateTime.Now;
							// маркируем соединение как готовое к работе
							OnReady();
						}
					}
				}
			}
			catch (Exception e)
			{
				// Any failure in the handshake, including the format exceptions in readSettings,
				// ends the session through OnConnectionError.
				logger.Debug("исключение в adapterConnect: '{0}', {1}", e.Message, e.StackTrace);
				OnConnectionError();
			}
		}

        /// <summary>
        /// Взаимная аутентификация устройства и центра.
        /// </summary>
        async private Task authenticate()
        {
            // формирование и отправка вопроса
            this.challenge = Program.server.GenerateChallenge();
            // Message type 2 carries the challenge; the reply is expected as type 3.
            Container_message cm = new Container_message(2, new AuthChallenge(this.challenge));
            this.SendContainer(cm);
            Container ctResponse = await asyncReceiveContainer(TimeSpan.FromSeconds(STD_CONTAINER_WAIT_TIME), 3, "аутентификация");
            // On a timeout or an unexpected reply, authPassed keeps its default of false and
            // adapterConnect ends the session.
            if (ctResponse != null)
            {
                AuthResponse resp = ctResponse.message.GetElement() as AuthResponse;
                byte[] remoteResponse = resp.response.mValue;
                Byte[] localResponse;
                // The expected answer is the HMAC-MD5 of the challenge, keyed with the ASCII bytes
                // of the configured password. Success requires the adapter's bytes to match it
                // exactly in length and content.
                HMACMD5 hmac = new HMACMD5(Encoding.ASCII.GetBytes(this.adsInfo.password));
                localResponse = hmac.ComputeHash(this.challenge);
                this.authPassed = remoteResponse.SequenceEqual(localResponse);
                if (this.authPassed)
                {
                    logger.Debug("{0} успешная аутентификация: {1}/{2}", this.RemoteEndPoint, this.adsInfo.id, this.busId.mValue);
                }
            }
        }

        /// <summary>
        /// Чтение значений параметров работы адаптера.
        /// </summary>
        async private Task readSettings()
        {
            // -1 stays as the serial number and manufacturer code when the type is unsupported,
            // when no settings are requested, or when reading them fails.
            int ser = -1;
            int fac = -1;
            this.adsInfo.bootSwitchState = "n/a";
            this.adsInfo.protectionSwitchState = "n/a";
            string adsType = this.adsInfo.typeDesc;
            List<int> settings = new List<int>();

            // ADS99., ADS98. and ADS.NET types request four parameters. The reply's elements are
            // taken by position: serial number, manufacturer code, protection switch, and boot
            // switch.
            if (adsType.StartsWith("ADS99.") ||
                adsType.StartsWith("ADS98.") ||
                adsType == "ADS.NET")
            {
                settings.AddRange(new int[] { 8198, 8199, 8195, 8202 });
            }
            else if (adsType.Contains("SPT941-20") ||
                adsType.Contains("SPT944") ||
                adsType.Contains("SPT940"))
            {
                // Three parameters are requested unless the type is SPT941-20 with v1.0.0.0.01 or
                // any type with v1.0.0.0.02. For example, "SPT941-20 v1.0.0.0.01" requests nothing
                // and keeps -1 for both values.
                if ((adsType.Contains("SPT941-20") && adsType.Contains("v1.0.0.0.01")) == false &&
                     adsType.Contains("v1.0.0.0.02") == false)
                {
                    settings.AddRange(new int[] { 8256, 8257, 8227 });
                }
            }
            else if ((adsType.StartsWith("96") || adsType.StartsWith("76")) &&
                adsType.Length > 5 && Char.IsDigit(adsType[2]) && adsType.Substring(3, 1).ToLower().Equals("v"))
            {
                // The description must split on one space into exactly two parts, otherwise the
                // handshake fails. The first part becomes typeDesc, and the second splits on '-'
                // into manufacturer code and serial number; "7-1234" gives fac 7 and ser 1234.
                string[] parts = adsType.Split(new char[] { ' ' });
                if (parts.Length != 2)
                {
                    throw new Exception("некорректный формат описания типа 96x/76x: " + adsType);
                }
                string type = parts[0];
                string mfgSerial = parts[1];
                this.adsInfo.typeDesc = type;
                try
                {
                    string[] vParts = mfgSerial.Split(new char[] { '-' });
                    fac = Convert.ToInt32(vParts[0]);
                    ser = Convert.ToInt32(vParts[1]);
                }
                catch (Exception e)
                {
                    throw new Exception("некорректный формат параметра 099н01: " + e.Message);
                }
            }
            else
            {
                logger.Warn("устройство '{0}' не поддерживается", this.adsInfo.typeDesc);
            }

            // Only the ADS and SPT branches fill the list, so for 96x/76x types the values come
            // from the description alone.
            if (settings.Count > 0)
            {
                List<ParameterString> parms = new List<ParameterString>();
                foreach (var s in settings)
                {
                    parms.Add(
                        new ParameterString(
                            new ParameterItem(4, new Asn1IA5String(s.ToString()))
                        )
                    );
                }
                // Type 13 asks for the listed parameters, and the reply is expected as type 14
                // with values in the same order.
                Container_message cm = new Container_message(13,
                    new ReadSettings(new _SeqOfParameterString(parms.ToArray()))
                );
                this.SendContainer(cm);

                var ctResponse = await asyncReceiveContainer(TimeSpan.FromSeconds(STD_CONTAINER_WAIT_TIME), 14, "чтение параметров");
                // A timeout or unexpected reply leaves adsInfo's serial number, manufacturer code
                // and hash unassigned, because the method returns before the assignments below.
                if (ctResponse == null)
                {
                    return;
                }
                Settings resp = ctResponse.message.GetElement() as Settings;
                try
                {
                    ser = Convert.ToInt32((resp.settingsList.elements[0].value_.GetElement() as Asn1IA5String).mValue);
                    string mfgCode = (resp.settingsList.elements[1].value_.GetElement() as Asn1IA5String).mValue;
                    fac = Convert.ToInt32(mfgCode);
                    this.adsInfo.protectionSwitchState = (resp.settingsList.elements[2].value_.GetElement() as Asn1IA5String).mValue;
                    // Для ADS98.xx состояние ключа "3" это состояние загрузки
                    if (settings.IndexOf(8202) == 3)
                    {
                        this.adsInfo.bootSwitchState = (resp.settingsList.elements[3].value_.GetElement() as Asn1IA5String).mValue;
                    }
                }
                catch (Exception e)
                {
                    logger.Debug("ошибка чтения параметров адаптера {0}: {1}", this.adsInfo.id, e.Message);
                }
            }
            // запись считанных значений в информацию об адаптере
            this.adsInfo.settingsHash = this.receivedSettingsHash;
            this.adsInfo.serialNo = ser;
            this.adsInfo.mfgCode = fac;
            this.adsInfo.settingsHash = this.receivedSettingsHash;
        }

        /// <summary>
        /// Callback при срабатывании события асинхронного запроса.
        /// </summary>
        private void socketOperationCompleted(object sender, SocketAsyncEventArgs se)
        {
            // Only receive completions are handled; the event args are used for nothing else here.
            SocketAsyncOperation operation = se.LastOperation;
            if (operation == SocketAsyncOperation.Receive)
            {
                this.onReceive(this.sae);
            }
        }

        /// <summary>
        /// Процедура разрыва установленного соединения.
        /// </summary>
        internal void Disconnect()
        {
            if (this.disconnected == false)
            {
                // Set before Close: Close completes the pending receive, whose handler calls Disconnect again.
                this.disconnected = true;
                try
                {
                    // Close with a timeout lets the socket try to send queued data for up to 30
                    // seconds before closing.
                    this.socket.Close(30);
                }
                catch (Exception)
                {
                }
                finally
                {
                    this.disconnected = true;
                    // Runs whether or not Close threw, so the server is told about the end of the
                    // session exactly once per Disconnect that gets past the flag.
                    OnConnectionError();
                }
            }
        }

        /// <summary>
        /// Maps a NACK error code to a name for logging, comparing it with each known ErrCode value
        /// in turn. An unknown code such as 42 is shown as "errorCode=42".
        /// </summary>
        private string NackErrorToString(ErrCode ec)
        {
            if (ec.mValue == ErrCode.bootProtect().mValue)
            {
                return "bootProtect";
            }
            if (ec.mValue == ErrCode.writeProtect().mValue)
            {
                return "writeProtect";
            }
            if (ec.mValue == ErrCode.ftInitError().mValue)
            {
                return "ftInitError";
            }
            if (ec.mValue == ErrCode.fileNotFound().mValue)
            {
                return "fileNotFound";
            }
            if (ec.mValue == ErrCode.ftSendError().mValue)
            {
                return "ftSendError";
            }
            if (ec.mValue == ErrCode.invalidOptions().mValue)
            {
                return "invalidOptions";
            }
            if (ec.mValue == ErrCode.incorrectSoftware().mValue)
            {
                return "incorrectSoftware";
            }
            if (ec.mValue == ErrCode.fatalError().mValue)
            {
                return "fatalError";
            }
            return string.Format("errorCode={0}", ec.mValue);
        }

        /// <summary>
        /// Асинхронный метод ожидания получения и проверки контейнера заданного типа.
        /// </summary>
        /// <param name="timeout">Максимальное время ожидания</param>
        /// <param name="operationDescription">Текстовое описание для отладки</param>
        /// <returns>Полученный контейнер или null в случае таймаута</returns>
        internal async Task<Container> asyncReceiveContainer(TimeSpan timeout, int expectedMessageType, string operationDescription)
        {
            // The wait task is taken before anything else, so a container already queued completes
            // it at once.
            var ctReceiveEventTask = this.ctReceiveEvent.WaitAsync();
            string ip = "?";
            // Before the HELLO has been handled, adsInfo is null and the id is logged as "?".
            string id = this.adsInfo != null && !string.IsNullOrEmpty(this.adsInfo.id) ? this.adsInfo.id : "?";
            try
            {
                ip = this.RemoteEndPoint.ToString();
            }
            catch (Exception)
            {

            }

            // Whichever finishes first decides the outcome: a queued container, or the timeout.
            var firstCompleted = await Task.WhenAny(ctReceiveEventTask, Task.Delay((int)timeout.TotalMilliseconds));
            if (firstCompleted == ctReceiveEventTask)
            {
                // вызываем метод лока и только внутри него даём команду на выход из блокирования
                lock (this.ctReceiveQueue)
                {
                    // One container is taken per call. The event is reset only when the queue is
                    // empty, so a later call still completes at once if more containers are
                    // waiting.
                    Container ct = ctReceiveQueue.Dequeue();
                    if (ctReceiveQueue.Count == 0)
                    {
                        ctReceiveEvent.Reset();
                    }
                    // A NACK (type 11) is logged with its error name and the session is kept. Any
                    // other unexpected type disconnects the session. In both cases the caller
                    // receives null.
                    if (ct.message.ChoiceID != expectedMessageType)
                    {
                        if (ct.message.ChoiceID == 11)
                        {
                            NakPacket np = ct.message.GetElement() as NakPacket;
                            logger.Warn("IP={0}, ID={1}: {2}: NACK({3})", ip, id, operationDescription, NackErrorToString(np.errCode));
                        }
                        else
                        {
                            logger.Warn("IP={0}, ID={1}: {2}: тип принятого сообщения отличается от ожидаемого", ip, id, operationDescription);
                            this.Disconnect();
                        }
                        return null;
                    }
                    else
                    {
                        return ct;
                    }
                }
            }
            else
            {
                // After a Disconnect the timeout is not logged and Disconnect is not called again.
                if (!this.disconnected)
                {
                    logger.Warn("IP={0}, ID={1}, {2}: таймаут", ip, id, operationDescription);
                    this.Disconnect();
                }
                return null;
            }
        }

        /// <summary>
        /// Передаёт сообщение о готовности соединения к обработке.
        /// </summary>
        private void OnReady()
        {
            // From here on SendData passes bytes straight to the socket. The adapter record is
            // saved before the server is told that the session is ready.
            this.Mode = AdapterConnectionMode.RawStream;
            Program.server.UpsertAdapterInfo(this.adsInfo);
            Program.server.onBusSessionReady(this);
        }

        private void OnContainerReceived(byte[] buffer)
        {
            // Called with one complete encoded container.
            Asn1BerDecodeBuffer asnBuf = new Asn1BerDecodeBuffer(buffer);
            // A buffer whose third byte is 0x53 is rejected before it is decoded.
            if (buffer[2] == 0x53)
            {
                throw new Exception("ZContainer's are not supported yet");
            }
            var ct = new Container();
            ct.Decode(asnBuf);
            // The received CRC is read from its four bytes in machine byte order, matching the way
            // SendContainer writes it.
            UInt32 crc32Received = BitConverter.ToUInt32(ct.crc32.mValue, 0);
            Checksums.Crc32 crc32 = new Checksums.Crc32();
            // Covers the same range as SendContainer: for a 40-byte buffer that is 31 bytes
            // starting at offset 3.
            crc32.Update(buffer, CONTAINER_ID_LEN, buffer.Length - CONTAINER_ID_LEN - CRC32_TAG_LEN);
            if (crc32Received == crc32.Value)
            {
                lock (this.ctReceiveQueue)
                {
                    ctReceiveQueue.Enqueue(ct);
                    // The container is queued and the event set under one lock, which pairs with
                    // the dequeue and reset in asyncReceiveContainer.
                    ctReceiveEvent.Set();
                }
            }
            else
            {
                // A container whose CRC does not match is never queued, so a waiting
                // asyncReceiveContainer can only time out.
                throw new Exception("container CRC error");
            }
        }

        /// <summary>
        /// Отправляет контейнер.
        /// </summary>
        /// <param name="message">сообщение (тип из перечня типы Container.message_*</param>
        /// <param name="messageId">Начальное значение поля MessageId контейнера. Если параметр не задан, поле не включается в состав контейнера.</param>
        public void SendContainer(Container_message message, uint? messageId = null)
        {
            Container ctReq;
            if (messageId != null)
            {
                // The message id is stored as four bytes in machine byte order.
                ctReq = new Container(BitConverter.GetBytes(messageId.Value), message, new byte[4]);
            }
            else
            {
                // Four zero bytes reserve room for the CRC, so the encoded length is fixed before
                // the checksum is filled in.
                ctReq = new Container(message, new byte[4]);
            }

            Asn1BerEncodeBuffer asnBuf = new Asn1BerEncodeBuffer();
            ctReq.Encode(asnBuf);
            byte[] msg = asnBuf.MsgCopy;
            // расчет и заполнение crc32
            Checksums.Crc32 crc32 = new Checksums.Crc32();
            crc32.Update(msg, CONTAINER_ID_LEN, msg.Length - CONTAINER_ID_LEN - CRC32_TAG_LEN);
            // The CRC overwrites the last four bytes of the encoding, which are the reserved
            // placeholder.
            BitConverter.GetBytes((uint)crc32.Value).CopyTo(msg, msg.Length - 4);
            try
            {
                // Nothing is sent, and no error is raised, once the socket reports that it is not
                // connected.
                if (this.socket.Connected)
                {
                    this.socket.Send(msg);
                }
            }
            catch (Exception)
            {
                Disconnect();
            }
        }

        /// <summary>
        /// Sends a type 15 termination request with "T" and status 900, waits for a type 4
        /// confirmation, and then disconnects whatever the outcome.
        /// </summary>
        async private Task SuspendAdapterEndSession()
        {
            const short STATUS_OK = 900;
            Container_message cm = new Container_message(
                15, new ConnectionTerminate(
                        new ParameterString(
                            new ParameterItem(4, new Asn1IA5String("T")),
                            new ParameterItem(4, new Asn1IA5String(STATUS_OK.ToString()))
                        )
                    )
            );
            this.SendContainer(cm);
            await asyncReceiveContainer(TimeSpan.FromSeconds(STD_CONTAINER_WAIT_TIME), 4, "подтверждение завершения сессии");
            // If the wait timed out, asyncReceiveContainer has already disconnected, and the
            // disconnected flag makes this call do nothing.
            this.Disconnect();
        }

        /// <summary>
        /// Отключает вызов событий обработки разрыва соединения.
        /// </summary>
        internal void DisableConnectionEvents()
        {
            // Once set, this cannot be cleared by any member here, and it holds for all later
            // Disconnect calls and errors.
            this.connectionEventsDisabled = true;
        }

        /// <summary>
        /// Извещает центр об ошибке в соединении.
        /// </summary>
        private void OnConnectionError()
        {
            if (this.connectionEventsDisabled)
            {
                return;
            }

            // The server is notified only when connection events have not been disabled.
            Program.server.onBusSessionEnded(this);
        }

        /// <summary>
        /// Отправляет данные для передачи в шину.
        /// </summary>
        /// <param name="data"></param>
        internal void SendData(byte[] data)
        {
            // Outside RawStream the data is dropped silently, for example during the handshake or
            // a firmware upgrade.
            if (this.Mode == AdapterConnectionMode.RawStream)
            {
                this.socket.Send(data);
            }
        }

        /// <summary>
        /// Разрушение объекта соединения с удаленным устройством.
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed because managed disposal has already released the socket
            // and event args.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

		/// <summary>
		/// Guards against disposing the socket and event args twice.
		/// </summary>
		bool disposed = false;

		protected virtual void Dispose(bool disposing)
		{
			// Check to see if Dispose has already been called.
			if (!this.disposed)
			{
				// If disposing equals true, dispose all managed 
				// and unmanaged resources.
				if (disposing)
				{
					// Dispose managed resources.
					this.sae.Dispose();
					// The session is not disconnected or reported to the server here; Disconnect
					// and OnConnectionError handle that.
					this.socket.Dispose();
				}
				// Note disposing has been done.
				disposed = true;
			}
		}

        /// <summary>
        /// Процедура обновления встроенного ПО адаптера.
        /// </summary>
        /// <param name="ftStream">поток с образом файла обновления</param>
        async public Task UpgradeFirmware(System.IO.Stream ftStream)
        {
            // The steps below run in a fixed order: check the boot switch, announce the file, send
            // the blocks, close the file with its CRC, and start the bootloader. Each step returns
            // early on a timeout or NACK.
            logger.Info("запуск обновления встроенного ПО адаптера '{0}'", this.AdapterId);
            // Replies must be decoded as containers while the upgrade runs. The finally block
            // restores RawStream on every exit.
            this.Mode = AdapterConnectionMode.AsnDecoder;
            try
            {
                // читаем значение параметра "Загрузка"
                const int busLoadSettings = 8202;
                var parms = new ParameterString[1];
                parms[0] = new ParameterString(
                    new ParameterItem(4, new Asn1IA5String(busLoadSettings.ToString()))
                );
                var cm = new Container_message(13, new ReadSettings(new _SeqOfParameterString(parms)));
                this.SendContainer(cm);
                var ctResponse = await asyncReceiveContainer(TimeSpan.FromSeconds(STD_CONTAINER_WAIT_TIME), 14, "чтение состояния ключа 'Загрузка'");
                if (ctResponse == null)
                {
                    return;
                }
                Settings resp = ctResponse.message.GetElement() as Settings;
                // The upgrade goes ahead only when parameter 8202 reads exactly "1".
                string bootLoadSetting = (resp.settingsList.elements[0].value_.GetElement() as Asn1IA5String).mValue;
                if (bootLoadSetting != "1")
                {
                    logger.Info("адаптер '{0}' состояние ключа 'Загрузка' = '{1}', обновление ПО невозможно", this.AdapterId, bootLoadSetting);
                    return;
                }

                // отправляем запрос на инициализацию закачки
                FTPutRQ putRq = new FTPutRQ(new Asn1IA5String("boot.s"), new Asn1Integer((int)ftStream.Length));
                this.SendContainer(new Container_message(5, putRq));
                ctResponse = await asyncReceiveContainer(TimeSpan.FromSeconds(STD_CONTAINER_WAIT_TIME), 6, "подтверждение начала передачи файла");
                if (ctResponse == null)
                {
                    return;
                }
                FTPutACK ackPayload = ctResponse.message.GetElement() as FTPutACK;
                // The adapter's ACK sets the largest block it accepts; zero or negative values
                // stop the upgrade.
                long maxBlock = ackPayload.maxBlock.mValue;
                if (maxBlock <= 0)
                {
                    logger.Warn("адаптер '{0}' сообщил некорректный размер блока: {1}", this.AdapterId, maxBlock);
                    return;
                }
                // блок не длиннее файла (на байт больше, чтобы последнее чтение было неполным)
                int maxBlockSize = (int)Math.Min(maxBlock, ftStream.Length + 1);

                // отправляем блоки с данными и суммируем crc32
                Checksums.Crc32 crc32 = new Checksums.Crc32();
                ftStream.Seek(0, SeekOrigin.Begin);
                byte[] block = new byte[maxBlockSize];
                int lastRead;
                // Blocks are sent back to back without waiting for any acknowledgement. When the
                // length is an exact multiple of the buffer, a final empty block is sent before
                // the loop stops.
                do
                {
                    lastRead = ftStream.Read(block, 0, block.Length);
                    crc32.Update(block, 0, lastRead);
                    FTBlock blockContainer = new FTBlock(block, 0, lastRead);
                    this.SendContainer(new Container_message(8, blockContainer));
                } while (lastRead == block.Length);

                // The CRC of all file bytes is sent in machine byte order; type 4 confirms that
                // the transfer is complete.
                FTClose closeContainer = new FTClose(BitConverter.GetBytes((int)crc32.Value));
                this.SendContainer(new Container_message(9, closeContainer));
                ctResponse = await asyncReceiveContainer(TimeSpan.FromSeconds(STD_CONTAINER_WAIT_TIME), 4, "завершение передачи файла");
                if (ctResponse == null)
                {
                    return;
                }
                this.SendContainer(new Container_message(
                    17,
                    new ServiceCommand(Command.bootldrStart())
                    )
                );
                // Starting the bootloader gets a longer, 60-second wait for its confirmation.
                ctResponse = await asyncReceiveContainer(TimeSpan.FromSeconds(60), 4, "вызов загрузчика");
                if (ctResponse == null)
                {
                    return;
                }
                logger.Info("обновление встроенного ПО адаптера '{0}' успешно завершено", this.AdapterId);
            }
            finally
            {
                this.Mode = AdapterConnectionMode.RawStream;

            }
        }

        /// <summary>
        /// Перезапуск адаптера.
        /// </summary>
        async internal Task ResetAdapter()
        {
            logger.Info("перезагрузка устройства '{0}'", this.AdapterId);
            // Type 15 with "R" asks the adapter to restart.
            Container_message cm = new Container_message(15,
            new ConnectionTerminate(
                new ParameterString(
                    new ParameterItem(4, new Asn1IA5String("R"))
                    )
                )
            );
            // The confirmation is a container, so raw relaying is off while it is awaited, as in UpgradeFirmware.
            this.Mode = AdapterConnectionMode.AsnDecoder;
            this.SendContainer(cm);
            await asyncReceiveContainer(TimeSpan.FromSeconds(STD_CONTAINER_WAIT_TIME), 4, "подтверждение перезагрузки устройства");
            // RawStream is restored after the wait, whether the confirmation arrived or the wait
            // returned null.
            this.Mode = AdapterConnectionMode.RawStream;
        }
    }
}
