// Stand-in for a door controller (a device that cannot be had here). It speaks the controller
// protocol of Sytaro.Communication.Common.Server.ControllerCommandManagerBase over loopback:
// - as a client, a NetMQ RequestSocket to the server's controller port (one request frame holding an
//   AcsControllerCommandPackage, one reply frame holding an AcsControllerResponsePackage): the RSA key
//   exchange and handshake in plain text, then AcsCommands under the session key (ping with its own
//   host and port, ACS time, door state changes, audits, input events, push requests);
// - as a server, a NetMQ ResponseSocket on its own host and port (the address its pings report),
//   answering the ControllerCommands the server sends under the same session key and keeping what
//   they set: credentials, door info, connector and IO configuration, outputs, door states, scans,
//   firmware; after a scan it reports the Bluetooth addresses it hears (Hear) with their RSSI;
// - before it knows the server, as a beacon (019's BeaconServer and BeaconClient): UDP check-ins on the
//   server's beacon port, and a TCP port where the server, once the check-in is allowed, sends its location.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf;
using Models.AcsController;
using Models.OfflineLock;
using NetMQ;
using NetMQ.Sockets;
using Sytaro.Communication.Common;
using Sytaro.Communication.Common.ModelConverters;
using CommandStatus = Models.Shared.CommandStatus;
using LockState = Models.AcsController.DoorStateChangeCommand.Types.LockState;

namespace ControllerDevice
{
    public class DoorController : IDisposable
    {
        private static readonly TimeSpan ReplyTimeout = TimeSpan.FromSeconds(5);
        private const int MAX_CLOCK_SKEW_SECONDS = 10;

        private readonly object _lock = new object();
        private string _serverAddress;
        private readonly Dictionary<ByteString, CredentialInfo> _credentials = new Dictionary<ByteString, CredentialInfo>();
        private readonly Dictionary<uint, bool> _outputs = new Dictionary<uint, bool>();
        private readonly Dictionary<uint, LockState> _doorStates = new Dictionary<uint, LockState>();
        private readonly List<DoorStateCommand> _doorCommands = new List<DoorStateCommand>();
        private readonly List<byte> _firmwareChunks = new List<byte>();
        private readonly Dictionary<string, int> _heard = new Dictionary<string, int>();
        private byte[] _sessionKey;
        private ulong _counter;
        private long _clockOffsetMillis;
        private Thread _listener;
        private volatile bool _stopping;
        private Timer _pingTimer;

        /// <param name="serverAddress">The server's controller port, e.g. tcp://127.0.0.1:8031</param>
        /// <param name="key">The controller's own RSA key pair; the server trusts a controller by its public key.</param>
        /// <param name="port">The port this controller answers on; 0 takes a free one.</param>
        public DoorController(string serverAddress, Guid controllerGuid, RSACryptoServiceProvider key, string host = "127.0.0.1", int port = 0)
        {
            _serverAddress = serverAddress;
            ControllerGuid = controllerGuid;
            Key = key;
            Host = host;
            Port = port;
        }

        public Guid ControllerGuid { get; }
        public RSACryptoServiceProvider Key { get; }
        public string Host { get; }
        public int Port { get; private set; }
        public int Inputs { get; set; } = 4;
        public int OutputCount { get; set; } = 4;

        public RsaPublicKey ServerKey { get; private set; }
        public bool Trusted { get; private set; }
        public string ComCode { get; private set; }
        public string Password { get; private set; }
        public int PingMillis { get; private set; } = 3000;

        public PushDoorInfoCommand DoorInfo { get; private set; }
        public ConnectorConfig Connectors { get; private set; }
        public ConfigureIOCommand IOConfig { get; private set; }
        public BLE_ScanCommand Scan { get; private set; }
        public AcsInfoCommand AcsInfo { get; private set; }
        public AvCommand LastAv { get; private set; }
        public string FirmwareMd5 { get; private set; }
        public int Restarts { get; private set; }
        public int ScanReports { get; private set; }

        public IList<CredentialInfo> Credentials { get { lock (_lock) return _credentials.Values.ToList(); } }
        public IList<DoorStateCommand> DoorCommands { get { lock (_lock) return _doorCommands.ToList(); } }
        public IDictionary<uint, bool> Outputs { get { lock (_lock) return new Dictionary<uint, bool>(_outputs); } }
        public IDictionary<uint, LockState> DoorStates { get { lock (_lock) return new Dictionary<uint, LockState>(_doorStates); } }

        /// <summary>
        /// A Bluetooth device (a lock) in range: its address and the RSSI (dBm) it is heard with,
        /// reported after each scan the server asks for.
        /// </summary>
        public void Hear(string bluetoothAddress, int rssi)
        {
            lock (_lock)
                _heard[bluetoothAddress] = rssi;
        }

        /// <summary>
        /// Raised after each command from the server has been answered.
        /// </summary>
        public event Action<ControllerCommand> CommandReceived;

        /// <summary>
        /// Raised after the server took a report of scan results.
        /// </summary>
        public event Action<BLE_ScanResultCommand> ScanResultsReported;

        public RsaPublicKey PublicKey
        {
            get
            {
                var parameters = Key.ExportParameters(false);
                return new RsaPublicKey
                {
                    Modulus = ByteString.CopyFrom(parameters.Modulus),
                    Exponent = ByteString.CopyFrom(parameters.Exponent),
                    Fingerprint = ByteString.CopyFrom(Cryptography.GetFingerprint(parameters))
                };
            }
        }

        /// <summary>
        /// Opens the port the server sends its commands to.
        /// </summary>
        public void Start()
        {
            var bound = new ManualResetEventSlim();
            Exception failure = null;
            _listener = new Thread(() =>
            {
                using (var socket = new ResponseSocket())
                {
                    try
                    {
                        if (Port == 0)
                            Port = socket.BindRandomPort("tcp://" + Host);
                        else
                            socket.Bind($"tcp://{Host}:{Port}");
                    }
                    catch (Exception e)
                    {
                        failure = e;
                        bound.Set();
                        return;
                    }
                    bound.Set();
                    while (!_stopping)
                    {
                        if (!socket.TryReceiveFrameBytes(TimeSpan.FromMilliseconds(200), out var bytes))
                            continue;
                        ControllerCommand handled;
                        socket.SendFrame(Answer(bytes, out handled).ToByteArray());
                        if (handled != null)
                            CommandReceived?.Invoke(handled);
                    }
                }
            }) { IsBackground = true, Name = "controller " + ControllerGuid };
            _listener.Start();
            bound.Wait();
            if (failure != null)
                throw failure;
        }

        /// <summary>
        /// Checks in every 5 s on the server's beacon port with "prox::ctrlr::PORT::status::good" (what
        /// BeaconServer.GetSytaroBeaconMessage reads: type, port, status) until the server, once an operator
        /// allowed the check-in, connects to PORT and sends its location (an AcsInfoCommand in plain text);
        /// the controller then talks to the controller port it names. The beacon is sent from the loopback
        /// address, so it stays on this machine.
        /// </summary>
        public AcsInfoCommand FindServer(int beaconPort)
        {
            var listener = new TcpListener(IPAddress.Parse(Host), 0);
            listener.Start();
            try
            {
                using (var beacon = new NetMQBeacon())
                {
                    beacon.Configure(beaconPort, "loopback");
                    beacon.Publish("prox::ctrlr::" + ((IPEndPoint)listener.LocalEndpoint).Port + "::status::good", TimeSpan.FromSeconds(5));
                    // The server may send an identify (AvCommand) to the same port before it sends its location.
                    while (AcsInfo == null)
                    {
                        using (var client = listener.AcceptTcpClient())
                        using (var bytes = new MemoryStream())
                        {
                            client.GetStream().CopyTo(bytes);
                            var command = ControllerCommand.Parser.ParseFrom(AcsControllerCommandPackage.Parser.ParseFrom(bytes.ToArray()).EncryptedCommand);
                            Handle(command);
                            CommandReceived?.Invoke(command);
                        }
                    }
                }
            }
            finally
            {
                listener.Stop();
            }
            _serverAddress = $"tcp://{AcsInfo.Ip}:{AcsInfo.Port}";
            return AcsInfo;
        }

        /// <summary>
        /// Key exchange, key validation and handshake ping. True when the server trusts this
        /// controller and handed out a session (com code and key code).
        /// </summary>
        public bool Connect()
        {
            var exchange = SendPlain(new AcsCommand { HandshakeKeyExchangeCommand = new HandshakeKeyExchangeCommand { RsaPublicKey = PublicKey } });
            var serverKey = AcsResponse.Parser.ParseFrom(exchange).HandshakeKeyExchangeResponse.RsaPublicKey;
            if (!Cryptography.VerifyFingerprint(serverKey))
                throw new CryptographicException("The server's key does not match its fingerprint.");
            ServerKey = serverKey;

            // The server proves that it holds the private key of the key it handed out.
            var challenge = new byte[32];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(challenge);
            var validate = SendPlain(new AcsCommand
            {
                HandshakeValidateKeyExchangeCommand = new HandshakeValidateKeyExchangeCommand
                {
                    RsaPublicKey = PublicKey,
                    EncryptedValue = ByteString.CopyFrom(Cryptography.EncryptRSA(challenge, serverKey))
                }
            });
            var value = AcsResponse.Parser.ParseFrom(Cryptography.DecryptRSA(validate, Key.ExportParameters(true))).HandshakeValidateKeyExchangeResponse.Value;
            if (!value.ToByteArray().SequenceEqual(challenge))
                throw new CryptographicException("The server could not read the challenge sent under its key.");

            var ping = SendPlain(new AcsCommand { HandshakePingCommand = new HandshakePingCommand { Host = Host, Port = Port, RsaPublicKey = PublicKey } });
            var session = AcsResponse.Parser.ParseFrom(Cryptography.DecryptRSA(ping, Key.ExportParameters(true))).HandshakePingResponse;
            lock (_lock)
            {
                Trusted = session.Trusted;
                ComCode = session.Trusted ? session.ComCode : null;
                Password = session.Password;
                _sessionKey = session.Trusted ? Cryptography.GetKeyBytes(session.KeyCode) : null;
            }
            return Trusted;
        }

        /// <summary>
        /// Pings now and then every PingMillis, as the server asks, so the server keeps it connected.
        /// </summary>
        public void StartPinging()
        {
            Ping();
            _pingTimer = new Timer(_ =>
            {
                try { Ping(); } catch (Exception) { }
                _pingTimer?.Change(PingMillis, Timeout.Infinite);
            }, null, PingMillis, Timeout.Infinite);
        }

        public PingResponse Ping()
        {
            var response = Send(new AcsCommand { PingCommand = new PingCommand { Host = Host, Port = Port } }).PingResponse;
            if (response.WaitMillis > 0)
                PingMillis = response.WaitMillis;
            return response;
        }

        /// <summary>
        /// Asks the server for its time and sets the controller's clock by it.
        /// </summary>
        public DateTime GetAcsTime()
        {
            var time = Send(new AcsCommand { GetAcsTimeCommand = new GetAcsTimeCommand() }).GetAcsTimeResponse.Time;
            _clockOffsetMillis = (long)time - (long)DateHelper.GetMillisFromEpochUlong(DateTime.UtcNow);
            return DateHelper.GetDateTimeFromMillis(time);
        }

        public bool SetVersions(string firmwareVersion, string hardwareVersion)
        {
            return Send(new AcsCommand
            {
                SetFirmwareHardwareVersionCommand = new SetFirmwareHardwareVersionCommand { FirmwareVersion = firmwareVersion, HardwareVersion = hardwareVersion }
            }).SetFirmwareHardwareVersionResponse.Saved;
        }

        public GetACSVersionResponse GetAcsVersion()
        {
            return Send(new AcsCommand { GetACSVersionCommand = new GetACSVersionCommand() }).GetACSVersionResponse;
        }

        /// <summary>
        /// Reports the state of a door (by its number in the ACS) to the server.
        /// </summary>
        public void ReportDoorState(uint doorNumber, LockState state, bool doorOpen = false, bool requestToExit = false, Stimuli stimuli = Stimuli.DscInvalidNotSet)
        {
            lock (_lock)
                _doorStates[doorNumber] = state;
            var door = new DoorZoneUnionSerializer().Serialize(new DoorZoneUnion { Type = DoorZoneUnion.Types.DZType.Door, Number = doorNumber });
            Send(new AcsCommand
            {
                DoorStateChangeCommand = new DoorStateChangeCommand
                {
                    DoorNumber = ByteString.CopyFrom(door),
                    State = state,
                    Stimuli = stimuli,
                    Dps = doorOpen,
                    Rex = requestToExit
                }
            });
        }

        /// <summary>
        /// Sends an audit file (the card audit file layout) to the server; true when it was saved.
        /// </summary>
        public bool PushAudits(byte[] auditFile)
        {
            return Send(new AcsCommand { PushAuditsCommand = new PushAuditsCommand { Audits = ByteString.CopyFrom(auditFile) } }).PushAuditsResponse.Saved;
        }

        public bool PushInputEvent(uint inputId, bool inputClosed)
        {
            var command = new PushInputEventAuditsCommand();
            command.EventAudits.Add(new InputEventAudit { InputId = inputId, InputClosed = inputClosed, UnixMillis = Now() });
            return Send(new AcsCommand { PushInputEventAuditsCommand = command }).PushInputEventAuditsResponse.Saved;
        }

        public void PushReaderCommStates(params ReaderCommState[] states)
        {
            var command = new PushReaderCommStateCommand();
            command.ReaderCommStates.Add(states);
            Send(new AcsCommand { PushReaderCommStateCommand = command });
        }

        /// <summary>
        /// Asks the server to push what the controller keeps (door info, connector configuration,
        /// credentials), as a controller does once it has a session.
        /// </summary>
        public void RequestSync()
        {
            RequestPush(RequestPushCommand.Types.Request.DoorInfoUpdate);
            RequestPush(RequestPushCommand.Types.Request.ConnectorConfig);
            RequestPush(RequestPushCommand.Types.Request.CredentialInfoUpdate);
        }

        public RequestPushResponse RequestPush(RequestPushCommand.Types.Request request)
        {
            return Send(new AcsCommand { RequestPushCommand = new RequestPushCommand { Request = request } }).RequestPushResponse;
        }

        /// <summary>
        /// Reports the scan's results: each device heard, with its RSSI, last seen now. Counted in
        /// ScanReports once the server took it.
        /// </summary>
        public void ReportScanResults()
        {
            var command = new BLE_ScanResultCommand { Response = BLE_ScanResultCommand.Types.Response.Success };
            lock (_lock)
                foreach (var heard in _heard)
                    command.Scaninfo.Add(new BleScanInfo { BluetoothAddress = heard.Key, RSSI = heard.Value, LastUpdatedUnixMillis = Now() });
            Send(new AcsCommand { BleScanResultCommand = command });
            lock (_lock)
                ScanReports++;
            ScanResultsReported?.Invoke(command);
        }

        public GetCredentialInfoResponse GetCredentialInfo(ByteString cryptoIdCredentialId)
        {
            return Send(new AcsCommand { GetCredentialInfoCommand = new GetCredentialInfoCommand { CryptoIdCredentialId = cryptoIdCredentialId } }).GetCredentialInfoResponse;
        }

        /// <summary>
        /// Sends a command under the session key. A refusal for a stale time stamp sets the clock by
        /// the server's and sends once more.
        /// </summary>
        public AcsResponse Send(AcsCommand command)
        {
            var status = TrySend(command, out var response);
            if (status == CommandStatus.BadTimeStamp && command.GetAcsTimeCommand == null)
            {
                GetAcsTime();
                status = TrySend(command, out response);
            }
            if (status != CommandStatus.Ok)
                throw new InvalidOperationException($"The server answered {status}.");
            return response;
        }

        public CommandStatus TrySend(AcsCommand command, out AcsResponse response)
        {
            response = null;
            string comCode;
            byte[] key;
            lock (_lock)
            {
                comCode = ComCode;
                key = _sessionKey;
                command.Counter = ++_counter;
            }
            if (key == null)
                throw new InvalidOperationException("The controller has no session; connect first.");
            command.ControllerUuid = GuidHelper.GetUuidByteStringFromGuid(ControllerGuid);
            command.Time = Now();
            var reply = Request(new AcsControllerCommandPackage
            {
                ControllerUuid = command.ControllerUuid,
                ComCode = comCode,
                EncryptedCommand = ByteString.CopyFrom(Cryptography.Encrypt(command.ToByteArray(), key))
            });
            if (reply.CommandStatus == CommandStatus.Ok)
                response = AcsResponse.Parser.ParseFrom(Cryptography.Decrypt(reply.EncryptedResponse.ToByteArray(), key));
            return reply.CommandStatus;
        }

        private byte[] SendPlain(AcsCommand command)
        {
            var reply = Request(new AcsControllerCommandPackage
            {
                ControllerUuid = GuidHelper.GetUuidByteStringFromGuid(ControllerGuid),
                ComCode = "",
                EncryptedCommand = command.ToByteString()
            });
            if (reply.CommandStatus != CommandStatus.Ok)
                throw new InvalidOperationException($"The server answered {reply.CommandStatus}.");
            return reply.EncryptedResponse.ToByteArray();
        }

        private AcsControllerResponsePackage Request(AcsControllerCommandPackage package)
        {
            using (var socket = new RequestSocket())
            {
                socket.Options.Linger = TimeSpan.Zero;
                socket.Connect(_serverAddress);
                socket.SendFrame(package.ToByteArray());
                if (!socket.TryReceiveFrameBytes(ReplyTimeout, out var bytes))
                    throw new TimeoutException("The server did not answer at " + _serverAddress);
                return AcsControllerResponsePackage.Parser.ParseFrom(bytes);
            }
        }

        private ulong Now()
        {
            return (ulong)((long)DateHelper.GetMillisFromEpochUlong(DateTime.UtcNow) + _clockOffsetMillis);
        }

        private AcsControllerResponsePackage Answer(byte[] bytes, out ControllerCommand command)
        {
            command = null;
            var reply = new AcsControllerResponsePackage();
            byte[] key;
            try
            {
                var package = AcsControllerCommandPackage.Parser.ParseFrom(bytes);
                lock (_lock)
                    key = package.ComCode == ComCode ? _sessionKey : null;
                if (key == null || GuidHelper.GetGuidFromUuidByteString(package.ControllerUuid) != ControllerGuid)
                {
                    reply.CommandStatus = CommandStatus.UnknownTransmissionCode;
                    return reply;
                }
                try
                {
                    command = ControllerCommand.Parser.ParseFrom(Cryptography.Decrypt(package.EncryptedCommand.ToByteArray(), key));
                }
                catch (CryptographicException)
                {
                    reply.CommandStatus = CommandStatus.KeyError;
                    return reply;
                }
            }
            catch (InvalidProtocolBufferException)
            {
                reply.CommandStatus = CommandStatus.Error;
                return reply;
            }
            var skew = (long)command.Time - (long)Now();
            if (Math.Abs(skew) > MAX_CLOCK_SKEW_SECONDS * 1000)
            {
                reply.CommandStatus = CommandStatus.BadTimeStamp;
                command = null;
                return reply;
            }
            var response = Handle(command);
            response.Time = Now();
            reply.CommandStatus = CommandStatus.Ok;
            reply.EncryptedResponse = ByteString.CopyFrom(Cryptography.Encrypt(response.ToByteArray(), key));
            return reply;
        }

        private ControllerResponse Handle(ControllerCommand command)
        {
            var response = new ControllerResponse();
            lock (_lock)
            {
                if (command.AcsInfoCommand != null)
                {
                    AcsInfo = command.AcsInfoCommand;
                    response.AcsInfoResponse = new AcsInfoResponse { Recieved = true };
                }
                if (command.DoorStateCommand != null)
                {
                    _doorCommands.Add(command.DoorStateCommand);
                    ApplyDoorState(command.DoorStateCommand);
                    response.DoorStateResponse = new DoorStateResponse { Recieved = true };
                }
                if (command.FirmwareUpgradeCommand != null)
                    response.FirmwareUpgradeResponse = new FirmwareUpgradeResponse { Response = AddFirmwareChunk(command.FirmwareUpgradeCommand) };
                if (command.PushCredentialInfoCommand != null)
                {
                    var push = command.PushCredentialInfoCommand;
                    // A full push (not an upsert) replaces the list: its first page clears it.
                    if (!push.IsUpsert && push.PushNum <= 1)
                        _credentials.Clear();
                    foreach (var info in push.UserCredentialInfos)
                        _credentials[info.CryptoIdCredentialId] = info;
                    response.PushCredentialInfoResponse = new PushCredentialInfoResponse { Response = PushCredentialInfoResponse.Types.Response.Success };
                }
                if (command.PushDoorInfoCommand != null)
                {
                    DoorInfo = command.PushDoorInfoCommand;
                    response.PushDoorInfoResponse = new PushDoorInfoResponse { Response = PushDoorInfoResponse.Types.Response.Success };
                }
                if (command.GetLogFilesCommand != null)
                {
                    response.GetLogFilesResponse = new GetLogFilesResponse { Response = GetLogFilesResponse.Types.Response.Success, MsgCount = 1, MsgNum = 1 };
                    response.GetLogFilesResponse.LogFile.Add(new LogFile { IsCurrentLog = true, FileName = "controller.log", LogFileBytes = ByteString.CopyFromUtf8(LogText()) });
                }
                if (command.ConfigureConnectorsCommand != null)
                {
                    Connectors = command.ConfigureConnectorsCommand.ConnectorConfig;
                    response.ConfigureConnectorsResponse = new ConfigureConnectorsResponse { Response = ConfigureConnectorsResponse.Types.Response.Success };
                }
                if (command.PushOfflineLockMessageCommand != null)
                {
                    // No offline lock is in Bluetooth range of this controller.
                    response.PushOfflineLockMessageResponse = new PushOfflineLockMessageResponse
                    {
                        Response = new LockMessageResponse
                        {
                            BluetoothAddress = command.PushOfflineLockMessageCommand.LockMessage?.BluetoothAddress ?? "",
                            Uuid = command.PushOfflineLockMessageCommand.LockMessage?.Uuid ?? ByteString.Empty,
                            Response = LockMessageResponse.Types.Response.Failure
                        }
                    };
                }
                if (command.CancelOfflineLockMessageCommand != null)
                    response.CancelOfflineLockMessageResponse = new CancelOfflineLockMessageResponse { Response = CancelOfflineLockMessageResponse.Types.Response.Failure };
                if (command.BleScanCommand != null)
                {
                    Scan = command.BleScanCommand;
                    response.BleScanResponse = new BLE_ScanResponse { Response = BLE_ScanResponse.Types.Response.Success };
                    // The scan's results follow the answer, as from a controller whose scan has run.
                    if (_heard.Count > 0)
                        Task.Run(() =>
                        {
                            try { ReportScanResults(); } catch (Exception) { }
                        });
                }
                if (command.PresentMobileCredentialCommand != null)
                    response.PresentMobileCredentialResponse = new PresentMobileCredentialResponse { Recieved = true };
                if (command.ResetReaderCommsCommand != null)
                    response.ResetReaderCommsResponse = new ResetReaderCommsResponse { Received = true };
                if (command.BleScanGetListCommand != null)
                    response.BleScanGetListResponse = new BLE_ScanGetListResponse();
                if (command.AvCommand != null)
                {
                    LastAv = command.AvCommand;
                    response.AvResponse = new AvResponse();
                }
                if (command.GetControllerInputsAndOutputsCommand != null)
                    response.GetControllerInputsAndOutputsResponse = new GetControllerInputsAndOutputsResponse { TotalInputs = (uint)Inputs, TotalOutputs = (uint)OutputCount };
                if (command.ConfigureIOCommand != null)
                {
                    IOConfig = command.ConfigureIOCommand;
                    response.ConfigureIOResponse = new ConfigureIOResponse { Response = ConfigureIOResponse.Types.Response.Success };
                }
                if (command.SetOutputCommand != null)
                {
                    var known = command.SetOutputCommand.OutputCommands.All(o => o.OutputId < OutputCount);
                    if (known)
                        foreach (var output in command.SetOutputCommand.OutputCommands)
                            _outputs[output.OutputId] = output.StateHigh;
                    response.SetOutputResponse = new SetOutputResponse { Response = known ? SetOutputResponse.Types.Response.Success : SetOutputResponse.Types.Response.Failure };
                }
                if (command.RestartCommand != null)
                {
                    Restarts++;
                    response.RestartResponse = new RestartResponse { Received = true };
                }
            }
            return response;
        }

        /// <summary>
        /// Sets the door's lock state from the stimulus (or, without one, from the locked flag) and
        /// reports the new state to the server, as the controller does after acting on a door.
        /// </summary>
        private void ApplyDoorState(DoorStateCommand command)
        {
            var doorNumber = new DoorZoneUnionSerializer().Deserialize(command.DoorNumber.ToByteArray()).Number;
            _doorStates.TryGetValue(doorNumber, out var current);
            LockState state;
            switch (command.Stimuli)
            {
                case Stimuli.DscVcpPassThrough:
                case Stimuli.DscVcpPassThrough2:
                    state = LockState.DscMomentaryUnlock;
                    break;
                case Stimuli.DscVcpToggle2:
                    state = current == LockState.DscUnlock ? LockState.DscLocked : LockState.DscUnlock;
                    break;
                case Stimuli.DscVcpLdEnable:
                    state = LockState.DscLockDown;
                    break;
                case Stimuli.DscVcpLdCancel:
                case Stimuli.DscVcpLdEnableCancel:
                case Stimuli.DscVcpNormal:
                    state = LockState.DscLocked;
                    break;
                default:
                    state = command.Locked ? LockState.DscLocked : command.Persist ? LockState.DscUnlock : LockState.DscMomentaryUnlock;
                    break;
            }
            _doorStates[doorNumber] = state;
            Task.Run(() =>
            {
                try { ReportDoorState(doorNumber, state, stimuli: command.Stimuli); } catch (Exception) { }
            });
        }

        private FirmwareUpgradeResponse.Types.Response AddFirmwareChunk(FirmwareUpgradeCommand chunk)
        {
            if (chunk.ChunkNum == 0)
                _firmwareChunks.Clear();
            _firmwareChunks.AddRange(chunk.ChunkBytes);
            if (chunk.ChunkNum < chunk.ChunkCount - 1)
                return FirmwareUpgradeResponse.Types.Response.Success;
            string md5Hash;
            using (var md5 = MD5.Create())
                md5Hash = SerializationHelper.ByteArrayToHexString(md5.ComputeHash(_firmwareChunks.ToArray()));
            _firmwareChunks.Clear();
            if (!string.Equals(md5Hash, chunk.Md5Hash, StringComparison.OrdinalIgnoreCase))
                return FirmwareUpgradeResponse.Types.Response.FailureStop;
            FirmwareMd5 = md5Hash;
            return FirmwareUpgradeResponse.Types.Response.Success;
        }

        private string LogText()
        {
            return $"controller {ControllerGuid} on {Host}:{Port}\ncredentials: {_credentials.Count}\ndoor commands: {_doorCommands.Count}\n";
        }

        public void Dispose()
        {
            _pingTimer?.Dispose();
            _pingTimer = null;
            _stopping = true;
            _listener?.Join();
        }
    }
}
