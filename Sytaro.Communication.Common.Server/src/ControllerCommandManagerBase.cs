/*
 * Serves as the server-side endpoint for access-control controllers, covering both directions of
 * traffic. Inbound packages reach HandleCommand. An empty ComCode sends a package through the
 * unencrypted handshake stages, which exchange RSA keys and issue a per-controller ComCode and
 * session key. Any other package is decrypted with the session key found by its ComCode, checked
 * against the session's controller and its clock, and passed to one abstract handler chosen by
 * which sub-command is set. Outbound commands go through SendCommands over a NetMQ request socket,
 * using the same session key. Check-ins, ping addresses and session keys live in three
 * dictionaries guarded by lockObj, and an optional one-second timer drops controllers that stop
 * checking in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Google.Protobuf;
using NetMQ;
using Models.AcsController;
using Sytaro.Communication.Common.Models.Adv;
using Sytaro.Communication.Common.ModelConverters;
using Sytaro.Communication.Logging;
using Sytaro.Core.Context;

namespace Sytaro.Communication.Common.Server
{
    /// <summary>
    /// Base for controller command managers. Derived classes supply business handling through the
    /// abstract members, while this class owns session keys, connection tracking, encryption and
    /// the connection, door and reader events.
    /// </summary>
    public abstract class ControllerCommandManagerBase : ILoggable, ICommandHandler<AcsControllerCommandPackage, AcsControllerResponsePackage>, IControllerCommandManager
    {
        /// <summary>
        /// Server RSA provider. Only the first non-null provider passed to
        /// SetRSACryptoServiceProvider is kept.
        /// </summary>
        private System.Security.Cryptography.RSACryptoServiceProvider csp;
        /// <summary>
        /// Private key parameters, used only to decrypt the controller's challenge in
        /// HandshakeValidateKeyExchangeCommand.
        /// </summary>
        private System.Security.Cryptography.RSAParameters privateKeyParams;
        /// <summary>
        /// Public key parameters, sent to controllers in the key exchange response together with
        /// the fingerprint below.
        /// </summary>
        private System.Security.Cryptography.RSAParameters publicKeyParams;
        /// <summary>
        /// Fingerprint computed from publicKeyParams when the provider is set, sent alongside the
        /// public key.
        /// </summary>
        private byte[] fingerprint;

        /// <summary>
        /// This method must be implemented by derived classes so they have a chance to initialize any
        /// resources needed for processing controller commands.
        /// </summary>
        public abstract void Initialize();


        /// <summary>
        /// Decides whether a controller that completed the handshake is trusted. Returning true
        /// makes the handshake ping issue a password, a KeyCode and a unique ComCode for it.
        /// </summary>
        protected abstract bool HandshakePingCommand(Guid controllerId, HandshakePingCommand hpc);

        /// <summary>
        /// Called only after HandshakePingCommand returns true. The value is sent back inside the
        /// RSA-encrypted handshake ping response.
        /// </summary>
        public abstract string GetControllerPassword(Guid controllerId);

        protected abstract SetFirmwareHardwareVersionResponse SetFirmwareHardwareVersionCommand(Guid controllerId, global::Models.AcsController.SetFirmwareHardwareVersionCommand sfhvc);
        protected abstract RequestPushResponse RequestPushCommand(Guid controllerGuid, RequestPushCommand command);
        protected abstract PushCardPresentedResponse HandlePushCardPresentedCommand(Guid controllerGuid, PushCardPresentedCommand command);
        protected abstract OfflineLockStatusResponse HandleOfflineLockStatusCommand(Guid controllerGuid, OfflineLockStatusCommand command);
        protected abstract SetReaderBLEAddressResponse HandleSetReaderBLEAddressCommand(Guid controllerGuid, SetReaderBLEAddressCommand command);

        protected abstract PushAuditsResponse HandlePushAuditsCommand(Guid controllerGuid, PushAuditsCommand command);

        protected abstract GetCredentialInfoResponse HandleGetCredentialInfoCommand(Guid controllerGuid, GetCredentialInfoCommand command);
        protected abstract BLE_ScanResultResponse HandleBleScanResultCommand(Guid controllerGuid, BLE_ScanResultCommand command);

        protected abstract PushInputEventAuditsResponse HandlePushInputEventAuditsCommand(Guid controllerGuid, PushInputEventAuditsCommand command);
        /// <summary>
        /// Called from two places: the unencrypted handshake path, where the reply is plain, and
        /// the session path, where the reply is encrypted.
        /// </summary>
        protected abstract GetACSVersionResponse GetACSVersion();

        public abstract IList<AdvertisementDataContext> GetAdvDataContexts();





        #region IControlCommandManager Implementation
        public abstract Task<bool> UpdateFirmwareAsync(Guid controllerGuid, byte[] bytes);
        public abstract Task<bool> PushCredentialInfoAsync();
        public abstract Task<bool> PushOnlineDoorInfoAsync();
        public abstract Task<bool> ConfigureConnectorsAsync();
        public abstract Task<bool> UnlockDoorAsync(ISourceContext sourceContext, int doorId, Guid messageGuid);
        public abstract Task<bool> ToggleDoorAsync(ISourceContext sourceContext, int doorId, Guid messageGuid);
        public abstract Task<bool> LockdownDoorAsync(ISourceContext sourceContext, int doorId, Guid messageGuid);
        public abstract Task<bool> CancelLockdownDoorAsync(ISourceContext sourceContext, int doorId, Guid messageGuid);
        public abstract Task<bool> RequestLockInfoUpdateAsync(ISourceContext sourceContext, int doorId, Guid messageGuid);


        public abstract Task<bool> RequestRemoteUpdateDoorAsync(int doorId, Guid messageGuid);


        public abstract Task<bool> RequestRemoteUpdateFirmwareAsync(int doorId, Guid messageGuid, int firmwareId);


        public abstract Task<bool> RequestRemotePullLogsAsync(int doorId, Guid messageGuid, bool includeClearLogs);


        public abstract Task<bool> ResetReaderComms(int doorId, List<int> readerIds);





        public abstract Task<bool> CancelLockMessageAsync(Guid lockMessageUUID);

        public abstract Task<IEnumerable<LogFile>> GetLogFiles(int controllerId);
        #endregion



        #region IControllerCommandManager Implementation
        public abstract System.Collections.ObjectModel.ReadOnlyObservableCollection<Business.Entities.Controller> GetPendingControllerList();
        public abstract Business.Entities.Controller UpdateController(Business.Entities.Controller o, bool resetCodes, bool overridePending = false);
        public abstract void TriggerControllerDoorInfoPush(Guid controllerGuid);
        public abstract bool TriggerControllerAuxOutput(Guid controllerGuid, int outputNumber, Core.Enums.ActionAuxOutputTiming actionAuxOutputTiming);
        public abstract Task<bool> RestartControllerAsync(Guid controllerGuid, bool osRestart);
        public abstract Task<bool> TryPushScanRequestToControllerAsync(Guid controllerGuid);
        #endregion


        /// <summary>
        /// Sent to each controller as PingResponse.WaitMillis and multiplied by
        /// ControllerPingMaxWaitMultiplier to get the check-in timeout. With the defaults, 3000 × 5
        /// = 15000 ms.
        /// </summary>
        public virtual int PingMillis { get; set; } = 3000;

        /// <summary>
        /// A controller whose last check-in is older than this multiple of PingMillis is treated as
        /// disconnected by Timer_Elapsed.
        /// </summary>
        public virtual float ControllerPingMaxWaitMultiplier { get; set; } = 5;

        public delegate void ControllerConnectionEventHandler(object sender, ControllerConnectionEventArgs a);
        public event ControllerConnectionEventHandler ControllerConnectedEvent;
        public event ControllerConnectionEventHandler ControllerDisconnectedEvent;
        public event ControllerConnectionEventHandler ControllerAddressChangedEvent;

        public delegate void DoorStateNotificationEventHandler(object sender, DoorStateNotificationEventArgs a);
        public event DoorStateNotificationEventHandler DoorStateChangedEvent;


        public delegate void ControllerReaderStateNotificationEventHandler(object sender, ControllerReaderStateNotificationEventArgs a);
        public event ControllerReaderStateNotificationEventHandler ControllerReaderStateChangedEvent;


        /// <summary>
        /// Period of the connection-watch timer. It is read once, in the base constructor, so a
        /// change made after construction does not affect the timer.
        /// </summary>
        protected int checkConnectionMillis = 1000;
        /// <summary>
        /// Guards controllerCheckins, controllerAddresses and controllerKeys. Events are always
        /// raised after the lock is released.
        /// </summary>
        private readonly object lockObj = new object();

        /// <summary>
        /// Last UTC check-in time for each controller, written by TrackController. A controller's
        /// presence here is what counts as connected.
        /// </summary>
        private System.Collections.Generic.Dictionary<Guid, DateTime> controllerCheckins = new System.Collections.Generic.Dictionary<Guid, DateTime>();
        /// <summary>
        /// Host and port each controller reported in its latest ping. Event args read it, so it is
        /// null for a controller that has not pinged yet.
        /// </summary>
        private System.Collections.Generic.Dictionary<Guid, HostPort> controllerAddresses = new System.Collections.Generic.Dictionary<Guid, HostPort>();
        /// <summary>
        /// Session codes per controller. Item1 is the ComCode that identifies the session in each
        /// inbound package, and Item2 is the symmetric key derived from the KeyCode.
        /// </summary>
        private System.Collections.Generic.Dictionary<Guid, Tuple<string, byte[]>> controllerKeys = new System.Collections.Generic.Dictionary<Guid, Tuple<string, byte[]>>();

        /// <summary>
        /// When false, no timer is started, so check-ins never expire and connected events are not
        /// raised.
        /// </summary>
        private bool watchControllerConnections = false;
        private bool _logPings = false;
        /// <summary>
        /// Stores the RSA provider if one is given and logs the timing settings read from the
        /// virtual properties. When watching is enabled, it starts a timer that checks for stale
        /// controllers every checkConnectionMillis.
        /// </summary>
        protected ControllerCommandManagerBase(System.Security.Cryptography.RSACryptoServiceProvider cryptoProvider, bool watchControllerConnections)
        {
            this.SetRSACryptoServiceProvider(cryptoProvider);

            this.Log(new LogEntry(LoggingEventType.Information, "Controller Communication Settings: "));
            this.Log(new LogEntry(LoggingEventType.Information, $"   Ping : {this.PingMillis} ms "));
            this.Log(new LogEntry(LoggingEventType.Information, $"   MaxWaitMultiplier : {this.ControllerPingMaxWaitMultiplier}"));
            this.Log(new LogEntry(LoggingEventType.Information, $"   Total Max Check In Time : {this.ControllerPingMaxWaitMultiplier * this.PingMillis} ms"));
            this.watchControllerConnections = watchControllerConnections;
            if (watchControllerConnections)
            {
                var timer = new System.Timers.Timer(this.checkConnectionMillis) { };
                timer.Elapsed += this.Timer_Elapsed;
                timer.Start();
            }
        }
        /// <summary>
        /// Convenience constructor that always enables connection watching.
        /// </summary>
        public ControllerCommandManagerBase(System.Security.Cryptography.RSACryptoServiceProvider cryptoProvider)
            : this(cryptoProvider, true)
        {

        }

        /// <summary>
        /// Starts with no RSA provider. SetRSACryptoServiceProvider must be called before a
        /// controller's key exchange can be answered with a public key.
        /// </summary>
        public ControllerCommandManagerBase() : this(null, true)
        { }

        /// <summary>
        /// Exports both key halves and the fingerprint once. Later calls, or calls passing null,
        /// leave the current provider in place.
        /// </summary>
        public void SetRSACryptoServiceProvider(System.Security.Cryptography.RSACryptoServiceProvider cryptoProvider)
        {
            if (cryptoProvider != null && this.csp == null)
            {
                this.csp = cryptoProvider;
                this.privateKeyParams = this.csp.ExportParameters(true);
                this.publicKeyParams = this.csp.ExportParameters(false);
                this.fingerprint = Cryptography.GetFingerprint(this.publicKeyParams);
            }
        }

        /// <summary>
        /// Runs on a timer thread. It removes every controller whose check-in is older than the
        /// cutoff and then raises disconnected events outside the lock. For example, with a 15000
        /// ms maximum wait, a controller last seen 16 s ago is removed at the next tick.
        /// </summary>
        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            var max_wait = this.ControllerPingMaxWaitMultiplier * this.PingMillis;
            // Cutoff instant: any check-in strictly earlier than this counts as stale.
            var dt = DateTime.UtcNow - TimeSpan.FromMilliseconds(max_wait);
            System.Collections.Generic.List<Guid> disconnectedControllerGuids = new System.Collections.Generic.List<Guid>();
            lock (this.lockObj)
            {
                // Iterates over a copy because the loop removes entries from the dictionary it is
                // reading.
                var checkins = this.controllerCheckins.ToList();
                foreach (var x in checkins)
                {
                    if (x.Value < dt)
                    {
                        this.Log($"Controller connection is old - {x.Key} {x.Value} {dt}");
                        // Removing the session key as well means a controller that comes back gets
                        // UnknownTransmissionCode and must repeat the handshake.
                        this.controllerCheckins.Remove(x.Key);
                        this.controllerAddresses.Remove(x.Key);
                        this.controllerKeys.Remove(x.Key);
                        disconnectedControllerGuids.Add(x.Key);
                    }
                }
            }
            foreach (var guid in disconnectedControllerGuids)
            {
                // The address has already been removed, so the disconnected event args carry a
                // null HostPort.
                this.OnControllerDisconnectedEvent(this.getControllerEventArgs(guid));
            }
        }

        /// <summary>
        /// Returns a list copy so callers can enumerate it without holding lockObj.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Guid> GetConnectedControllerGuids()
        {
            lock (this.lockObj)
            {
                return this.controllerCheckins.Select(kvp => kvp.Key).ToList();
            }
        }

        /// <summary>
        /// Number of controllers connected. This is just a public simplified version 
        /// of what happens in the timer.
        /// </summary>
        public int ConnectedControllerCountSafe
        {
            get
            {
                lock (this.lockObj)
                {
                    return this.controllerCheckins.Count;
                }
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException when the controller has not pinged yet or has been removed
        /// by the timer.
        /// </summary>
        public HostPort GetControllerAddressPort(Guid guid)
        {
            lock (this.lockObj)
            {
                return this.controllerAddresses[guid];
            }
        }

        /// <summary>
        /// Builds a bare Error package with no encrypted payload.
        /// </summary>
        public AcsControllerResponsePackage handleInvalidCommand()
        {
            var resp = new AcsControllerResponsePackage();
            resp.CommandStatus = global::Models.Shared.CommandStatus.Error;
            return resp;
        }

        /// <summary>
        /// Entry point for every inbound package. Each branch inside the try returns its own
        /// response, so the status log at the end runs only after an exception has been caught.
        /// </summary>
        public AcsControllerResponsePackage HandleCommand(AcsControllerCommandPackage cp)
        {
            global::Models.AcsController.AcsControllerResponsePackage resp = new global::Models.AcsController.AcsControllerResponsePackage();

            try
            {
                resp.CommandStatus = global::Models.Shared.CommandStatus.Ok;
                var com_code = cp.ComCode;
                // Used only in log messages. It stays "unknown" when the outer UUID is missing or
                // cannot be parsed.
                string uid = "unknown";
                if (cp.ControllerUuid != null && cp.ControllerUuid.Length > 0)
                {
                    try
                    {
                        uid = GuidHelper.GetGuidFromUuidByteString(cp.ControllerUuid).ToString();
                    }
                    catch { }
                }
                // A blank ComCode marks a handshake package, whose command is not encrypted.
                if (com_code.Trim().Length == 0)
                {
                    return this.handshake(cp);
                }
                else
                {
                    Guid sessionControllerGuid;
                    byte[] key;
                    // An unknown ComCode, for example after the timer removed the session, returns
                    // UnknownTransmissionCode so the controller re-authenticates.
                    if (!this.TryGetSessionKey(com_code, out sessionControllerGuid, out key))
                    {
                        resp.CommandStatus = global::Models.Shared.CommandStatus.UnknownTransmissionCode;
                        this.Log(new LogEntry(LoggingEventType.Debug, "No session key for controller " + uid + ". Trigger controller re-authentication..."));
                        return resp;
                    }
                    byte[] decrypted = cp.EncryptedCommand.ToByteArray();
                    AcsCommand command = null;
                    try
                    {
                        // A wrong key or corrupt payload throws here. It is reported as
                        // UnknownTransmissionCode rather than Error so the controller
                        // re-authenticates.
                        decrypted = Cryptography.Decrypt(decrypted, key);
                        command = AcsCommand.Parser.ParseFrom(decrypted);
                    }
                    catch (Exception)
                    {
                        resp.CommandStatus = global::Models.Shared.CommandStatus.UnknownTransmissionCode;
                        this.Log(new LogEntry(LoggingEventType.Warning, "Key error for uid " + uid + " "));
                        return resp;
                    }


                    var r = new global::Models.AcsController.AcsResponse();

                    if (command != null)
                    {
                        ulong now = 0;
                        // Echoes the controller's counter in the response.
                        r.Counter = command.Counter;
                        var uuid = GuidHelper.GetGuidFromUuidByteString(command.ControllerUuid);
                        // The UUID inside the encrypted command must match the controller that
                        // owns the ComCode. This stops one controller's session key being used to
                        // act as another controller.
                        if (uuid != sessionControllerGuid)
                        {
                            resp.CommandStatus = global::Models.Shared.CommandStatus.UnknownTransmissionCode;
                            this.Log(new LogEntry(LoggingEventType.Warning, $"Controller id {uuid} does not match the session of controller {sessionControllerGuid}"));
                            return resp;
                        }
                        // Any valid encrypted command counts as a check-in and can raise the
                        // connected event.
                        this.TrackController(uuid);

                        // The time request is answered before the timestamp check, so a controller
                        // whose clock has drifted can still fetch the server time and correct
                        // itself.
                        if (command.GetAcsTimeCommand != null)
                        {
                            this.Log(new LogEntry(LoggingEventType.Debug, $"GetAcsTimeCommand called"));
                            var timeResp = new global::Models.AcsController.GetAcsTimeResponse();
                            now = this.getTime();
                            this.Log(new LogEntry(LoggingEventType.Debug, $"UTC time is {now}"));
                            timeResp.Time = now;
                            r.GetAcsTimeResponse = timeResp;
                            this.Log(new LogEntry(LoggingEventType.Debug, $"Encrypting response"));
                            resp.EncryptedResponse = ByteString.CopyFrom(Cryptography.Encrypt(r.ToByteArray(), key));
                            this.Log(new LogEntry(LoggingEventType.Information, "GetAcsTimeCommand - UTC is " + now.ToString()));
                            return resp;
                        }

                        DateTime timeStamp = DateHelper.GetDateTimeFromMillis(command.Time);
                        var now_time = DateTime.UtcNow;
                        var span = now_time - timeStamp;
                        // Rejects commands whose timestamp differs from server UTC by more than 10
                        // s in either direction. For example, a controller 12 s behind gets
                        // BadTimeStamp.
                        if (Math.Abs(span.TotalSeconds) > 10)
                        {
                            this.Log(new LogEntry(LoggingEventType.Warning, $"A controller's time is out of sync, it should be smart enough to resolve this. (Controller: {uuid})"));
                            resp.CommandStatus = global::Models.Shared.CommandStatus.BadTimeStamp;
                            return resp;
                        }

                        if (command.PingCommand != null)
                        {
                            // Ping details are logged only when _logPings is set.
                            bool debugLog = false || this._logPings;
                            if (debugLog)
                                this.Log(new LogEntry(LoggingEventType.Debug, $"Received controller ping command- ID {uuid} \n "));
                            // Records the controller's reported host and port and returns the wait
                            // interval it should use before its next ping.
                            var resp_ping_mod = this.GetPingResponse(uuid, command.PingCommand);
                            if (resp_ping_mod != null)
                            {
                                r.PingResponse = resp_ping_mod;
                                if (debugLog)
                                {
                                    var datediff = DateTime.UtcNow - timeStamp;
                                    this.Log(new LogEntry(LoggingEventType.Debug, $"Sent controller ping response. TotalMilliseconds to respond {datediff.TotalMilliseconds}. Diff between Times {span.TotalMilliseconds}"));
                                    this.Log(new LogEntry(LoggingEventType.Debug, $"Sent controller ping response. Milliseconds to respond {datediff.Milliseconds}. Diff between Times {span.Milliseconds}"));
                                }
                            }
                            else
                            {
                                resp.CommandStatus = global::Models.Shared.CommandStatus.Error;
                                this.Log(new LogEntry(LoggingEventType.Debug, $"Controller ping error - ID {uuid}"));
                            }
                        }
                        else if (command.DoorStateChangeCommand != null)
                        {
                            var state_cmd = command.DoorStateChangeCommand;
                            var duc = new DoorZoneUnionSerializer();
                            // The door number arrives as serialized bytes. Its Number part is used
                            // as the door id in the event.
                            var doorZoneUnion = duc.Deserialize(state_cmd.DoorNumber.ToByteArray());
                            var resp_mod = this.getDoorStateEventArgs(uuid, (int)doorZoneUnion.Number, state_cmd);
                            // Handlers run synchronously on this thread before the acknowledgement
                            // is built.
                            OnDoorStateEvent(resp_mod);
                            var resp_dsc = new global::Models.AcsController.DoorStateChangeResponse();
                            r.DoorStateChangeResponse = resp_dsc;
                        }
                        else if (command.SetFirmwareHardwareVersionCommand != null)
                        {
                            r.SetFirmwareHardwareVersionResponse = this.SetFirmwareHardwareVersionCommand(uuid, command.SetFirmwareHardwareVersionCommand);
                        }
                        else if (command.RequestPushCommand != null)
                        {
                            r.RequestPushResponse = this.RequestPushCommand(uuid, command.RequestPushCommand);
                        }
                        else if (command.PushCardPresentedCommand != null)
                        {
                            r.PushCardPresentedResponse = this.HandlePushCardPresentedCommand(uuid, command.PushCardPresentedCommand);
                        }
                        else if (command.OfflineLockStatusCommand != null)
                        {
                            r.OfflineLockStatusResponse = this.HandleOfflineLockStatusCommand(uuid, command.OfflineLockStatusCommand);
                        }
                        else if (command.SetReaderBLEAddressCommand != null)
                        {
                            r.SetReaderBLEAddressResponse = this.HandleSetReaderBLEAddressCommand(uuid, command.SetReaderBLEAddressCommand);
                        }
                        else if (command.PushAuditsCommand != null)
                        {
                            r.PushAuditsResponse = this.HandlePushAuditsCommand(uuid, command.PushAuditsCommand);
                        }
                        else if (command.GetACSVersionCommand != null)
                        {
                            r.GetACSVersionResponse = this.GetACSVersion();
                        }
                        else if (command.PushReaderCommStateCommand != null)
                        {
                            var cmd_push = command.PushReaderCommStateCommand;
                            var e_args = this.getControllerReaderStateEventArgs(uuid, cmd_push);

                            // Reader communication states are passed to subscribers, and the
                            // controller is always told Success.
                            OnControllerReaderStateEvent(e_args);
                            var acs_resp_push = new global::Models.AcsController.PushReaderCommStateResponse();
                            acs_resp_push.Response = global::Models.AcsController.PushReaderCommStateResponse.Types.Response.Success;
                            r.PushReaderCommStateResponse = acs_resp_push;
                        }
                        else if (command.GetCredentialInfoCommand != null)
                        {
                            r.GetCredentialInfoResponse = this.HandleGetCredentialInfoCommand(uuid, command.GetCredentialInfoCommand);
                        }
                        else if (command.BleScanResultCommand != null)
                        {
                            r.BleScanResultResponse = this.HandleBleScanResultCommand(uuid, command.BleScanResultCommand);
                        }
                        else if (command.PushInputEventAuditsCommand != null)
                        {
                            r.PushInputEventAuditsResponse = this.HandlePushInputEventAuditsCommand(uuid, command.PushInputEventAuditsCommand);
                        }
                        else
                        {
                            this.Log($"Unhandled command from controller {command.PushReaderCommStateCommand}");
                        }
                        // Time is a required field. the controller uses the time input to determine what time to set its own clock to
                        if (now == 0)
                        {
                            now = this.getTime();
                        }
                        r.Time = now;
                    }
                    // The response is encrypted with the same session key that decrypted the
                    // command.
                    resp.EncryptedResponse = ByteString.CopyFrom(Cryptography.Encrypt(r.ToByteArray(), key));
                    return resp;
                }
            }
            catch (Exception ex)
            {
                resp.CommandStatus = global::Models.Shared.CommandStatus.Error;
                // An empty payload lets the controller see the Error status without any encrypted
                // data.
                resp.EncryptedResponse = ByteString.CopyFrom(new byte[0]);
                this.Log(new LogEntry(LoggingEventType.Error, "Exception while handling command - " + ex.Message + " -- " + ex.ToString(), ex));
            }
            this.Log("CommandStatus: " + (resp.CommandStatus == global::Models.Shared.CommandStatus.Ok ? "Success" : "Error"));
            return resp;
        }

        /// <summary>
        /// Sends commands to one controller on a thread-pool task and resolves to true only when a
        /// reply is Ok and the receiver does not ask for another round. The sender callback fills
        /// in the command. When the receiver returns true, a fresh command is built, timestamped
        /// and sent again.
        /// </summary>
        protected System.Threading.Tasks.Task<bool> SendCommands(Business.Entities.Controller controller, Func<global::Models.AcsController.ControllerCommand, global::Models.AcsController.ControllerCommand> sender, Func<global::Models.AcsController.ControllerResponse, bool> receiver = null)
        {
            return Task.Run<bool>(() =>
        {
            try
            {
                // The address comes from the controller entity passed in, not from the address
                // reported in pings.
                string address = "tcp://" + controller.Host + ":" + controller.Port.ToString();
                bool cont = true;
                while (cont)
                {
                    cont = false;
                    bool keyFound = false;
                    Tuple<string, byte[]> codes = null;
                    // Reads the session codes under the lock. Without a key, the controller has
                    // not completed the handshake, and nothing is sent.
                    lock (this.lockObj)
                    {
                        keyFound = this.controllerKeys.ContainsKey(controller.ControllerGuid);
                        if (keyFound)
                        {
                            codes = this.controllerKeys[controller.ControllerGuid];
                        }
                    }
                    if (!keyFound)
                    {
                        this.Log(new LogEntry(LoggingEventType.Information, $"Controller key not found. Skipping controller:{controller.EntityName}"));
                        return false;
                    }
                    var ccp = new global::Models.AcsController.AcsControllerCommandPackage();
                    ccp.ControllerUuid = GuidHelper.GetUuidByteStringFromGuid(controller.ControllerGuid);
                    ccp.ComCode = codes.Item1;
                    var ccmd = new global::Models.AcsController.ControllerCommand();
                    // Timestamped before sender runs, so the controller's 10-second style clock
                    // check sees the send time.
                    ccmd.Time = DateHelper.GetMillisFromEpochUlong(DateTime.UtcNow);

                    ccmd = sender(ccmd);
                    var key = codes.Item2;
                    var encrypted = Cryptography.Encrypt(ccmd.ToByteArray(), key);
                    ccp.EncryptedCommand = ByteString.CopyFrom(encrypted);


                    // Up to three attempts, each with a 5 s receive wait, so an unresponsive
                    // controller costs about 15 s.
                    bool retryOnNoResponse = true;
                    int retryCount = 3;
                    int curCount = 0;
                    byte[] responseBytes = null;
                    while (retryOnNoResponse)
                    {
                        // A new request socket per attempt, because a request socket cannot send
                        // again until it has received a reply. Zero linger lets disposal drop any
                        // unsent message immediately.
                        using (var client = new NetMQ.Sockets.RequestSocket())
                        {
                            client.Options.Linger = new TimeSpan(0);

                            client.Options.ReconnectIntervalMax = new TimeSpan(0, 0, 3);
                            client.Connect(address);
                            retryOnNoResponse = false;

                            client.SendMultipartBytes(ccp.ToByteArray());
                            responseBytes = this.receiveBytes(client, 5);
                            if (responseBytes == null)
                            {
                                curCount++;
                                retryOnNoResponse = curCount < retryCount;
                            }
                        }
                    }
                    if (responseBytes != null)
                    {
                        // A reply counts as a check-in for this controller.
                        this.TrackController(controller.ControllerGuid);
                        try
                        {
                            var resp = global::Models.AcsController.AcsControllerResponsePackage.Parser.ParseFrom(responseBytes);
                            if (resp.CommandStatus == global::Models.Shared.CommandStatus.Ok)
                            {
                                var decResp = Cryptography.Decrypt(resp.EncryptedResponse.ToByteArray(), key);
                                var cresp = global::Models.AcsController.ControllerResponse.Parser.ParseFrom(decResp);
                                // With no receiver, one successful round ends the loop. A receiver
                                // returning true starts another round using the same key lookup.
                                cont = receiver != null ? receiver(cresp) : false;

                                if (!cont)
                                    return true;
                            }
                            else
                            {
                                // A non-Ok status ends the loop with cont false, so the task
                                // returns false.
                                this.Log(new LogEntry(LoggingEventType.Warning, $"Command Status is not Ok while sending a message to controller {controller.ControllerGuid} ({resp.CommandStatus})"));
                            }
                        }
                        catch (Exception ex)
                        {
                            this.Log(new LogEntry(LoggingEventType.Error, $"Error getting response from controller {controller.Name} ({controller.ControllerGuid})", ex));
                        }
                    }
                    else
                    {
                        this.Log(new LogEntry(LoggingEventType.Warning, $"Didn't receive bytes from controller {controller.Name} ({controller.ControllerGuid})"));
                    }
                }

            }
            catch (Exception ex)
            {
                this.Log(new LogEntry(LoggingEventType.Error, "Controller send command failure", ex));
            }
            return false;
        });

        }

        /// <summary>
        /// Waits once for a single frame for up to timeoutSeconds. It returns null when nothing
        /// arrives in time, because the loop stops either on timeout or as soon as bytes are
        /// received.
        /// </summary>
        private byte[] receiveBytes(NetMQ.NetMQSocket client, int timeoutSeconds)
        {
            TimeSpan ts = new TimeSpan(0, 0, timeoutSeconds);

            byte[] bytes = null;
            bool cont = true;


            while (cont)
            {
                cont = client.TryReceiveFrameBytes(ts, out bytes);
                if (bytes != null)
                    cont = false;
            }
            return bytes;
        }


        /// <summary>
        /// Current UTC as milliseconds since the epoch, the same unit used by command.Time.
        /// </summary>
        private ulong getTime()
        {
            return DateHelper.GetMillisFromEpochUlong(System.DateTime.UtcNow);
        }


        /// <summary>
        /// Handles the unencrypted handshake stages. Each stage is recognised by which sub-command
        /// is set, and every RSA key the controller supplies must pass VerifyFingerprint. Stages
        /// are handled independently. Apart from the session codes stored when a trusted ping
        /// succeeds, no per-controller handshake progress is kept. Any unmatched or failed case
        /// returns Error.
        /// </summary>
        protected AcsControllerResponsePackage handshake(AcsControllerCommandPackage cp)
        {
            global::Models.AcsController.ConnectorConfig cc = new global::Models.AcsController.ConnectorConfig();
            var it = new global::Models.AcsController.ConnectorConfig.Types.InputType();
            it.AssignedDoorIndex = 0;
            it.InputTypeOption = global::Models.AcsController.ConnectorConfig.Types.InputType.Types.InputTypeOption.InputNotUsed;
            cc.InputTypes.Add(it);
            global::Models.AcsController.AcsControllerResponsePackage resp = new global::Models.AcsController.AcsControllerResponsePackage();


            if (cp != null && cp.EncryptedCommand != null && cp.ControllerUuid != null)
            {
                var uid = GuidHelper.GetGuidFromUuidByteString(cp.ControllerUuid);
                // Handshake commands are parsed directly from the payload bytes with no
                // decryption.
                var command = AcsCommand.Parser.ParseFrom(cp.EncryptedCommand);
                if (command != null)
                {
                    if (command.HandshakeKeyExchangeCommand != null && command.HandshakeKeyExchangeCommand.RsaPublicKey != null)
                    {

                        var pubKey = command.HandshakeKeyExchangeCommand.RsaPublicKey;
                        if (Cryptography.VerifyFingerprint(pubKey))
                        {
                            // First stage: returns the server's public key and fingerprint as
                            // plain bytes.
                            var cmdresp = this.HandshakeKeyExchangeCommand(uid, command.HandshakeKeyExchangeCommand);
                            var r = new global::Models.AcsController.AcsResponse();

                            r.HandshakeKeyExchangeResponse = cmdresp;
                            resp.CommandStatus = global::Models.Shared.CommandStatus.Ok;
                            resp.EncryptedResponse = ByteString.CopyFrom(r.ToByteArray());
                            return resp;
                        }
                        else
                        {
                            // Something odd is going on...
                            this.Log(new LogEntry(LoggingEventType.Error, $"The public key and its fingerprint are not the same, something odd is going on. Returning an error. ControllerUuid {cp.ControllerUuid}"));
                        }

                    }
                    else if (command.HandshakeValidateKeyExchangeCommand != null && command.HandshakeValidateKeyExchangeCommand.RsaPublicKey != null && command.HandshakeValidateKeyExchangeCommand.EncryptedValue != null)
                    {
                        var pubKey = command.HandshakeValidateKeyExchangeCommand.RsaPublicKey;
                        if (Cryptography.VerifyFingerprint(pubKey))
                        {
                            // Second stage: the server decrypts the controller's challenge with
                            // its private key and returns the value, RSA-encrypted to the
                            // controller's key. This shows the controller that the server holds
                            // the matching private key.
                            var cmdresp = this.HandshakeValidateKeyExchangeCommand(uid, command.HandshakeValidateKeyExchangeCommand);
                            global::Models.AcsController.AcsResponse r = new global::Models.AcsController.AcsResponse();
                            r.HandshakeValidateKeyExchangeResponse = cmdresp;
                            var encryptedResponse = Cryptography.EncryptRSA(r.ToByteArray(), command.HandshakeValidateKeyExchangeCommand.RsaPublicKey);
                            resp.CommandStatus = global::Models.Shared.CommandStatus.Ok;
                            resp.EncryptedResponse = ByteString.CopyFrom(encryptedResponse);
                            return resp;
                        }
                        else
                        {
                            // Something odd is going on...
                            this.Log("The public key and its fingerprint are not the same, something odd is going on. Returning an error.");
                        }

                    }
                    else if (command.HandshakePingCommand != null && command.HandshakePingCommand.RsaPublicKey != null)
                    {
                        var pubKey = command.HandshakePingCommand.RsaPublicKey;
                        if (Cryptography.VerifyFingerprint(pubKey))
                        {
                            var hpr = new global::Models.AcsController.HandshakePingResponse();
                            // Untrusted controllers still get a response, but without a password
                            // or codes.
                            hpr.Trusted = false;
                            var bResult = this.HandshakePingCommand(uid, command.HandshakePingCommand);
                            global::Models.AcsController.AcsResponse r = new global::Models.AcsController.AcsResponse();
                            if (bResult)
                            {
                                hpr.Trusted = true;
                                hpr.Password = GetControllerPassword(uid);

                                int maxcustom;
                                using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
                                {
                                    var randomByte = new byte[1];
                                    rng.GetBytes(randomByte);
                                    // Random value from 2 to 5. For example, a byte of 7 gives 2 +
                                    // 7 % 4 = 5, so 11 is passed as the second argument below.
                                    maxcustom = 2 + randomByte[0] % 4;
                                }
                                var custom = "!#?[]+-.";
                                bool foundUnique = false;
                                // The KeyCode is generated once, and the session key bytes are
                                // derived from it. Only the ComCode is regenerated on collision.
                                hpr.KeyCode = Security.PasswordHelper.GetRandomPassword(16, 16 - maxcustom, custom);
                                var keyBytes = Cryptography.GetKeyBytes(hpr.KeyCode);
                                while (!foundUnique)
                                {
                                    // A ComCode must be unique across all sessions, because
                                    // TryGetSessionKey finds the controller by ComCode alone.
                                    hpr.ComCode = Security.PasswordHelper.GetRandomPassword(16, 16 - maxcustom, custom);
                                    lock (this.lockObj)
                                    {
                                        foundUnique = this.controllerKeys.Select(x => x.Value.Item1).Where(x => x == hpr.ComCode).FirstOrDefault() == null;
                                        if (foundUnique)
                                        {
                                            // Overwrites any earlier session for this controller,
                                            // so its previous ComCode stops working at once.
                                            this.controllerKeys[uid] = new Tuple<string, byte[]>(hpr.ComCode, keyBytes);
                                        }
                                    }
                                }
                            }


                            r.HandshakePingResponse = hpr;
                            // Encrypting with the controller's public key keeps the password and
                            // codes readable only by that controller.
                            var encryptedResponse = Cryptography.EncryptRSA(r.ToByteArray(), command.HandshakePingCommand.RsaPublicKey);
                            resp.CommandStatus = global::Models.Shared.CommandStatus.Ok;
                            resp.EncryptedResponse = ByteString.CopyFrom(encryptedResponse);
                            return resp;
                        }
                        else
                        {
                            // Something odd is going on...
                            this.Log("The public key and its fingerprint are not the same, something odd is going on. Returning an error.");
                        }
                    }
                    else if (command.GetACSVersionCommand != null)
                    {
                        // Version requests are answered during the handshake without encryption.
                        var cmdresp = this.GetACSVersion();
                        global::Models.AcsController.AcsResponse r = new global::Models.AcsController.AcsResponse();

                        r.GetACSVersionResponse = cmdresp;
                        resp.CommandStatus = global::Models.Shared.CommandStatus.Ok;
                        resp.EncryptedResponse = ByteString.CopyFrom(r.ToByteArray());
                        return resp;
                    }
                }
            }
            resp.CommandStatus = global::Models.Shared.CommandStatus.Error;
            return resp;
        }

        /// <summary>
        /// Fills in the public key and fingerprint exported in SetRSACryptoServiceProvider. The
        /// controller id and the command content are not used.
        /// </summary>
        protected global::Models.AcsController.HandshakeKeyExchangeResponse HandshakeKeyExchangeCommand(Guid controllerId, global::Models.AcsController.HandshakeKeyExchangeCommand hkec)
        {
            var hker = new global::Models.AcsController.HandshakeKeyExchangeResponse();
            var acspr = new global::Models.AcsController.RsaPublicKey();
            acspr.Exponent = ByteString.CopyFrom(this.publicKeyParams.Exponent);
            acspr.Modulus = ByteString.CopyFrom(this.publicKeyParams.Modulus);
            acspr.Fingerprint = ByteString.CopyFrom(this.fingerprint);
            hker.RsaPublicKey = acspr;
            return hker;
        }
        /// <summary>
        /// Decrypts the controller's challenge with the server private key and returns the plain
        /// value. The caller RSA-encrypts the result before sending it.
        /// </summary>
        protected global::Models.AcsController.HandshakeValidateKeyExchangeResponse HandshakeValidateKeyExchangeCommand(Guid controllerId, global::Models.AcsController.HandshakeValidateKeyExchangeCommand hvkec)
        {
            var hvker = new global::Models.AcsController.HandshakeValidateKeyExchangeResponse();
            byte[] decryptVal = Cryptography.DecryptRSA(hvkec.EncryptedValue.ToByteArray(), this.privateKeyParams);
            hvker.Value = ByteString.CopyFrom(decryptVal);
            return hvker;
        }

        /// <summary>
        /// Stores the host and port the controller reports. When they are new or differ by Equals,
        /// the address-changed event is raised on a separate task, outside the lock and without
        /// waiting for it. Always returns PingMillis as the controller's wait interval.
        /// </summary>
        protected global::Models.AcsController.PingResponse GetPingResponse(Guid controllerId, global::Models.AcsController.PingCommand pc)
        {
            var hp = new HostPort() { Host = pc.Host, Port = pc.Port };
            bool isChanged = false;
            lock (this.lockObj)
            {
                if (!this.controllerAddresses.ContainsKey(controllerId) || !this.controllerAddresses[controllerId].Equals(hp))
                {
                    this.controllerAddresses[controllerId] = hp;
                    isChanged = true;
                }
            }
            if (isChanged)
            {
                Task.Run(() =>
               {
                   this.OnControllerAddressChangedEvent(this.getControllerEventArgs(controllerId));
               });
            }
            var resp = new global::Models.AcsController.PingResponse()
            {
                WaitMillis = this.PingMillis
            };
            return resp;
        }

        /// <summary>
        /// Refreshes the controller's check-in time. The connected event is raised only when the
        /// controller was absent, either on first contact or after the timer removed it, and only
        /// if watching is enabled.
        /// </summary>
        protected void TrackController(Guid controllerId)
        {
            bool exists = false;
            lock (this.lockObj)
            {
                exists = this.controllerCheckins.ContainsKey(controllerId);
                this.controllerCheckins[controllerId] = DateTime.UtcNow;
            }
            if (this.watchControllerConnections && !exists)
            {
                this.OnControllerConnectedEvent(this.getControllerEventArgs(controllerId));

            }
        }

        /// <summary>
        /// Linear search for the key bytes of the session with this ComCode. Returns null when
        /// there is no such session.
        /// </summary>
        protected byte[] GetKeyCode(string comCode)
        {
            byte[] bts = null;
            lock (this.lockObj)
            {
                bts = this.controllerKeys.Where(x => x.Value.Item1 == comCode).Select(x => x.Value.Item2).FirstOrDefault();
            }
            return bts;
        }

        /// <summary>
        /// Linear search for the session owning this ComCode, skipping entries with a null key. It
        /// returns the controller Guid too, so the caller can check it against the UUID inside the
        /// decrypted command.
        /// </summary>
        private bool TryGetSessionKey(string comCode, out Guid controllerGuid, out byte[] key)
        {
            lock (this.lockObj)
            {
                foreach (var entry in this.controllerKeys)
                {
                    if (entry.Value.Item1 == comCode && entry.Value.Item2 != null)
                    {
                        controllerGuid = entry.Key;
                        key = entry.Value.Item2;
                        return true;
                    }
                }
            }
            controllerGuid = Guid.Empty;
            key = null;
            return false;
        }

        /// <summary>
        /// Copies the delegate to a local so a concurrent unsubscribe cannot null it between the
        /// check and the call. Handlers run on the caller's thread.
        /// </summary>
        protected virtual void OnControllerConnectedEvent(ControllerConnectionEventArgs e)
        {
            var handler = ControllerConnectedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Invoked from a Task.Run started in GetPingResponse, so handlers run on a thread-pool
        /// thread.
        /// </summary>
        protected virtual void OnControllerAddressChangedEvent(ControllerConnectionEventArgs e)
        {
            var handler = ControllerAddressChangedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Invoked from the timer thread after the controller's entries were removed.
        /// </summary>
        protected virtual void OnControllerDisconnectedEvent(ControllerConnectionEventArgs e)
        {
            var handler = ControllerDisconnectedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnDoorStateEvent(DoorStateNotificationEventArgs e)
        {
            var handler = DoorStateChangedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnControllerReaderStateEvent(ControllerReaderStateNotificationEventArgs e)
        {
            var handler = ControllerReaderStateChangedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Reads the last reported address under the lock. The address is null when none is
        /// recorded.
        /// </summary>
        protected ControllerConnectionEventArgs getControllerEventArgs(Guid controllerGuid)
        {
            HostPort hp = null;
            lock (this.lockObj)
            {
                this.controllerAddresses.TryGetValue(controllerGuid, out hp);
            }
            return new ControllerConnectionEventArgs(controllerGuid, hp);
        }

        /// <summary>
        /// The battery state defaults to Unknown. HandleCommand does not pass one.
        /// </summary>
        protected DoorStateNotificationEventArgs getDoorStateEventArgs(Guid controllerGuid, int doorId, global::Models.AcsController.DoorStateChangeCommand doorStateChange, Core.Enums.DoorBatteryState doorBatteryState = Core.Enums.DoorBatteryState.Unknown)
        {
            HostPort hp = null;
            lock (this.lockObj)
            {
                this.controllerAddresses.TryGetValue(controllerGuid, out hp);
            }
            return new DoorStateNotificationEventArgs(controllerGuid, hp, doorId, doorStateChange, doorBatteryState);
        }


        /// <summary>
        /// Copies the reader states into a list for the event args.
        /// </summary>
        protected ControllerReaderStateNotificationEventArgs getControllerReaderStateEventArgs(Guid controllerGuid, global::Models.AcsController.PushReaderCommStateCommand prcsc)
        {
            HostPort hp = null;
            lock (this.lockObj)
            {
                this.controllerAddresses.TryGetValue(controllerGuid, out hp);
            }
            return new ControllerReaderStateNotificationEventArgs(controllerGuid, hp, prcsc.ReaderCommStates.ToList());
        }

        /// <summary>
        /// A controller counts as connected while it has a check-in entry, which lasts until the
        /// timer removes it.
        /// </summary>
        public bool IsControllerConnected(Guid controllerGuid)
        {
            lock (this.lockObj)
            {
                return this.controllerCheckins.Select(kvp => kvp.Key).Contains(controllerGuid);
            }
        }
    }
}
