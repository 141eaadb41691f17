/*
 * Listens on a NetMQ actor thread for UDP beacons, parses their colon-separated text into a type,
 * port and status, and when a controller reports Good status and the manager allows it, opens a
 * TCP connection to that port and sends a protobuf package with this server's host and port. A key
 * derived from the controller certificate's public key lets a preconfig rebeacon with a matching
 * key set ConnectReBeacon, which opens responses for that address first. Separately, the manager's
 * watch callback triggers identify messages. Per-address counters and timestamp maps keep repeated
 * beacons from flooding the log.
 */
using Models.AcsController;
using NetMQ;
using NetMQ.Sockets;
using Sytaro.Communication.Common.Helpers;
using Sytaro.Communication.Logging;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Sytaro.Core.Common;
using Google.Protobuf;

namespace Sytaro.Communication.Common.Server.Beacon
{
	public class BeaconServer : ILoggable
    {
        #region Fields

        /// <summary>
        /// First frame of the two-frame message sent to the actor's shim for each dead node; the
        /// second frame is the node address.
        /// </summary>
        public const string RemovedNodeCommand = "RemovedNode";

        /// <summary>
        /// UDP port the beacon binds on all interfaces; read only inside RunActor.
        /// </summary>
        private readonly int m_broadcastPort;
        /// <summary>
        /// Together with m_port, this is the location advertised to controllers inside the AcsInfo
        /// command.
        /// </summary>
        private readonly string m_host;
        private readonly int m_port;

        /// <summary>
        /// Hex fingerprint of the certificate's public key; compared case-insensitively with the
        /// last field of a preconfig rebeacon.
        /// </summary>
        private string _key;

        private NetMQActor m_actor;
        private PublisherSocket m_publisher;
        private SubscriberSocket m_subscriber;
        private NetMQBeacon m_beacon;
        private NetMQPoller m_poller;
        private PairSocket m_shim;

        private static readonly string CONTROLLER_CERTIFICATE_NAME = "controller-communication-certificate";

        /// <summary>
        /// Static, so shared by every BeaconServer; reset to false at the start of each beacon and
        /// set true only by a key-matching rebeacon in GetSytaroBeaconMessage.
        /// </summary>
        public static bool ConnectReBeacon { get; private set; }

        /// <summary>
        /// Maps each node to its last-seen time; ClearDeadNodes removes entries older than
        /// m_deadNodeTimeout.
        /// </summary>
        private readonly Dictionary<NodeKey, DateTime> m_nodes;
        private readonly TimeSpan m_deadNodeTimeout = TimeSpan.FromSeconds(60);

        private string _beaconAddress;

        /// <summary>
        /// Beacons received per peer address; incremented before parsing so the first beacon reads
        /// 1, and removed on a key-matching five-field rebeacon so the next one from that address
        /// counts from 1 again.
        /// </summary>
        ConcurrentDictionary<string, int> beaconHistory = new ConcurrentDictionary<string, int>();

        #endregion Fields

        private IBeaconCommunicationManager _beaconManager;

        // Track last log time for each controller IP to avoid false "ghost controller" warnings
        private readonly Dictionary<string, DateTime> _controllerFoundLastLogTime = new Dictionary<string, DateTime>();
        /// <summary>
        /// Also throttles the per-address response log entries, which are kept in the same map
        /// under a ':response' suffix.
        /// </summary>
        private readonly TimeSpan _controllerFoundThrottleInterval = TimeSpan.FromMinutes(4); // Should be greater than beacon broadcast interval (3 mins)
        /// <summary>
        /// Checked on each Good beacon; response keys share the map and are pruned by the same
        /// pass.
        /// </summary>
        private readonly TimeSpan _controllerFoundCleanupInterval = TimeSpan.FromHours(1); // Remove entries older than 1 hour

        private BeaconServer(int broadcastPort, int port, string host, IBeaconCommunicationManager beaconManager)
        {
            // Set members here and use these values later in RunActor. Otherwise, all the async actor stuff makes some tests flaky
            // because of race conditions. Better safe, than sorry.
            m_broadcastPort = broadcastPort;
            m_host = host;
            m_port = port;
            _beaconManager = beaconManager;

            // Initialize member variables.
            m_nodes = new Dictionary<NodeKey, DateTime>();

            // NetMQActor.Create waits until RunActor signals the shim, so the sockets and poller
            // exist before the constructor continues.
            m_actor = NetMQActor.Create(RunActor);

            // Generate key based off the servers certificate. The ACS will be able to verify the 'signature' based on the service certificate.
            var cert = Certificates.CertificateManager.GetServerCertificate(CONTROLLER_CERTIFICATE_NAME);
            var privateKey = (System.Security.Cryptography.RSACryptoServiceProvider)cert.PrivateKey;
            // ExportParameters(false) exports only the public modulus and exponent, so the
            // fingerprint depends only on the public key.
            var prms = privateKey.ExportParameters(false);
            byte[] fingerprint = Cryptography.GetFingerprint(prms);

            // Set the key to remember for future rebeacons sent from the ACS. It must match this key to attempt to reconnect.
            _key = SerializationHelper.ByteArrayToHexString(fingerprint);

            // The callback runs on whatever thread the manager invokes it from and calls
            // SendIdentifyMessageToController synchronously; connect or send failures are not
            // caught here.
            _beaconManager.Watch(bi =>
            {
                if(_beaconManager.CanSendIdentifyTo(bi)) SendIdentifyMessageToController(bi.Address, bi.Port);
            });
        }

        #region Factory

        /// <summary>
        /// The constructor is private, so callers only receive the actor; disposing it sends the
        /// end message handled in OnShimReady.
        /// </summary>
        public static NetMQActor Create( int m_broadcastPort, int port, string host, IBeaconCommunicationManager beaconManager )
        {
            var server = new BeaconServer(m_broadcastPort, port, host, beaconManager);
            return server.m_actor;
        }

        #endregion Factory

        #region Actor

        /// <summary>
        /// Runs on the actor thread; the using blocks dispose the sockets once the poller stops,
        /// and any exception is logged and ends the actor.
        /// </summary>
        private void RunActor(PairSocket shim)
        {
            m_shim = shim;

            try
            {
                using (m_subscriber = new SubscriberSocket())
                using (m_publisher = new PublisherSocket())
                using (m_beacon = new NetMQBeacon())
                {
                    m_beacon.ConfigureAllInterfaces(m_broadcastPort);
                    // An empty prefix accepts every beacon; filtering happens in
                    // GetSytaroBeaconMessage.
                    m_beacon.Subscribe("");

                    // Register to the events of NetMQBeacon (notice you must do it after using ConfigureAllInterfaces or ConfigureBySubnetMask)
                    m_beacon.ReceiveReady += OnBeaconReady;

                    // Fires each second on the poller thread, so ClearDeadNodes never runs
                    // concurrently with OnBeaconReady.
                    var clearNodesTimer = new NetMQTimer(TimeSpan.FromSeconds(1));
                    clearNodesTimer.Elapsed += ClearDeadNodes;

                    m_shim.ReceiveReady += OnShimReady;

                    m_poller = new NetMQPoller { m_shim, m_subscriber, m_beacon, clearNodesTimer };

                    // Releases the waiting NetMQActor.Create; Run then blocks this thread until
                    // OnShimReady stops the poller.
                    m_shim.SignalOK();
                    m_poller.Run();
                }
            }
            catch (Exception e)
            {
                this.Log("Error while running actor : " + e.Message);
            }
        }

        private void ClearDeadNodes(object sender, NetMQTimerEventArgs e)
        {
            // ToArray builds the list before anything is removed, because removing from m_nodes
            // while enumerating it would throw; a node last seen 61 s ago is past the 60 s timeout
            // and is cleared.
            var deadNodes = m_nodes.Where(n => DateTime.Now > n.Value + m_deadNodeTimeout).Select(n => n.Key).ToArray();

            if(deadNodes.Any()) this.Log($"Dead nodes found. Count {deadNodes.Count()} ");

            foreach (var deadNode in deadNodes)
            {
                this.Log("Clearing dead node " + deadNode.Name);
                m_nodes.Remove(deadNode);
                m_publisher.Disconnect(deadNode.Address);
                // Tells the actor's owner which address was dropped, as a RemovedNode frame
                // followed by the address frame.
                m_shim.SendMoreFrame(RemovedNodeCommand).SendFrame(deadNode.Address);
            }
        }

        private void OnShimReady(object sender, NetMQSocketEventArgs e)
        {
            try
            {
                // Commands other than the end message are read and discarded.
                string command = m_shim.ReceiveFrameString();

                if (command == NetMQActor.EndShimMessage)
                {
                    // Stopping makes m_poller.Run in RunActor return, which disposes the sockets.
                    m_poller.Stop();
                    return;
                }
            }
            catch(Exception ex)
            {
                this.Log("Error at OnShimReady " + ex.Message);
            }
        }

        private void OnBeaconReady(object sender, NetMQBeaconEventArgs e)
        {
            try
            {
                var timeout = new TimeSpan(0, 0, 1);

                BeaconType beaconType;
                BeaconStatus beaconStatus;

                BeaconMessage bm;
                m_beacon.TryReceive(timeout, out bm);
                _beaconAddress = bm.PeerAddress;

                // Cleared before parsing so a flag left by an earlier beacon cannot authorise this
                // one.
                ConnectReBeacon = false;

                // Shouldn't be necessary but reset in case any other threads are accessing this. We want a clean slate every time we get a beacon from a new IP address.
                var count = beaconHistory.AddOrUpdate(_beaconAddress, 1, (key, oldValue) => oldValue + 1);

                int port;
                // A false result covers malformed text, other prefixes and a key-mismatched
                // seven-field rebeacon; none of these reach the manager.
                if(!GetSytaroBeaconMessage(bm, out beaconType, out port, out beaconStatus))
                {
                    return; //In this case we haven't added it to the list.
                }
                else
                { // Controller did respond.
                    // Only a Good status with a parsed port leads to a response; any other status
                    // with a port goes to the else branch below.
                    if (port != 0 && beaconStatus == BeaconStatus.Good)
                    {
                        // Check if we should log this controller found message (avoid false "ghost controller" warnings)
                        string controllerKey = string.Format("{0}:{1}", _beaconAddress, port);
                        bool shouldLog = false;
                        DateTime currentTime = DateTime.UtcNow;

                        lock (_controllerFoundLastLogTime)
                        {
                            // Cleanup old entries first
                            CleanupOldControllerFoundEntries(currentTime);
                            
                            // Logs the first sighting and then at most once per 4 minutes for each
                            // address and port; a controller beaconing every 3 minutes is logged
                            // at minutes 0, 6, 12 and so on.
                            if (!_controllerFoundLastLogTime.TryGetValue(controllerKey, out DateTime lastLogTime) ||
                                (currentTime - lastLogTime) >= _controllerFoundThrottleInterval)
                            {
                                shouldLog = true;
                                _controllerFoundLastLogTime[controllerKey] = currentTime;
                            }
                        }

                        if (shouldLog)
                        {
                            this.Log(string.Format("Found a Controller at {0}:{1}", _beaconAddress, port));
                        }

                        // Keeps only the part of the peer address before the first ':', used as
                        // the IP for the MAC lookup, the socket and the manager.
                        var address = _beaconAddress.Split(':')[0];
                        var beaconInfo = new BeaconInfo(){ BeaconType = beaconType, Address = address, Port = port, BeaconStatus = beaconStatus };

                        try{
                            // A failed lookup leaves MACAddress unset and does not stop the
                            // response.
                            beaconInfo.MACAddress = NetworkHelper.PingDeviceForMacAddressString(address).Replace("-",":");
                        }
                        catch(Exception){}

                        // A key-matching rebeacon opens responses for this address before the
                        // permission check below.
                        if(ConnectReBeacon)
                        {
                            _beaconManager.AllowResponseForAddress(beaconInfo.Address);
                        }

                        // When refused, the method ends without contacting the controller.
                        if (_beaconManager.CanSendResponseTo(beaconInfo))
                        {
                            // if we receive a ReBeacon from the ACS we need to first send it our new IP and port before establishing the connection.

                            // Check for response message throttling
                            string responseKey = string.Format("{0}:{1}:response", address, port);
                            bool shouldLogResponse = false;

                            // The ':response' suffix makes these log entries throttle apart from
                            // the found message above, on the same 4-minute interval.
                            lock (_controllerFoundLastLogTime)
                            {
                                if (!_controllerFoundLastLogTime.TryGetValue(responseKey, out DateTime lastResponseLogTime) ||
                                    (currentTime - lastResponseLogTime) >= _controllerFoundThrottleInterval)
                                {
                                    shouldLogResponse = true;
                                    _controllerFoundLastLogTime[responseKey] = currentTime;
                                }
                            }

                            if (shouldLogResponse)
                            {
                                this.Log(string.Format("Found a Controller at {0}:{1} and  we're sending it our location", address, port));
                            }

                            var formatedMessage = "tcp://" + address + ":" + port;

                            // Connect and Send are synchronous and block the poller thread until
                            // they finish; failures fall to the outer catch and are logged.
                            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                            {
                                IPAddress serverAddr = IPAddress.Parse(address);
                                IPEndPoint endPoint = new IPEndPoint(serverAddr, port);
                                socket.Connect(endPoint);

                                // The package carries m_host and m_port, so the controller learns
                                // where to connect.
                                byte[] data = GetAcsInfoMessageByteArray();
                                socket.Send(data);
                                var localEndPoint = ((IPEndPoint)socket.LocalEndPoint).Address;

                                this.Log(string.Format("Location sent to {0}:{1}", address, port));

                                return;
                            }
                        }
                    }
                    else if(port != 0)
                    { // Controller didn't repsond
                        var address = _beaconAddress.Split(':')[0];
                        var beaconInfo = new BeaconInfo(){ BeaconType = beaconType, Address = address, Port = port, BeaconStatus = beaconStatus };

                        // Here the call hands the non-Good beacon, such as a key mismatch, to the
                        // manager, and its answer is not used.
                        _beaconManager.CanSendResponseTo(beaconInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                this.Log("Error at OnBeaconReady " + ex.Message);
            }

        }
        /// <summary>
        /// Runs under the _controllerFoundLastLogTime lock taken in OnBeaconReady; keys are
        /// collected first because removing while iterating the Dictionary would throw. An entry
        /// logged 61 minutes ago exceeds the 1-hour interval and is dropped.
        /// </summary>
        private void CleanupOldControllerFoundEntries(DateTime currentTime)
        {
            // Remove entries older than cleanup interval to prevent memory leaks
            var keysToRemove = new List<string>();

            foreach (var kvp in _controllerFoundLastLogTime)
            {
                if ((currentTime - kvp.Value) > _controllerFoundCleanupInterval)
                {
                    keysToRemove.Add(kvp.Key);
                }
            }

            foreach (var key in keysToRemove)
            {
                _controllerFoundLastLogTime.Remove(key);
            }
        }

        /// <summary>
        /// Has no try block, so connection or send errors propagate to the caller, such as the
        /// Watch callback in the constructor.
        /// </summary>
        public void SendIdentifyMessageToController(string address, int port)
        {
            this.Log($"We're sending an identify command to a Controller at {address}:{port} ");

            var formatedMessage = "tcp://" + address + ":" + port;

            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                IPAddress serverAddr = IPAddress.Parse(address);
                IPEndPoint endPoint = new IPEndPoint(serverAddr, port);
                socket.Connect(endPoint);

                byte[] data = GetAvCommandMessageByteArray();
                socket.Send(data);
                var localEndPoint = ((IPEndPoint)socket.LocalEndPoint).Address;

                // The local address is the interface the OS chose for this connection.
                this.Log(string.Format("Identify sent to {0} from {1}", address, localEndPoint));

                return;
            }
        }

        /// <summary>
        /// Splits on each ':' character with empty entries removed, so '::' separators give fields
        /// such as prox, ctrlr, port, kind, value. Five fields carry a preconfig key or a status,
        /// seven carry a status followed by preconfig and a key, and any other count is read as a
        /// plain type and port. Returns false with Unknown and 0 when nothing matches or parsing
        /// throws, for example on a non-numeric port.
        /// </summary>
        private bool GetSytaroBeaconMessage(BeaconMessage message, out BeaconType beaconType, out int port, out BeaconStatus beaconStatus)
        {
            // Successful outputs keep Good unless a branch sets another status.
            beaconStatus = BeaconStatus.Good; // Lots of default "good" returns below.

            try
            {
                string[] splitMessage = message.String.Split("::".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                // Reads the count OnBeaconReady just incremented, so the first beacon from an
                // address sees 1.
                int count = beaconHistory.GetOrAdd(_beaconAddress, 1);

                if (count == 1)
                    this.Log(new LogEntry(LoggingEventType.Audit, "new UDP Broadcast Detected...", null));

                if (splitMessage.Length == 5)
                {
                    if (string.Equals(splitMessage[3], "preconfig"))
                    {
                        // Logs the first rebeacon and then every 100th, at counts 1, 100, 200 and
                        // so on.
                        if (count == 1)
                        {
                            this.Log(string.Format("Receiving a new ReBeacon from controller @ {0}", _beaconAddress));
                        }
                        else if (count % 100 == 0)
                        {
                            this.Log(string.Format("Still receiving ReBeacons from controller @ {0} - Count {1}", _beaconAddress, count));
                        }
                        // A null key never matches; case is ignored because the key is hex.
                        if (_key != null && string.Equals(_key, splitMessage[4], StringComparison.OrdinalIgnoreCase))
                        {
                            this.Log(string.Format("Key match, reconnecting to controller...", count));
                            if (message.String.Contains(BeaconShared.SYTARO_BEACON_KEY))
                            {
                                if (splitMessage[0] == BeaconShared.SYTARO_BEACON_KEY)
                                {
                                    beaconType = GetBeaconTypeFromMessageKey(splitMessage[1]);
                                    port = Convert.ToInt32(splitMessage[2]);

                                    ConnectReBeacon = true; // Voila Don't forget to reset this very key bit

                                    // Removing the counter makes the next rebeacon from this
                                    // address log as new.
                                    beaconHistory.TryRemove(_beaconAddress, out count);

                                    return true;
                                }
                            }
                        }
                        else
                        {
                            // Mismatches log the first and every 20th, at counts 1, 20, 40 and so
                            // on.
                            if (count == 1)
                            {
                                this.Log(string.Format("Key mismatch from controller @ {0}", _beaconAddress));
                            }
                            else if (count % 20 == 0)
                            {
                                this.Log(string.Format("Still receiving key mismatch from controller @ {0} - Count {1}", _beaconAddress, count));
                            }

                            ConnectReBeacon = false;

                            if (message.String.Contains(BeaconShared.SYTARO_BEACON_KEY))
                            {
                                if (splitMessage[0] == BeaconShared.SYTARO_BEACON_KEY)
                                {
                                    beaconType = GetBeaconTypeFromMessageKey(splitMessage[1]);
                                    port = Convert.ToInt32(splitMessage[2]);

                                    // Still returns true, so OnBeaconReady passes this beacon to
                                    // the manager as KeyMismatch instead of responding.
                                    beaconStatus = BeaconStatus.KeyMismatch;

                                    return true;
                                }
                            }
                        }
                    }
                    else if (string.Equals(splitMessage[3], "status"))
                    {
                        if (message.String.Contains(BeaconShared.SYTARO_BEACON_KEY))
                        {
                            if (splitMessage[0] == BeaconShared.SYTARO_BEACON_KEY)
                            {
                                beaconType = GetBeaconTypeFromMessageKey(splitMessage[1]);
                                port = Convert.ToInt32(splitMessage[2]);

                                // The status comes from the fifth field; anything other than good
                                // keeps OnBeaconReady from responding.
                                beaconStatus = GetBeaconStatusTypeFromMessageKey(splitMessage[4]);
                                this.Log(string.Format("Recieved a status code from controller @ {0}: {1}", _beaconAddress, splitMessage[4]));
                                if (BeaconStatus.ACSUnreachable == beaconStatus)
                                {
                                    this.Log(string.Format("Controller @ {0} cannot reach us! Potential firewall issue?", _beaconAddress));
                                }

                                return true;
                            }
                        }
                    }
                }
                else if (splitMessage.Length == 7)
                {
                    // Seven fields combine a status with a preconfig key; only a key match returns
                    // true, with both the status and ConnectReBeacon set.
                    if (string.Equals(splitMessage[3], "status"))
                    {
                        if (string.Equals(splitMessage[5], "preconfig"))
                        {
                            this.Log(string.Format("Receiving a ReBeacon from controller @ {0}", _beaconAddress));
                            if (_key != null && string.Equals(_key, splitMessage[6], StringComparison.OrdinalIgnoreCase))
                            {
                                this.Log(string.Format("Key match, reconnecting to controller...", count));
                                if (message.String.Contains(BeaconShared.SYTARO_BEACON_KEY))
                                {
                                    if (splitMessage[0] == BeaconShared.SYTARO_BEACON_KEY)
                                    {
                                        beaconType = GetBeaconTypeFromMessageKey(splitMessage[1]);
                                        port = Convert.ToInt32(splitMessage[2]);
                                        ConnectReBeacon = true; // Voila Don't forget to reset this very key bit

                                        beaconStatus = GetBeaconStatusTypeFromMessageKey(splitMessage[4]);
                                        this.Log(string.Format("Recieved a status code from controller @ {0}: {1}", _beaconAddress, splitMessage[4]));
                                        if (BeaconStatus.ACSUnreachable == beaconStatus)
                                        {
                                            this.Log(string.Format("Controller @ {0} cannot reach us! Potential firewall issue?", _beaconAddress));
                                        }

                                        return true;
                                    }
                                }
                            }
                            else
                            {
                                if (count == 1)
                                {
                                    this.Log(string.Format("Received new ReBeacon from controller @ {0}", _beaconAddress));
                                }
                                else if (count % 20 == 0)
                                {
                                    this.Log(string.Format("Still receiving ReBeacons from controller @ {0} - Count {1}", _beaconAddress, count));
                                }

                                // A mismatch here falls through to the false return, so the beacon
                                // is dropped without reaching the manager.
                                ConnectReBeacon = false;
                            }
                        }
                    }
                }
                else
                {
                    // Any other field count with the prox prefix is accepted with status Good;
                    // fewer than three fields throw on indexing and end in the false return.
                    if (message.String.Contains(BeaconShared.SYTARO_BEACON_KEY))
                    {
                        if (splitMessage[0] == BeaconShared.SYTARO_BEACON_KEY)
                        {
                            beaconType = GetBeaconTypeFromMessageKey(splitMessage[1]);
                            port = Convert.ToInt32(splitMessage[2]);

                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.Log(string.Format("Error parsing message: {0}", e.Message));
            }

            beaconType = BeaconType.Unknown;
            port = 0;
            return false;
        }

        private BeaconType GetBeaconTypeFromMessageKey(string key)
        {
            // Any type token other than the controller key maps to Unknown.
            switch (key)
            {
                case BeaconShared.SYTARO_CONTROLLER_KEY:
                    return BeaconType.Controller;
                default:
                    return BeaconType.Unknown;
            }
        }

        /// <summary>
        /// Lowercase tokens, matched against the status field after ToLower.
        /// </summary>
        public const string BEACON_STATUS_UNKNOWN_BAD = "unknownbad";
        public const string BEACON_STATUS_GOOD        = "good";
        public const string BEACON_STATUS_KEY_EXCHANGE_TIMEOUT = "keyexchangetimeout";
        public const string BEACON_STATUS_ACS_UNREACHABLE = "acsunreachable";

        private BeaconStatus GetBeaconStatusTypeFromMessageKey(string key)
        {
            // ToLower makes 'GOOD' and 'good' equal; unrecognised tokens give Unknown, which
            // OnBeaconReady does not treat as Good.
            switch (key.ToLower())
            {
                case BEACON_STATUS_UNKNOWN_BAD:
                    return BeaconStatus.UnknownBad;
                case BEACON_STATUS_GOOD:
                    return BeaconStatus.Good;
                case BEACON_STATUS_KEY_EXCHANGE_TIMEOUT:
                    return BeaconStatus.KeyExchangeTimeout;
                case BEACON_STATUS_ACS_UNREACHABLE:
                    return BeaconStatus.ACSUnreachable;
                default:
                    return BeaconStatus.Unknown;
            }
        }

		private byte[] GetAcsInfoMessageByteArray()
		{
			AcsControllerCommandPackage pkg = new AcsControllerCommandPackage();
			// Each call uses a fresh random Guid for ControllerUuid.
			pkg.ControllerUuid = GuidHelper.GetUuidByteStringFromGuid(Guid.NewGuid());

			ControllerCommand cmd = new ControllerCommand();
			cmd.Time = DateHelper.GetMillisFromEpochUlong(DateTime.UtcNow);

			cmd.AcsInfoCommand = new global::Models.AcsController.AcsInfoCommand();
			cmd.AcsInfoCommand.Ip = m_host;
			cmd.AcsInfoCommand.Port = (uint)m_port;

			byte[] cmdBuf = cmd.ToByteArray();
			// The serialized command bytes are copied as-is into EncryptedCommand; nothing in this
			// method transforms them.
			pkg.EncryptedCommand = ByteString.CopyFrom(cmdBuf);

			return pkg.ToByteArray();
		}

		private byte[] GetAvCommandMessageByteArray()
		{
			AcsControllerCommandPackage pkg = new AcsControllerCommandPackage();
			pkg.ControllerUuid = GuidHelper.GetUuidByteStringFromGuid(Guid.NewGuid());

			ControllerCommand cmd = new ControllerCommand();
			cmd.Time = DateHelper.GetMillisFromEpochUlong(DateTime.UtcNow);

			// Sets all three colours, beep off, ten repeats with MsOn 300 and MsOff 500, and
			// reader flags 1 to 6.
			cmd.AvCommand = new AvCommand();
			cmd.AvCommand.Beep = false;
			cmd.AvCommand.Red = true;
			cmd.AvCommand.Green = true;
			cmd.AvCommand.Blue = true;
			cmd.AvCommand.MsOn = 300;
			cmd.AvCommand.MsOff = 500;
			cmd.AvCommand.RepeatCount = 10;
			cmd.AvCommand.BoardReserved = true;
			cmd.AvCommand.Reader1 = true;
			cmd.AvCommand.Reader2 = true;
			cmd.AvCommand.Reader3 = true;
			cmd.AvCommand.Reader4 = true;
			cmd.AvCommand.Reader5 = true;
			cmd.AvCommand.Reader6 = true;

			byte[] cmdBuf = cmd.ToByteArray();
			pkg.EncryptedCommand = ByteString.CopyFrom(cmdBuf);

			return pkg.ToByteArray();
		}

		/// <summary>
		/// Returns the first IPv4 address of this host from DNS, or null if there is none; the enum
		/// names are compared as strings, and both read InterNetwork.
		/// </summary>
		private static string GetIp()
		{
			IPHostEntry ipEntry;
			string ipAddress = null;

			ipEntry = Dns.GetHostEntry(Dns.GetHostName());

			foreach (IPAddress addr in ipEntry.AddressList)
			{
				if (addr.AddressFamily.ToString() == ProtocolFamily.InterNetwork.ToString())
				{
					ipAddress = addr.ToString();
					break;
				}
			}

			return ipAddress;
		}

        #endregion Actor
    }
}
