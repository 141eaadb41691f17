/*
 * Runs the server side of controller communication. It answers handshake, firmware-version and
 * push-request commands from controllers, passes connection, address, door-state and reader-state
 * events on to their event managers, and records controllers in push pools when their data
 * changes. Initialize must run before use: it wires the event handlers, subscribes to the
 * credential cache and door-update-info change streams, starts watching advertisement scan data
 * for audit pulls, and builds the pending-controller cache. Unknown controllers that ping are held
 * in that cache, exposed through PendingControllerList, and expire five seconds later. Push
 * requests are kept as controller Guids in three pool lists, each paired with its own lock object.
 */
using DynamicData;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Models.AcsController;
using Models.AcsNetwork;
using Models.OfflineLock;
using Models.Peripherals;
using OneOf;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Events;
using Sytaro.Business.Managers;
using Sytaro.Business.Managers.Util;
using Sytaro.Communication.Common;
using Sytaro.Communication.Common.Models.Adv;
using Sytaro.Communication.Common.Server;
using Sytaro.Communication.Network.Messages.Builders;
using Sytaro.Communication.Server.Cache;
using Sytaro.Communication.Server.Extensions;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Events;
using Sytaro.Core.MetadataAttributes;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.Concurrent;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web.Security;
using EFRepository = Sytaro.Repositories.Interfaces.IControllerRepository;
using Sytaro.Repositories.Interfaces;
using System.Collections.ObjectModel;
using Sytaro.Communication.Logging;
using Sytaro.Communication.Common.Helpers;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using System.Data.Common;
using System.Timers;
using Sytaro.Core.Constants;
using Sytaro.Firmware.Common;
using Sytaro.Firmware.Common.Models;
using Sytaro.Communication.Common.ModelConverters;
using System.Security.AccessControl;

namespace Sytaro.Communication.Server.Managers
{
    [Export(typeof(ControllerCommandManagerBase))]
    [Export(typeof(IControllerCommandManager))]
    public partial class ControllerCommandManager : ControllerCommandManagerBase, ILoggable
    {
        #region Private fields
        /// <summary>
        /// Imported instance of the DoorKeyManager.
        /// </summary>
        [Import]
        private DoorKeyManager _doorKeyManager;

        /// <summary>
        /// Imported instance of the RemovableDbContextFactory.
        /// </summary>
        [Import]
        private IRemovableDataRepositoryFactory _removableRepositoryFactory;

        /// <summary>
        /// Imported DBcontext factory for reading credentials and controller data.
        /// </summary>
        [Import]
        private IDataRepositoryFactory _dataRepositoryFactory;

        /// <summary>
        /// Imported instance of the UserCredentialInfoCacheManager.
        /// </summary>
        [Import]
        private IUserCredentialInfoCacheManager _userCredentialInfoCacheManager;

        /// <summary>
        /// Imported instance of the LockMessageTrackingManager
        /// </summary>
        [Import]
        private ILockMessageTrackingService _lockMessageTrackingManager;

        /// <summary>
        /// Card service handed to the fallback UserCredentialInfoCacheManager that Initialize
        /// builds when no cache manager was supplied.
        /// </summary>
        [Import]
        private ICardService _cardService;

        /// <summary>
        /// These three fields have no [Import] attribute, so in this class they get their values
        /// from the importing constructor.
        /// </summary>
        private ICredentialService _credentialService;
        private IDoorUpdateInfoCacheRepository _doorUpdateInfoCacheRepository;
        private ISytaroCloudService _sytaroCloudService;

        [Import]
        private AuditLogManager _auditLogManager;

        [Import] 
        private IControllerCommandQueueManager _controllerCommandQueueManager;



        /// <summary>
        /// Source of advertisement scan data; WatchScanData registers a callback on it to decide
        /// when to queue remote audit log pulls.
        /// </summary>
        private IAdvertisementDataContextCache _advertisementDataContextCache;

        #endregion


        private CredentialEventManager _credentialEventManager;
        private IDataEventManager _userEventManager;

        private bool Initialized = false;

        /// <summary>
        /// Key passed to the controller's GetKeyCode and GetPassword calls whenever a controller is
        /// loaded by Guid.
        /// </summary>
        [Import("SytaroConfigurationLoader.DBKey")]
        public string DBKey;

        #region Export items

        /// <summary>
        /// Assigned by the Bind call in Initialize, so it stays null until Initialize has run.
        /// </summary>
        public ReadOnlyObservableCollection<Controller> PendingControllerList;
        /// <summary>
        /// Keyed by ControllerGuid, so repeated handshake pings from the same unknown controller
        /// replace its entry instead of adding duplicates.
        /// </summary>
        private DynamicData.SourceCache<Controller, Guid> _pendingControllerCache;

        #endregion

        /// <summary>
        /// Pool of controller Guids waiting for a credential info push, filled by
        /// RequestPushCommand on a REQUEST_CREDENTIAL_INFO_UPDATE.
        /// </summary>
        private object _credentialInfoPushPoolLock = new object();
        private List<Guid> _credentialInfoPushPool = new List<Guid>();

        /// <summary>
        /// Pool of controller Guids waiting for an online door info push, filled both by door
        /// update info changes and by controller requests.
        /// </summary>
        private object _onlineDoorInfoPushPoolLock = new object();
        private List<Guid> _onlineDoorInfoPushPool = new List<Guid>();

        /// <summary>
        /// Pool of controller Guids waiting for connector configuration, filled by
        /// RequestPushCommand on a REQUEST_CONNECTOR_CONFIG.
        /// </summary>
        private object _configureConnectorsPoolLock = new object();
        private List<Guid> _configureConnectorsPool = new List<Guid>();

        private Task ControllerPushTask = null;
        private bool runAgain = false;

        private MessageUnionSerializer mus = new MessageUnionSerializer();

        private int AuditBundleCounter = 0;
        private int TotalBundles = 0;

        /// <summary>
        /// Marked [ImportingConstructor], so MEF creates the manager through this constructor and
        /// supplies every parameter.
        /// </summary>
        [ImportingConstructor]
        public ControllerCommandManager(
            IUserCredentialInfoCacheManager credentialCardCacheManager, 
            DoorKeyManager doorKeyManager,
            IRemovableDataRepositoryFactory removableRepositoryFactory, 
            IDataRepositoryFactory dataRepositoryFactory,
            IUserCredentialInfoCacheManager userCredentialInfoCacheManager,
            ILockMessageTrackingService lockMessageTrackingManager,
            ICardService cardService,
            ICredentialService credentialService,
            IDoorUpdateInfoCacheRepository doorUpdateInfoCacheRepository,
            ISytaroCloudService sytaroCloudService,
            IAdvertisementDataContextCache advertisementDataContextCache
        )
        {
            // The cache manager field is assigned twice, from credentialCardCacheManager and then
            // from userCredentialInfoCacheManager; the later assignment is the one that stays in
            // effect.
            _userCredentialInfoCacheManager = credentialCardCacheManager;
            _doorKeyManager = doorKeyManager;
            _removableRepositoryFactory = removableRepositoryFactory;
            _dataRepositoryFactory = dataRepositoryFactory;
            _userCredentialInfoCacheManager = userCredentialInfoCacheManager;
            _lockMessageTrackingManager = lockMessageTrackingManager;
            _cardService = cardService;
            _credentialService = credentialService;
            _doorUpdateInfoCacheRepository = doorUpdateInfoCacheRepository;
            _sytaroCloudService = sytaroCloudService;
            _advertisementDataContextCache = advertisementDataContextCache;
        }

        /// <summary>
        /// Sets up subscriptions and caches once per instance; GetPendingControllerList and the
        /// pending-controller cache depend on it having run.
        /// </summary>
        public override void Initialize()
        {
            // Initialize can be called more than once, and later calls return here once the flag is set.
            if (Initialized) return;

            // Builds a cache manager by hand when none was supplied, and logs it as an error,
            // because SetupEvents dereferences this field.
            if (_userCredentialInfoCacheManager == null)
            {
                this.Log(new LogEntry(LoggingEventType.Error, "UserCredentialInfoCacheManager created directly instead of being imported"));
                _userCredentialInfoCacheManager = new UserCredentialInfoCacheManager(_cardService, _sytaroCloudService);
            }

            // Runs before the pending cache exists, so handlers registered here can fire while
            // _pendingControllerCache is still null.
            SetupEvents();

            WatchScanData();

            this.Log(new LogEntry(LoggingEventType.Warning, "Refresh all online door configuration bundles at startup..."));

            // Flags every online door for a forced update, so each online door's configuration
            // bundle is rebuilt after a restart.
            _doorUpdateInfoCacheRepository.SetForceUpdateAllOnlineDoors();

            // Entries are keyed by ControllerGuid, which matches how HandshakePingCommand adds
            // unknown controllers.
            _pendingControllerCache = new SourceCache<Controller, Guid>(controller => controller.ControllerGuid);

            // DynamicData pipeline that removes each pending controller five seconds after it is
            // added, mirrors the cache into PendingControllerList, and disposes items as they
            // leave. The final Subscribe is what starts the pipeline; nothing is bound until it
            // runs.
            _pendingControllerCache
                .Connect()
                .ExpireAfter(x => TimeSpan.FromSeconds(5))
                .Bind(out PendingControllerList)
                .DisposeMany()
                .Subscribe();

            // Set only after every step succeeds, so an exception above leaves the flag false and
            // a later call retries the whole setup.
            Initialized = true;
        }

        /// <summary>
        /// Returns null if Initialize has not run yet, because the collection is created there.
        /// </summary>
        public override ReadOnlyObservableCollection<Controller> GetPendingControllerList()
        {
            return PendingControllerList;
        }

        /// <summary>
        /// Setup the events that the ControllerCommandManager will utilize.
        /// </summary>
        private void SetupEvents()
        {
            // Routes the base class's connection, address, door-state and reader-state events to
            // the handlers in the Events region.
            ControllerConnectedEvent += ControllerCommandManager_ControllerConnectedEvent;
            ControllerAddressChangedEvent += ControllerCommandManager_ControllerAddressChangedEvent;
            ControllerDisconnectedEvent += ControllerCommandManager_ControllerDisconnectedEvent;

            DoorStateChangedEvent += ControllerCommandManager_DoorStateChangedEvent;
            ControllerReaderStateChangedEvent += ControllerCommandManager_ControllerReaderStateChangedEvent;

            // Blocks the calling thread until the credential cache has loaded, because Connect
            // below needs a non-null cache.
            if (_userCredentialInfoCacheManager.UserCredentialInfoCache == null)
            {
                _userCredentialInfoCacheManager.InitializeAsync().Wait();
            }

            // SkipInitial ignores the change set for items already in the cache at subscription
            // time. Throttle waits for 2 seconds without changes, so a burst of edits results in a
            // single push built from the last change.
            IObservable<IChangeSet<Models.AcsController.CredentialInfo, ByteString>> changed = _userCredentialInfoCacheManager.UserCredentialInfoCache.Connect()
                .SkipInitial()
                .Throttle(TimeSpan.FromSeconds(2));

            changed.Subscribe(x =>
            {
                this.Log(new LogEntry(LoggingEventType.Information, "Something changed in user credential info cache. Begin credential push to controllers."));

                // The returned task is not awaited, so the subscription callback returns at once
                // and the push runs in the background.
                var t = PushCredentialInfoAsync();
            });

            // Merges the added, updated, deleted and, when supported, removed events for
            // DoorUpdateInfoCache entities into one stream.
            IObservable<EventPattern<DataEventArgs>> result = BuildObservableForEvents(DataEventManagerController.GetDataEventManager<DoorUpdateInfoCache>());

            result.Subscribe(x =>
            {
                try
                {
                    // Only changes to online doors with an assigned controller lead to a push;
                    // other door types and unassigned doors are ignored.
                    DoorUpdateInfoCache entity = (DoorUpdateInfoCache)x.EventArgs.UpdatedEntity;
                    if (entity != null && entity.Door != null && entity.Door.DoorType == DoorType.OnlineDoor)
                    {
                        this.Log("online door update info cache has changed");

                        // The property pattern matches only when ControllerId holds a value, so a
                        // door with a null ControllerId is skipped.
                        if (entity.Door is { ControllerId: int c })
                        {
                            Controller controller = getControllerById(c);

                            // Records the controller in the online door pool instead of pushing
                            // here, so several door changes for one controller collapse into one
                            // pool entry.
                            AddControllerGuidToOnlineDoorInfoPushPool(controller.ControllerGuid);
                        }
                    }
                }
                catch (Exception e)
                {
                    this.Log(new LogEntry(LoggingEventType.Fatal, "Error while listening to DoorUpdateInfoCacheUpdates", e));
                }
            });
        }

        /// <summary>
        /// Queues remote audit log pulls for configured doors whose advertisement reports audits,
        /// waiting longer between pulls while audits keep arriving.
        /// </summary>
        private void WatchScanData()
        {
            // The wait is shared by every callback and task started here, because the lambdas
            // capture the same local variable.
            int minWait = 3000;
            int wait = minWait;

            // Callback run for each advertisement data change; entries without data are skipped.
            _advertisementDataContextCache.WatchForChanges((AdvertisementDataContext adc) =>
            {
                if (!adc.Data.HasValue)
                    return;

                bool pullLogsOnSite = false;
                // The setting is read again on every callback, so changing EnableAutoAuditPull
                // takes effect without a restart; a missing or non-boolean value disables pulls.
                if (!Boolean.TryParse(System.Configuration.ConfigurationManager.AppSettings["EnableAutoAuditPull"], out pullLogsOnSite))
                {
                    pullLogsOnSite = false;
                }

                //get any audit trail transaction so we know that the door information has been updated by the reader at the point
                if (adc.Data.Value.Configured && adc.Data.Value.HasAnyAudit && pullLogsOnSite) //we need to pull audit logs
                {
                    // Skips starting a delayed pull when this door already has a queued pull-logs
                    // message.
                    var tempFlag = _controllerCommandQueueManager.HasQueuedRemotePullLogsMessageForDoor(adc.DoorId);

                    if (!tempFlag)
                        Task.Run(async () =>
                        {
                            // The delay uses the wait value at the time the task runs, before this
                            // task doubles it.
                            await Task.Delay(wait);

                            // Doubles the shared wait up to one minute: starting from 3000 ms it
                            // goes 6000, 12000, 24000, 48000 and then stays at 60000.
                            wait = Math.Min(60000, wait * 2);
                            
                            // A door id of zero or below has no door to pull from, so no pull is
                            // queued, but the wait has still been doubled.
                            if (adc.DoorId > 0)
                            {
                                this.Log($"Getting logs for address: {adc.Address}");

                                //do not pull logs if queued command to pull logs already exists for this door
                                await _controllerCommandQueueManager.QueueRemotePullLogsAsync(adc.DoorId);
                            }
                        });
                }
                else if (pullLogsOnSite)
                {
                    this.Log($"Log pull not needed for: {adc.Address}");

                    // Resets the backoff once a door reports no pending audit, so the next pull
                    // waits only the minimum 3 seconds.
                    wait = minWait;
                }
            });
        }

        /// <summary>
        /// Wraps the data event manager's entity events as observables and merges them into one
        /// stream, so a subscriber sees every kind of change in arrival order.
        /// </summary>
        private IObservable<EventPattern<DataEventArgs>> BuildObservableForEvents(IDataEventManager m)
        {
            var goal = new List<IObservable<EventPattern<DataEventArgs>>>();

            IObservable<EventPattern<DataEventArgs>> AddedResult = Observable.FromEventPattern<DataEventHandler, DataEventArgs>(ev => m.EntityAddedEvent += ev, ev => m.EntityAddedEvent -= ev);
            IObservable<EventPattern<DataEventArgs>> UpdatedResult = Observable.FromEventPattern<DataEventHandler, DataEventArgs>(ev => m.EntityUpdatedEvent += ev, ev => m.EntityUpdatedEvent -= ev);
            IObservable<EventPattern<DataEventArgs>> DeletedResult = Observable.FromEventPattern<DataEventHandler, DataEventArgs>(ev => m.EntityDeletedEvent += ev, ev => m.EntityDeletedEvent -= ev);

            goal.Add(AddedResult);
            goal.Add(UpdatedResult);
            goal.Add(DeletedResult);

            // Only removable data event managers expose EntityRemovedEvent, so that stream is
            // added just for them.
            if (m is IRemovableDataEventManager)
            {
                IRemovableDataEventManager rm = m as IRemovableDataEventManager;
                IObservable<EventPattern<DataEventArgs>> RemovedResult = Observable.FromEventPattern<DataEventHandler, DataEventArgs>(ev => rm.EntityRemovedEvent += ev, ev => rm.EntityRemovedEvent -= ev);
                goal.Add(RemovedResult);
            }

            // Event handlers are attached when the merged stream is subscribed and detached when
            // that subscription is disposed.
            return Observable.Merge(goal);
        }

        /// <summary>
        /// Pushes all credential info and blocks the calling thread until the push finishes, then
        /// logs whether it succeeded.
        /// </summary>
        private void ChangedItemsWatcher_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.Log("Credential Updated. Pushing all credentials");
            Task<bool> t = PushCredentialInfoAsync();
            t.Wait();
            bool flag = t.Result;

            if (flag)
                this.Log("  - Push credentials compete");
            else
                this.Log("  - Push credentials failed");
        }

        #region Events

        /// <summary>
        /// Connected event for the ControllerCommandManager.Listens to the ControllerConnectionEventManager events.
        /// </summary>
        /// <param name="sender">Null.</param>
        /// <param name="a">The arguments describing the event.</param>
        private void ControllerCommandManager_ControllerConnectedEvent(object sender, ControllerConnectionEventArgs a)
        {
            // Logs the connection and hands it to the connection event manager without awaiting
            // the returned task.
            this.Log("Controller connected: " + a.ControllerGuid.ToString());

            var t = ControllerConnectionEventManager.Instance.ControllerConnectedAsync(a.ControllerGuid);
        }

        /// <summary>
        /// Address changed event for the ControllerCommandManager.Listens to the ControllerConnectionEventManager events.
        /// </summary>
        /// <param name="sender">Null.</param>
        /// <param name="a">The arguments describing the event.</param>
        private void ControllerCommandManager_ControllerAddressChangedEvent(object sender, ControllerConnectionEventArgs a)
        {
            try
            {
                this.Log("Controller address changed: " + a.ControllerGuid.ToString());

                Controller controller = null;

                try
                {
                    // If the lookup throws, the controller stays null and the update below is
                    // skipped.
                    controller = GetControllerByControllerGuid(a.ControllerGuid);
                }
                catch (Exception ex) { }

                // Controllers set to override their address info keep their stored host and port;
                // the others take the address reported in the event.
                if (controller != null && !controller.OverrideAddressInfo)
                {
                    controller.Host = a.AddressPort.Host;
                    controller.Port = a.AddressPort.Port;

                    // Any exception from the lookup or the update is caught here and not logged.
                    controller = UpdateController(controller);
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Get the controller by the given Guid.
        /// </summary>
        /// <param name="controllerGuid">The controller's Guid.</param>
        /// <returns>The controller's model.</returns>
        internal Controller GetControllerByControllerGuid(Guid controllerGuid)
        {
            {
                // Returns null, after logging an error, when no controller has this Guid; callers
                // must handle that null.
                IControllerRepository repo = _dataRepositoryFactory.GetRepository<IControllerRepository>();
                Controller controller = repo.GetByControllerGuid(controllerGuid);
                if (controller == null)
                {
                    this.Log(new LogEntry(LoggingEventType.Error, String.Format("Controller not found with guid {0}", controllerGuid)));
                    return null;
                }

                // Calls GetKeyCode and GetPassword with DBKey and discards the returned values.
                _ = controller.GetKeyCode(DBKey);
                _ = controller.GetPassword(DBKey);

                return controller;
            }
        }

        /// <summary>
        /// Loads a controller by its integer id from a new controller repository; unlike the Guid
        /// lookup, nothing is logged when none is found.
        /// </summary>
        private Controller getControllerById(Int32 controllerId)
        {
            EFRepository repo = _dataRepositoryFactory.GetRepository<IControllerRepository>();
            return repo.Get(controllerId);
        }

        /// <summary>
        /// Disconnected event for the ControllerCommandManager.Listens to the ControllerConnectionEventManager events.
        /// </summary>
        /// <param name="sender">Null.</param>
        /// <param name="a">The arguments describing the event.</param>
        private void ControllerCommandManager_ControllerDisconnectedEvent(object sender, ControllerConnectionEventArgs a)
        {
            // An unknown Guid is still reported, with the placeholder name UNKNOWN, so each
            // disconnect is logged and passed on.
            Controller controller = GetControllerByControllerGuid(a.ControllerGuid);
            if (controller == null)
            {
                controller = new Controller() { Name = "UNKNOWN" };
            }

            this.Log(new LogEntry(LoggingEventType.Error, string.Format("Controller disconnected: {0} ({1}) ", controller.Name, a.ControllerGuid)));

            var t = ControllerConnectionEventManager.Instance.ControllerDisconnectedAsync(a.ControllerGuid);
        }

        /// <summary>
        /// Door state changed event for the ControllerCommandManager.Listens to the DoorStateNotificationEventManager events.
        /// </summary>
        /// <param name="sender">Null.</param>
        /// <param name="a">The arguments describing the event.</param>
        private void ControllerCommandManager_DoorStateChangedEvent(object sender, DoorStateNotificationEventArgs a)
        {
            this.Log($"DoorState changed DoorId:{a.DoorId}|State:{a.DoorStateChange.State}|DPS:{a.DoorStateChange.Dps}|REX:{a.DoorStateChange.Rex}|ENC:{a.DoorStateChange.Enclosure}");

            // Passes the door id, state change and battery state on to the door state notification
            // manager without awaiting the result.
            var t = DoorStateNotificationEventManager.Instance.DoorStateChangeAsync(a.DoorId, a.DoorStateChange, a.DoorBatteryState);
        }

        /// <summary>
        /// Reader state changed event for the ControllerCommandManager.Listens to the DoorStateNotificationEventManager events.
        /// </summary>
        /// <param name="sender">Null.</param>
        /// <param name="a">The arguments describing the event.</param>
        private void ControllerCommandManager_ControllerReaderStateChangedEvent(object sender, ControllerReaderStateNotificationEventArgs a)
        {
            // Reader state is reported per controller but recorded per door, so a controller
            // without an online door only produces a log entry.
            var door = GetOnlineDoorForController(a.ControllerGuid);
            if (door != null)
            {
                this.Log("DoorReaderStates changed: door = " + door.EntityName);
                var t = DoorStateNotificationEventManager.Instance.DoorReaderStateChangeAsync(door.DoorId, a.ReaderCommStates);
            }
            else
            {
                this.Log($"Controller with Guid {a.ControllerGuid} does not have an online door assigned and received a reader state changed event.");
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Returns true only for a known, trusted controller whose reported fingerprint, exponent
        /// and modulus all equal the stored bytes; a null command, an unknown controller or any
        /// exception during lookup returns false.
        /// </summary>
        protected override bool HandshakePingCommand(Guid controllerGuid, HandshakePingCommand hpc)
        {
            HandshakePingResponse response = new HandshakePingResponse();
            // This response object is built and marked untrusted, but the method returns only a
            // bool.
            response.Trusted = false;

            if (hpc != null)
            {
                // The key parts arrive as protobuf ByteStrings and are turned into byte arrays so
                // they can be compared with the stored byte arrays.
                var fingerPrintBytes = hpc.RsaPublicKey.Fingerprint.ToByteArray();
                var exponentBytes = hpc.RsaPublicKey.Exponent.ToByteArray();
                var modulusBytes = hpc.RsaPublicKey.Modulus.ToByteArray();
                var fingerprintHex = fingerPrintBytes.ByteArrayToHexString();

                var macAddress = string.Empty;

                Controller controller = null;
                try
                {
                    controller = GetControllerByControllerGuid(controllerGuid);

                    // A failed MAC lookup leaves the MAC address as an empty string and does not
                    // stop the handshake.
                    try { macAddress = NetworkHelper.PingDeviceForMacAddressString(hpc.Host); }
                    catch (Exception ex) { }

                    //Check if we know about this controller
                    if (controller == null)
                    {
                        //Add this controller to the Pending Controllers cache
                        controller = new Controller()
                        {
                            ControllerGuid = controllerGuid,
                            Exponent = exponentBytes,
                            Modulus = modulusBytes,
                            Fingerprint = fingerPrintBytes,
                            IsTrusted = false,
                            Host = hpc.Host,
                            Port = hpc.Port,
                            MACAddress = macAddress
                        };

                        // An unknown controller is kept only in the pending cache, where it
                        // expires after five seconds unless it pings again; it is not trusted on
                        // this ping.
                        DynamicData.ObservableCacheEx.AddOrUpdate(this._pendingControllerCache, controller);
                        return false;
                    }

                    //Check if we know the password
                    if (string.IsNullOrWhiteSpace(controller.Password))
                    {
                        this.Log(new LogEntry(LoggingEventType.Fatal, String.Format("Controller {0} has an empty password!", controller.Name)));
                        // Saves the controller once more when its password is blank and checks
                        // again, logging a second fatal entry if the password is still blank; the
                        // handshake continues either way.
                        var tempC = UpdateController(controller);
                        if (string.IsNullOrWhiteSpace(tempC.Password))
                        {
                            this.Log(new LogEntry(LoggingEventType.Fatal, String.Format("Controller {0} STILL has an empty password!", controller.Name)));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure during lookup or password handling ends the handshake as
                    // untrusted.
                    return false;
                }

                // Trust needs both the stored IsTrusted flag and a byte-by-byte match of all three
                // key parts, so a controller that presents a new key is refused even if it was
                // trusted before.
                if (controller.IsTrusted &&
                    fingerPrintBytes.SequenceEqual(controller.Fingerprint) &&
                    exponentBytes.SequenceEqual(controller.Exponent) &&
                    modulusBytes.SequenceEqual(controller.Modulus))
                {
                    this.Log(string.Format("The controller with fingerprint {0} is trusted, allow key sharing.", fingerprintHex));
                    return true;
                }
                else
                {
                    this.Log(string.Format("We don't trust controller with fingerprint {0} yet.", fingerprintHex));
                }

            }

            return false;
        }

        /// <summary>
        /// Builds a door state command that unlocks output zone 1 without persisting, and lets the
        /// base class send it to the controller.
        /// </summary>
        [Obsolete]
        private async Task<bool> sendOpenCommand(Controller controller)
        {
            this.Log("Sending open command to " + controller.ControllerGuid.ToString());

            // Zone number 1 on output type; the command carries the zone serialized as a
            // ByteString, not a plain integer.
            var zone = new DoorZoneUnion() { Type = DoorZoneUnion.Types.DZType.DzOutput, Number = 1 };

            // The delegate fills in the ControllerCommand the base class supplies and returns that
            // same instance.
            Func<ControllerCommand, ControllerCommand> sender = cc =>
            {
                cc.DoorStateCommand = new DoorStateCommand();
                cc.DoorStateCommand.DoorNumber = zone.ToByteString();
                cc.DoorStateCommand.Locked = false;
                cc.DoorStateCommand.Persist = false;

                return cc;
            };

            // Resolves to the bool the base SendCommands returns for this controller.
            return await base.SendCommands(controller, sender);
        }

        /// <summary>
        /// Stores the firmware and hardware raw versions the controller reports; Saved stays false
        /// when the controller is unknown or the update throws.
        /// </summary>
        protected override SetFirmwareHardwareVersionResponse SetFirmwareHardwareVersionCommand(Guid controllerGuid, SetFirmwareHardwareVersionCommand sfhvc)
        {
            SetFirmwareHardwareVersionResponse response = new SetFirmwareHardwareVersionResponse();

            try
            {
                Controller controller = GetControllerByControllerGuid(controllerGuid);
                if (controller != null)
                {
                    controller.FirmwareRawVersion = sfhvc.FirmwareVersion;
                    controller.HardwareRawVersion = sfhvc.HardwareVersion;
                    controller = UpdateController(controller);

                    // Set only after UpdateController returns without an exception.
                    response.Saved = true;
                }
            }
            catch (Exception ex)
            {
                this.Log(ex);
            }

            return response;
        }

        /// <summary>
        /// Maps each request type to its push pool; the pools are filled here rather than pushed to
        /// directly.
        /// </summary>
        protected override RequestPushResponse RequestPushCommand(Guid controllerGuid, RequestPushCommand command)
        {
            if (command.Request == global::Models.AcsController.RequestPushCommand.Types.Request.RequestCredentialInfoUpdate)
            {
                this.Log("RequestPushCommand - REQUEST_CREDENTIAL_INFO_UPDATE");
                AddControllerGuidToCredentialInfoPushPool(controllerGuid);
            }
            else if (command.Request == global::Models.AcsController.RequestPushCommand.Types.Request.RequestDoorInfoUpdate)
            {
                this.Log("RequestPushCommand - REQUEST_DOOR_INFO_UPDATE");
                AddControllerGuidToOnlineDoorInfoPushPool(controllerGuid);
            }
            else if (command.Request == global::Models.AcsController.RequestPushCommand.Types.Request.RequestConnectorConfig)
            {
                this.Log("RequestPushCommand - REQUEST_CONNECTOR_CONFIG");
                AddControllerGuidToConfigureConnectorsPool(controllerGuid);
            }

            // Reports Success for every request, including a request type that matches none of the
            // three branches and is ignored.
            return new RequestPushResponse() { Response = RequestPushResponse.Types.Response.Success };
        }
        #endregion
    }
}
