/*
 * Starts and stops the server's device communication from one lazily created object: the MPD
 * socket listener, the controller beacon, the certificate-secured controller socket listener and,
 * when configured, the MPD cloud proxy. Start reads imported settings and handlers, picks the
 * address advertised to devices, then launches each channel, with the two socket listeners on
 * dedicated long-running tasks so the caller is not blocked. A failure in the beacon or controller
 * setup is logged and startup continues, but exceptions from the credential cache, the door update
 * cache or the proxy reach the caller. Stop shuts down whichever managers Start created.
 */
using OneOf;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Managers;
using Sytaro.Certificates;
using Sytaro.Certificates.Handlers;
using Sytaro.Communication.CloudServerProxy;
using Sytaro.Communication.Common.Helpers;
using Sytaro.Communication.Common.Server;
using Sytaro.Communication.Common.Server.Beacon;
using Sytaro.Communication.Logging;
using System;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Models.AcsMpd;
using System.Net.Sockets;
using System.Net;
using Models.AcsController;

namespace Sytaro.Communication.Server
{
    public class ServerCommuncationManager : ILoggable
    {
        public static readonly string CONTROLLER_CERTIFICATE_NAME = "controller-communication-certificate";
        private static readonly int DEFAULT_MPD_PORT = 8030;
        private static readonly int DEFAULT_CONTROLLER_PORT = 8031;
        private static readonly int DEFAULT_CONTROLLER_BEACON_PORT = 8032;
        /// <summary>
        /// Resolved once, during type initialization, by a DNS lookup of this machine's name; it is
        /// null when GetIp finds no suitable address.
        /// </summary>
        private static readonly string DEFAULT_ACS_ADDRESS = GetIp();

        /// <summary>
        /// True only while Instance constructs the object, so the public constructor throws when
        /// called from anywhere else.
        /// </summary>
        private static bool creationAllowed = false;

        private static ServerCommuncationManager _globalServerCommuncationManager;

        /// <summary>
        /// Filled by an importer rather than by the constructor; Start and Stop dereference these
        /// imports, so they must be set before Start is called.
        /// </summary>
        [Import]
        public ICommandHandler<AcsMpdCommandPackage, AcsMpdResponsePackage> MPDCommandHandler;

        [Import]
        public DoorUpdateInfoCacheManager DoorUpdateInfoCacheManager;
        [Import]
        public IUserCredentialInfoCacheManager _userCredentialInfoCacheManager;

        [Import]
        public IBeaconCommunicationManager BeaconManager;

        public static ServerCommuncationManager Instance
        {
            get
            {
                // The first read builds the object; later reads return the same one.
                if (_globalServerCommuncationManager == null)
                {
                    creationAllowed = true;
                    _globalServerCommuncationManager = new ServerCommuncationManager();
                    creationAllowed = false;
                }

                return _globalServerCommuncationManager;
            }
        }

        [Import]
        public IControllerCommandManagerProvider ControllerCommandManagerProvider;

        [Import]
        public IStandardControllerCommandManager DefaultControllerCommandManager;

        /// <summary>
        /// UseProxy decides whether Start and Stop touch the cloud proxy, and a blank Host makes
        /// Start fall back to the detected address.
        /// </summary>
        [Import("SytaroConfigurationLoader.UseProxy")]
        public bool UseProxy { private get; set; }

        [Import("SytaroConfigurationLoader.Host")]
        public string Host { private get; set; }

        [Import(typeof(ICloudServerProxyConfig))]
        public ICloudServerProxyConfig Config { private get; set; }

        private MPDSocketManager _mpdSocketManager;
        private ControllerSocketManager _controllerSocketManager;

        private MPDCloudServerProxyManager _mpdCloudServerProxyManager;

        /// <summary>
        /// Defaults that the port properties can override before Start; the MPD listener task reads
        /// MPDPort only when its thread runs.
        /// </summary>
        private int mpdPort = DEFAULT_MPD_PORT;
        private int controllerPort = DEFAULT_CONTROLLER_PORT;
        private int controllerBeaconPort = DEFAULT_CONTROLLER_BEACON_PORT;
        private string acsAddress = DEFAULT_ACS_ADDRESS;

        /// <summary>
        /// Prefers the provider's manager and falls back to the imported default, which must be a
        /// ControllerCommandManagerBase or the cast throws; each read queries the provider again.
        /// </summary>
        private ControllerCommandManagerBase ControllerCommandManager
        {
            get
            {
                if (ControllerCommandManagerProvider.GetManager() == null) return (ControllerCommandManagerBase)DefaultControllerCommandManager;
                return ControllerCommandManagerProvider.GetManager();
            }
        }

        public MPDSocketManager MPDSocketManager
        {
            get
            {
                return _mpdSocketManager;
            }
        }

        public MPDCloudServerProxyManager MPDCloudServerProxyManager
        {
            get
            {
                return _mpdCloudServerProxyManager;
            }
        }

        public int MPDPort
        {
            get
            {
                return mpdPort;
            }

            set
            {
                mpdPort = value;
            }
        }

        public int ControllerPort
        {
            get
            {
                return controllerPort;
            }

            set
            {
                controllerPort = value;
            }
        }

        public int ControllerBeaconPort
        {
            get
            {
                return controllerBeaconPort;
            }

            set
            {
                controllerBeaconPort = value;
            }
        }

        public ServerCommuncationManager()
        {
            if (!creationAllowed)
            {
                throw new Exception("Please use Instance. This is a Singleton");
            }
        }

        /// <summary>
        /// Set before any work, so a second call returns at once even if the first failed partway;
        /// Stop does not clear it, so Start after Stop does nothing.
        /// </summary>
        bool started = false;
        public void Start()
        {
            if (started) return;
            started = true;

            // Blocks until the credential cache is loaded, so the listeners start with it ready; a
            // failure here leaves Start as an AggregateException from Wait.
            _userCredentialInfoCacheManager.InitializeAsync().Wait();

            acsAddress = Host != null && Host.Trim() != string.Empty ? Host : DEFAULT_ACS_ADDRESS;

            DoorUpdateInfoCacheManager.StartLongRunningTask();

            // The advertised address and MPD port are published before the MPD listener is
            // created.
            OperatorMPDManager.NetworkACSAddress = acsAddress;
            OperatorMPDManager.NetworkMPDPort = MPDPort;

            _mpdSocketManager = new MPDSocketManager(MPDCommandHandler);

            // Long-running so the listener gets a dedicated thread rather than a pool thread.
            // Exceptions from Start here are logged on the listener thread and do not reach the caller.
            Task.Factory.StartNew(() =>
            {
                Thread.CurrentThread.Name = "mpdSocketManager";
                try
                {
                    _mpdSocketManager.Start(MPDPort);
                }
                catch (Exception ex)
                {
                    this.Log(new LogEntry(LoggingEventType.Error, "MPD socket manager encountered an error. Devices will be unable to communicate with ACS until this issue is resolved.", ex));
                }
            }, TaskCreationOptions.LongRunning);

            try
            {
                // The beacon needs a network at startup; without one it stays off until the
                // process restarts, and a creation error is logged without its details so startup
                // continues.
                if (NetworkHelper.IsNetworkAvailable())
                {
                    var _ = BeaconServer.Create(controllerBeaconPort, controllerPort, acsAddress, BeaconManager);
                    this.Log("Beacon server listening on: " + acsAddress);
                }
                else
                {
                    this.Log("No network connection is available. Skipping controller beacon. Restart service after network connection is restored to enable this functionality");
                }
            }
            catch (Exception)
            {
                this.Log("Trouble with creating beacon server");
            }

            try
            {
                // Reuses a stored certificate (see GetServerCertificateHandler) or creates one; a
                // null result leaves the controller listener unstarted, so
                // _controllerSocketManager stays null and Stop skips it.
                X509Certificate2 cert = CertificateManager.GetOrCreateServerCertificate(CONTROLLER_CERTIFICATE_NAME, new GetServerCertificateHandler());
                if (cert == null)
                {
                    this.Log(new LogEntry(LoggingEventType.Error, "Certificate for controller not found. Controllers will be unable to communicate with ACS until this issue is resolved. Please resolve certificate issues and restart the Sytaro Server", null));
                }
                else
                {
                    // The private key must be an RSACryptoServiceProvider; a failed cast lands in
                    // the general catch, while a CryptographicException from reading the key is
                    // reported as a permission problem.
                    RSACryptoServiceProvider rsaPrivate = (RSACryptoServiceProvider)cert.PrivateKey;

                    ControllerManager.NetworkACSAddress = acsAddress;
                    ControllerManager.NetworkControllerPort = ControllerPort;
                    // The key is handed to the command manager before the socket manager is built
                    // around it.
                    ControllerCommandManager.SetRSACryptoServiceProvider(rsaPrivate);

                    _controllerSocketManager = new ControllerSocketManager(ControllerCommandManager);
                    this.Log("Starting controller socket manager");

                    // Up to three attempts one second apart: fail, wait, fail, wait, fail gives an
                    // error log and a rethrow that faults the task; no wait follows the last
                    // attempt, and earlier failures are logged only as Information.
                    int maxRetries = 3; 
                    Task.Factory.StartNew(() =>
                    {
                        for (int attempt = 1; attempt <= maxRetries; attempt++)
                        {
                            try
                            {
                                this.Log($"Attempt {attempt}: Starting controller socket manager task...");
                                // Every attempt runs on the same dedicated thread, so it is named
                                // only while still unnamed.
                                if (Thread.CurrentThread.Name == null) Thread.CurrentThread.Name = "controllerSocketManager";
                                _controllerSocketManager.Start(controllerPort);
                                // Reached when Start returns normally, which ends the retry loop.
                                this.Log("Controller socket manager task completed successfully.");
                                return; 
                            }
                            catch (Exception ex)
                            {
                                this.Log(new LogEntry(LoggingEventType.Information, $"Attempt {attempt}: Controller socket manager task encountered an error", ex));

                                if (attempt == maxRetries)
                                {
                                    this.Log(new LogEntry(LoggingEventType.Error, $"Attempt {attempt}: Controller socket manager task encountered an error. Giving up!", ex));
                                    throw; // Re-throw after final attempt
                                }
                                Thread.Sleep(1000);
                            }
                        }
                    }, TaskCreationOptions.LongRunning);
                }
            }
            catch (CryptographicException)
            {
                this.Log(new LogEntry(LoggingEventType.Error, "The application does not have permission to read the certificate key for setting up the controller communication. Controllers will be unable to communicate with ACS until this issue is resolved.", null));
            }
            catch (Exception ex)
            {
                this.Log(new LogEntry(LoggingEventType.Error, $"Could not secure controller communication. Controllers will be unable to communicate with ACS until this issue is resolved. \n Details: {ex.Message}", null));
            }

            // The proxy starts synchronously on the caller's thread, so its exceptions leave
            // Start, unlike those of the socket listeners.
            if (UseProxy)
            {
                this.Log("UseProxy = true - Starting Proxy");

                _mpdCloudServerProxyManager = new MPDCloudServerProxyManager(MPDCommandHandler);

                this.Log("Starting MPDCloudServerProxyManager");
                _mpdCloudServerProxyManager.Start(Config);
            }
            else
            {
                this.Log("UseProxy = false");
            }
        }

        public void Stop()
        {
            try
            {
                // The stops run in order; if one throws, the later ones are skipped and all three
                // manager fields are cleared, whereas a clean stop keeps them.
                DoorUpdateInfoCacheManager.StopLongRunningTask();

                if (_mpdSocketManager != null) _mpdSocketManager.Stop();
                if (_controllerSocketManager != null) _controllerSocketManager.Stop();
                // The proxy is stopped only while UseProxy is true, the same condition under which
                // Start created it.
                if (UseProxy)
                {
                    if (_mpdCloudServerProxyManager != null) _mpdCloudServerProxyManager.Stop();
                }
            }
            catch (Exception e)
            {
                this.Log(new LogEntry(LoggingEventType.Error, "Error stopping server communications", e));
                _mpdSocketManager = null;
                _controllerSocketManager = null;
                _mpdCloudServerProxyManager = null;
            }
        }
        private static string GetIp()
        {
            IPHostEntry host;
            string localIP = null;
            host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress ip in host.AddressList)
            {
                // Compares enum names, which are both InterNetwork for IPv4, so IPv6 entries are
                // passed over.
                if (ip.AddressFamily.ToString() == ProtocolFamily.InterNetwork.ToString() && !ip.ToString().Contains("192.168"))
                {
                    localIP = ip.ToString();
                    break;
                }
            }
            return localIP;
        }

        /// <summary>
        /// Answers the certificate manager's policy questions when the controller certificate is
        /// fetched or created.
        /// </summary>
        private class GetServerCertificateHandler : IGetServerCertificateHandler
        {
            public bool ShouldUseExistingCertificate(X509Certificate2 certificate)
            {
                // Any certificate already present is kept.
                return true;
            }

            public bool ShouldUseRootAuthority()
            {
                // The appSetting is parsed as true or false ignoring case; a missing key or text
                // such as "yes" makes bool.Parse throw and yields true, so only an explicit false
                // turns it off.
                bool returnValue = true;
                try
                {
                    returnValue = bool.Parse(ConfigurationManager.AppSettings["useselfsignedrootauthority"]);
                }
                catch (Exception)
                {
                    returnValue = true;
                }
                return returnValue;
            }
        }
    }
}
