/*
 * Runs the server-side handling of access controllers as a shared MEF part: it clamps the
 * configured ping timing, pushes credential and online-door configuration changes toward
 * controllers, and reacts when controllers connect, change address or disconnect. Initialize must
 * run first, because it wires the events, creates the pending-controller list and starts the
 * startup window. SetupEvents subscribes to the credential cache and to door-update data events,
 * so each change either starts a credential push or puts a controller GUID into a push pool. On
 * connect, a controller's time is recorded and all cached credentials are pushed to it once the
 * card cache stops building; on disconnect that record is dropped. Controller lookups by GUID go
 * to the repository, and a miss is logged at most once per GUID every five minutes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using System.Reactive;
using System.Reactive.Linq;
using Models.AcsController;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Events;
using Sytaro.Business.Managers;
using Sytaro.Business.Managers.Util;
using Sytaro.Communication.Common.Models;
using Sytaro.Communication.Common.ModelConverters;
using Sytaro.Communication.Common.Server;
using Sytaro.Communication.Common.Server.Cache;
using Sytaro.Communication.Logging;
using Sytaro.Core.Context;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Events;
using Sytaro.Repositories.Interfaces;
using DynamicData;

namespace Sytaro.Communication.Server.Managers
{
	[Export(typeof(IStandardControllerCommandManager))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public partial class StandardControllerCommandManager : ControllerCommandManagerBase, Sytaro.Communication.Logging.ILoggable, IStandardControllerCommandManager
	{
		[Import]
		private DoorKeyManager _doorKeyManager;
		[Import]
		private IRemovableDataRepositoryFactory _removableRepositoryFactory;
		[Import]
		private IDataRepositoryFactory _dataRepositoryFactory;
		[Import]
		private IUserCredentialInfoCacheManager _userCredentialInfoCacheManager;
		[Import]
		private ILockMessageTrackingService _lockMessageTrackingManager;
		[Import]
		private ICardService _cardService;
		/// <summary>
		/// Set only by the constructor, unlike the imported fields around it.
		/// </summary>
		private ICredentialService _credentialService;
		private IDoorUpdateInfoCacheRepository _doorUpdateInfoCacheRepository;
		private ISytaroCloudService _sytaroCloudService;

		[Import]
		private AuditLogManager _auditLogManager;
		[Import]
		private DoorManager _doorManager;
		[Import]
		private INotificationService _notificationService;
		/// <summary>
		/// Backing value for PingMillis; it stays 3000 ms until the configured value is imported.
		/// </summary>
		private int _pingMillis = 3000;

		[Import]
		private IControllerCommandQueueManager _controllerCommandQueueManager;

		[Import]
		private IAdvertisementDataContextCache _advertisementDataContextCache;
		

		private CredentialEventManager _credentialEventManager;
		private IDataEventManager _userEventManager;
		[Import("SytaroConfigurationLoader.DBKey")]
		public string DBKey;

		// Throttling for "controller not found" log entries
		private readonly Dictionary<Guid, DateTime> _controllerNotFoundLastLogTime = new Dictionary<Guid, DateTime>();
		/// <summary>
		/// A missing controller GUID is logged again only after this long has passed since its last
		/// log entry.
		/// </summary>
		private readonly TimeSpan _controllerNotFoundThrottleInterval = TimeSpan.FromMinutes(5);
		/// <summary>
		/// Each miss prunes throttle entries older than this, so GUIDs that stop showing up do not
		/// stay in the map.
		/// </summary>
		private readonly TimeSpan _controllerNotFoundCleanupInterval = TimeSpan.FromHours(1);

		// Track recent controller connections to ignore unreliable HasChanges resets
		private readonly Dictionary<Guid, DateTime> _controllerConnectionTimes = new Dictionary<Guid, DateTime>();
		/// <summary>
		/// The connect handler reports this window in its debug message alongside the recorded
		/// connection time.
		/// </summary>
		private readonly TimeSpan _cachedEventIgnoreWindow = TimeSpan.FromMinutes(2);

		#region Change Detection Constants
		private const double LARGE_CHANGE_PERCENTAGE_THRESHOLD = 0.25; // 25% of total items
		private const int LARGE_CHANGE_COUNT_THRESHOLD = 10; // At least 10 items for percentage check to apply
		#endregion

		#region Geofence Support
		/// <summary>
		/// Bound view of _pendingControllerCache, filled by Bind in Initialize; it is null until
		/// Initialize has run.
		/// </summary>
		public ReadOnlyObservableCollection<Controller> PendingControllerList;
		/// <summary>
		/// Keyed by ControllerGuid, so one controller appears in the cache at most once.
		/// </summary>
		private SourceCache<Controller, Guid> _pendingControllerCache;
		#endregion

		[Import("SytaroConfigurationLoader.ControllerPingMillis")]
		public override Int32 PingMillis
		{
			get { return _pingMillis; }
			set
			{
				// Ping must be minimum of 1000ms
				var minPingMillis = 1000;
				// Example: a configured 500 is raised to 1000 with a warning, while 1000 or more
				// is kept as given.
				if (value < minPingMillis)
				{
					this.Log(new LogEntry(LoggingEventType.Warning, String.Format("SytaroConfigurationLoader.ControllerPingMillis is too small ({0}). Setting to {1}ms.", value, minPingMillis), null));
					_pingMillis = minPingMillis;
				}
				else
				{
					_pingMillis = value;
				}

			}
		}
		[Import("SytaroConfigurationLoader.ControllerPingMaxWaitMultiplier")]
		public override Single ControllerPingMaxWaitMultiplier
		{
			get
			{

				return _controllerPingMaxWaitMultiplier;
			}
			set
			{
				// Make sure the ping max wait mulitplighter has a useable value
				var minPingMaxWaitMultiplier = 2;
				// Example: a configured 1.5 becomes 2 with a warning, while 2.5 is kept.
				if (value < minPingMaxWaitMultiplier)
				{
					this.Log(new LogEntry(LoggingEventType.Warning, String.Format("SytaroConfigurationLoader.ControllerPingMillis is too small ({0}). Setting to {1}.", value, minPingMaxWaitMultiplier), null));
					_controllerPingMaxWaitMultiplier = minPingMaxWaitMultiplier;
				}
				else
				{
					_controllerPingMaxWaitMultiplier = value;
				}
			}
		}
		/// <summary>
		/// The default of 3 applies until the configured multiplier is imported.
		/// </summary>
		private float _controllerPingMaxWaitMultiplier = 3;

		/// <summary>
		/// Set at the end of Initialize so that later calls return early.
		/// </summary>
		public bool Initialized = false;

        private int AuditBundleCounter = 0;
        private int TotalBundles = 0;

		/// <summary>
		/// Each push pool list below is paired with its own lock object.
		/// </summary>
		private object _credentialInfoPushPoolLock = new object();
		private List<Guid> _credentialInfoPushPool = new List<Guid>();
		/// <summary>
		/// These two flags mark the startup window; 30 seconds after Initialize runs, the first is
		/// cleared and the second set, unless something else has ended startup already.
		/// </summary>
		private bool _isInitialStartupPush = true;
		private bool _hasCompletedInitialStartup = false;
		private object _onlineDoorInfoPushPoolLock = new object();
		private List<Guid> _onlineDoorInfoPushPool = new List<Guid>();
		private object _configureConnectorsPoolLock = new object();
		private List<Guid> _configureConnectorsPool = new List<Guid>();
		private Task ControllerPushTask = null;
		private bool runAgain = false;
		private MessageUnionSerializer mus = new MessageUnionSerializer();

        [ImportingConstructor]
        public StandardControllerCommandManager(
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

            this.Log("StandardControllerCommandManager created");
            _userCredentialInfoCacheManager = credentialCardCacheManager;
			_doorKeyManager = doorKeyManager;
            _removableRepositoryFactory = removableRepositoryFactory;
            _dataRepositoryFactory = dataRepositoryFactory;
            // This overwrites the value assigned from credentialCardCacheManager a few lines
            // above, so the userCredentialInfoCacheManager argument is the one kept.
            _userCredentialInfoCacheManager = userCredentialInfoCacheManager;
            _lockMessageTrackingManager = lockMessageTrackingManager;
			_cardService = cardService;
			_credentialService = credentialService;
            _doorUpdateInfoCacheRepository = doorUpdateInfoCacheRepository;
            _sytaroCloudService = sytaroCloudService;
            _advertisementDataContextCache = advertisementDataContextCache;

        }

        public override void Initialize()
		{
            // A second call after a completed run does nothing.
            if (Initialized) return;

			Console.WriteLine("StandardControllerCommandManager Initialize Called");

            // the CompositionBatch will automatically insert the dependency if it was not supplied
            #region Check for IUserCredentialInfoCacheManager
            if (_userCredentialInfoCacheManager == null)
			{
				this.Log(new LogEntry(LoggingEventType.Warning, "UserCredentialInfoCacheManager created directly instead of being imported"));
				// Ensures SetupEvents, which subscribes to this manager's cache, always has an
				// instance to subscribe to.
				_userCredentialInfoCacheManager = new UserCredentialInfoCacheManager(_cardService, _sytaroCloudService);
			}
            #endregion
            // The subscriptions use _userCredentialInfoCacheManager, so this call has to come
            // after the null check above.
            SetupEvents();




			// Force a refresh of all online door configuration bundle at startup.
            this.Log(new LogEntry(LoggingEventType.Information, "Refresh all online door configuration bundles at startup..."));
            _doorUpdateInfoCacheRepository.SetForceUpdateAllOnlineDoors();

            #region Geofence Control
			_pendingControllerCache = new SourceCache<Controller, Guid>(controller => controller.ControllerGuid);

			// This auto expires controllers geofences on the pending list after 5 seconds
			// This needs to be set low because in cases like diversified cards, geofences can easily be missed.
			var sub = _pendingControllerCache.Connect().ExpireAfter(x => TimeSpan.FromSeconds(5)).Bind(out PendingControllerList).DisposeMany().Subscribe();
            #endregion

            // End the initial startup mode after a delay.  This allows everyone time to connect and
            // the initial sync of credentials from the sytaro cloud to complete.
            Task.Run(async () =>
            {

                // Runs on a pool thread, so Initialize returns without waiting out the 30 seconds.
                await Task.Delay(TimeSpan.FromSeconds(30));

                // if this is still in startup mode, ensure we end 
                if (_isInitialStartupPush && !_hasCompletedInitialStartup)
                {
                    this.Log(new LogEntry(LoggingEventType.Information, "Initial startup period completed - marking startup as finished"));
                    _isInitialStartupPush = false;
                    _hasCompletedInitialStartup = true;
                }     
            });

            Initialized = true;
		}

		public override ReadOnlyObservableCollection<Controller> GetPendingControllerList()
		{
			return PendingControllerList;
		}

		/// <summary>
		/// Wires the base class's controller and door events to the handlers below, then subscribes
		/// to credential revalidation, credential cache changes and door-update data events.
		/// </summary>
		private void SetupEvents()
		{

			// Hook up controller manager events
			this.ControllerConnectedEvent += new ControllerConnectionEventHandler(ControllerCommandManager_ControllerConnectedEvent);
			this.ControllerAddressChangedEvent += new ControllerCommandManagerBase.ControllerConnectionEventHandler(ControllerCommandManager_ControllerAddressChangedEvent);
            this.ControllerDisconnectedEvent += new ControllerConnectionEventHandler(ControllerCommandManager_ControllerDisconnectedEvent);
            this.DoorStateChangedEvent += new DoorStateNotificationEventHandler(ControllerCommandManager_DoorStateChangedEvent);
			this.ControllerReaderStateChangedEvent += new ControllerReaderStateNotificationEventHandler(ControllerCommandManager_ControllerReaderStateChangedEvent);


			// Stale-credential and single-credential revalidation events come from the shared
			// CredentialEventManager instance, not from this class.
			CredentialEventManager.Instance.StaleCredentialsDetectedEvent += OnStaleCredentialsDetected;
			CredentialEventManager.Instance.SingleCredentialRevalidationEvent += OnSingleCredentialRevalidation;

			// A change in the user credentials information means the credentials should be resent to the controllers.
			// An SingleCredentialRevalidationEvent will also trigger a change to the user credentials information.
			var u = _userCredentialInfoCacheManager.UserCredentialInfoCache
				.Connect()
				.SkipInitial()
				.Throttle(TimeSpan.FromSeconds(1))
				.Subscribe( x =>
			{
				// SkipInitial ignores the cache contents present at subscription, and Throttle
				// waits for a one-second lull, so a burst of changes produces one push carrying
				// only the last change set.
				this.Log(new LogEntry(LoggingEventType.Debug, "Something changed in user credential info cache. Begin credential push to controllers."));

				// The returned task is not awaited, so failures inside it do not reach this
				// subscription.
				Task<bool> t = PushCredentialInfoOptimizedAsync(x);
			});

			// One stream of added, updated, deleted and, where supported, removed events for
			// DoorUpdateInfoCache entities.
			var onlineDoorConfigMonitor = BuildObservableForEvents(DataEventManagerController.GetDataEventManager<DoorUpdateInfoCache>());
			onlineDoorConfigMonitor.Subscribe(x =>
			{
                try {
                    // The cast expects every event from this manager to carry a
                    // DoorUpdateInfoCache; a null entity or door is filtered out below.
                    var doorUpdateInfoCache = (DoorUpdateInfoCache)x.EventArgs.UpdatedEntity;
                        if (doorUpdateInfoCache != null && doorUpdateInfoCache.Door != null && doorUpdateInfoCache.Door.DoorType == DoorType.Online)
                        {
                            this.Log("online door update info cache has changed");
                            if (doorUpdateInfoCache.Door.ControllerId.HasValue)
                            {
                                // Only online doors with a controller are queued, and the pool
                                // receives the controller's GUID rather than the door.
                                var controller = this.getControllerById(doorUpdateInfoCache.Door.ControllerId.Value);

                                AddControllerGuidToOnlineDoorInfoPushPool(controller.ControllerGuid);
                                
                            }
                        }
                } catch (Exception e) {
                    // Catching here stops an exception from one event from escaping into the code
                    // that raised it.
                    this.Log(new LogEntry(LoggingEventType.Error, "Error while listening to DoorUpdateInfoCacheUpdates", e));
                }
            });
        }

		/// <summary>
		/// Queues a remote log pull for a configured door that reports audit data, but only when
		/// EnableAutoAuditPull is true in app settings. The delay before each queued pull starts at
		/// minWait and doubles after each pull, up to 60 seconds, and returns to minWait when a
		/// door reports nothing to pull.
		/// </summary>
		private void WatchScanData()
		{
			int minWait = 3000;
			// wait is captured by every callback and task below, so they all read and change one
			// shared value.
			int wait = minWait;

			_advertisementDataContextCache.WatchForChanges((adc) =>
			{
				if (adc.Data == null)
					return;

				var enableAutoAuditPull = false;
					
					// A missing or non-boolean setting leaves auto pull turned off.
					if (!bool.TryParse(ConfigurationManager.AppSettings["EnableAutoAuditPull"], out enableAutoAuditPull))
					{
						enableAutoAuditPull = false;
					}
				

				if (adc.Data.Value.Configured == true && 
					adc.Data.Value.HasAnyAudit == true &&
					enableAutoAuditPull)
					{
					// No pull is queued while one is already pending for this door, so repeated
					// scans do not stack up requests.
					var anyPending = this._controllerCommandQueueManager.HasQueuedRemotePullLogsMessageForDoor(adc.DoorId);
					if (anyPending == false)
					{
						Task.Run(async () =>
						{
							await Task.Delay(wait);

							// Example: 3000 becomes 6000, then 12000, 24000 and 48000, and after
							// that it stays at 60000.
							wait = Math.Min(60000, wait * 2);

							// A DoorId of zero or less is skipped after the delay, but the wait
							// has already grown by then.
							if (adc.DoorId > 0)
							{
								this.Log("Getting logs for address: " + adc.Address);
								var src = new Core.Context.SourceContext() { Name = "Watch Scan Data", ContextType = Core.Context.ContextType.SystemInternal };
								await this._controllerCommandQueueManager.QueueRemotePullLogsAsync((ISourceContext)src, doorId: adc.DoorId, includeClearLogs: true);
							}
						});
					}
					
				}
				else
				if(enableAutoAuditPull)
				{
					this.Log("Log pull not needed for: " + adc.Address);
					wait = minWait;
				}

			});
		}

		/// <summary>
		/// Merges a data event manager's add, update and delete events, plus its remove event when
		/// it implements IRemovableDataEventManager, into one observable.
		/// </summary>
		private IObservable<EventPattern<DataEventArgs>> BuildObservableForEvents(IDataEventManager m)
		{
			var observableCollection = new List<IObservable<EventPattern<DataEventArgs>>>();
			// FromEventPattern attaches the handler on subscribe and detaches it when that
			// subscription is disposed.
			var added = Observable.FromEventPattern<DataEventHandler, DataEventArgs>(ev => m.EntityAddedEvent += ev, ev => m.EntityAddedEvent -= ev);
			var changed = Observable.FromEventPattern<DataEventHandler, DataEventArgs>(ev => m.EntityUpdatedEvent += ev, ev => m.EntityUpdatedEvent -= ev);
			var deleted = Observable.FromEventPattern<DataEventHandler, DataEventArgs>(ev => m.EntityDeletedEvent += ev, ev => m.EntityDeletedEvent -= ev);
			observableCollection.Add(added);
			observableCollection.Add(changed);
			observableCollection.Add(deleted);

			// Some DataEventManagers (i.e., FolderEventManager) have additional events
			if (m is IRemovableDataEventManager)
			{
				IRemovableDataEventManager rm = m as IRemovableDataEventManager;
				var removed = Observable.FromEventPattern<DataEventHandler, DataEventArgs>(ev => rm.EntityRemovedEvent += ev, ev => rm.EntityRemovedEvent -= ev);
				observableCollection.Add(removed);
			}

			return Observable.Merge(observableCollection);
        }

		
		private void ControllerCommandManager_ControllerConnectedEvent(object sender, ControllerConnectionEventArgs a)
        {
         	this.Log(String.Format("Controller connected: {0}. Total controllers connected: {1}.", a.ControllerGuid, ConnectedControllerCountSafe));

			// Track when this controller connected to ignore unreliable HasChanges resets
			lock (_controllerConnectionTimes)
			{
				// A reconnect overwrites the earlier time for the same GUID.
				_controllerConnectionTimes[a.ControllerGuid] = DateTime.UtcNow;
			}
			this.Log(new LogEntry(LoggingEventType.Debug, $"Controller {a.ControllerGuid} connection tracked - will ignore HasChanges resets for {_cachedEventIgnoreWindow.TotalMinutes} minutes"));

			// Not awaited; the handler carries on without waiting for it.
			var task = ControllerConnectionEventManager.Instance.ControllerConnectedAsync(a.ControllerGuid);

			// Push initial credentials to the newly connected controller for seeding
			this.Log(new LogEntry(LoggingEventType.Information, $"Pushing all credentials to newly connected controller {a.ControllerGuid} for seeding"));
            Task.Run(async () =>
            {
                try
                {
                    // Wait for credential cache to finish building if it's currently initializing
                    var timeout = TimeSpan.FromMinutes(2); // Maximum wait time
                    var startTime = DateTime.UtcNow;

                    // Polls once a second for up to two minutes; after the timeout the push goes
                    // ahead with whatever the cache holds.
                    while (_cardService.IsCacheBuilding)
                    {
                        if (DateTime.UtcNow - startTime > timeout)
                        {
                            this.Log(new LogEntry(LoggingEventType.Error, $"Timeout waiting for credential cache to finish building for controller {a.ControllerGuid}. Proceeding with push anyway."));
                            break;
                        }

                        this.Log(new LogEntry(LoggingEventType.Debug, "Waiting for credential cache to finish building before pushing to new controller"));
                        await Task.Delay(1000); // Check every second
                    }

                    // Push all current credentials to the newly connected controller for initial seeding
                    var allCredentials = _userCredentialInfoCacheManager.Items.ToArray();
                    if (allCredentials.Any())
                    {
                        this.Log(new LogEntry(LoggingEventType.Information, $"Pushing {allCredentials.Length} credentials to newly connected controller {a.ControllerGuid}"));
                        await DoPushCredentialInfoToControllerWithUpsertAsync(a.ControllerGuid, allCredentials);
                    }
                    else
                    {
                        this.Log(new LogEntry(LoggingEventType.Warning, $"No credentials available to push to newly connected controller {a.ControllerGuid}. Cache may still be building or empty."));
                        this.Log(new LogEntry(LoggingEventType.Information, $"Adding controller {a.ControllerGuid} to push pool as fallback"));
                        // With nothing cached, the controller is left to the pool-based push
                        // instead of a direct upsert.
                        AddControllerGuidToCredentialInfoPushPool(a.ControllerGuid);
                    }
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged, and the failure does not affect the
                    // connection itself.
                    this.Log(new LogEntry(LoggingEventType.Error, $"Failed to push credentials to newly connected controller {a.ControllerGuid}: {ex.Message}"));
                }
            });
        }

		private void ControllerCommandManager_ControllerAddressChangedEvent(object sender, ControllerConnectionEventArgs a)
        {
            try
            {
				this.Log("Controller address changed: " + a.ControllerGuid.ToString());

				Controller c = null;
                // A failed lookup is treated the same as a missing controller.
                try { c = GetControllerByControllerGuid(a.ControllerGuid); }
                catch (Exception) { /* Controller does not exist so do not bother logging it*/ }
				// Controllers with OverrideAddressInfo keep their stored host and port, and errors
				// from the update are swallowed below.
				if (c != null && c.OverrideAddressInfo == false)
				{
					c.Host = a.AddressPort.Host;
					c.Port = a.AddressPort.Port;
					c = UpdateController(c, false);
				}
			} catch (Exception)
			{
			}
        }


		/// <summary>
		/// Returns null when the repository has no controller with this GUID, with the log entry
		/// throttled per GUID. Example: misses for one GUID at 0, 3 and 6 minutes are logged at 0
		/// and 6 only.
		/// </summary>
		internal Controller GetControllerByControllerGuid(Guid controllerGuid)
		{
			var repository = this._dataRepositoryFactory.GetRepository<IControllerRepository>();
			var c = repository.GetByControllerGuid(controllerGuid);
			if (c == null)
			{
				// Throttled logging for controller not found - avoid log spam from ping timeouts
				bool shouldLog = false;
				DateTime currentTime = DateTime.UtcNow;

				// The dictionary itself is the lock, so cleanup and the check-and-set happen as
				// one step across threads.
				lock (_controllerNotFoundLastLogTime)
				{
					// Clean up old entries periodically to prevent memory leaks
					CleanupOldControllerNotFoundEntries(currentTime);

					// Check if we should log this controller not found event
					if (!_controllerNotFoundLastLogTime.TryGetValue(controllerGuid, out DateTime lastLogTime) ||
						currentTime - lastLogTime >= _controllerNotFoundThrottleInterval)
					{
						shouldLog = true;
						_controllerNotFoundLastLogTime[controllerGuid] = currentTime;
					}
				}

				if (shouldLog)
				{
					this.Log(new LogEntry(LoggingEventType.Warning, String.Format("Controller not found with guid {0}", controllerGuid), null));
				}

				return null;
			}

			// Set passwords for controllers we grab so they can be decrypted when used.
			c.GetKeyCode(DBKey);
			c.GetPassword(DBKey);

			return c;
		}

		/// <summary>
		/// Clean up controller not found entries older than the interval to prevent memory leaks
		/// </summary>
		private void CleanupOldControllerNotFoundEntries(DateTime currentTime)
		{
			var keysToRemove = new List<Guid>();

			foreach (var kvp in _controllerNotFoundLastLogTime)
			{
				// Example: with the one-hour interval, an entry last logged 61 minutes ago is
				// dropped and one from 59 minutes ago stays.
				if (currentTime - kvp.Value > _controllerNotFoundCleanupInterval)
				{
					keysToRemove.Add(kvp.Key);
				}
			}

			// Keys are removed after the loop because a Dictionary cannot be changed while it is
			// being enumerated.
			foreach (var key in keysToRemove)
			{
				_controllerNotFoundLastLogTime.Remove(key);
			}
		}

		/// <summary>
		/// Looks up a controller by its integer id; unlike the GUID lookup, it neither logs a miss
		/// nor calls GetKeyCode or GetPassword.
		/// </summary>
		private Controller getControllerById(int controllerId)
		{
            IControllerRepository repository = this._dataRepositoryFactory.GetRepository<IControllerRepository>();
            return repository.Get(controllerId);
        }

   

        private void ControllerCommandManager_ControllerDisconnectedEvent(object sender, ControllerConnectionEventArgs a)
        {
			Controller controller = GetControllerByControllerGuid(a.ControllerGuid);
			// A placeholder gives the log lines below a name for a controller the repository does
			// not know.
			if (controller == null) controller = new Controller() { Name = "UNKNOWN"};

			this.Log(new LogEntry(LoggingEventType.Warning,String.Format("Controller disconnected: {0} ({1}) ", controller.Name, a.ControllerGuid),null));
			this.Log(String.Format("Controller disconnected: {0} ({1}). Total controllers connected: {2}.", controller.Name, a.ControllerGuid, ConnectedControllerCountSafe));

			// Clean up connection time tracking for disconnected controller
			lock (_controllerConnectionTimes)
			{
				// Remove returns false if the connect handler never recorded this GUID.
				if (_controllerConnectionTimes.Remove(a.ControllerGuid))
				{
					this.Log(new LogEntry(LoggingEventType.Debug, $"Removed connection tracking for disconnected controller {a.ControllerGuid}"));
				}
			}

			// Not awaited, matching the connect handler.
			var task = ControllerConnectionEventManager.Instance.ControllerDisconnectedAsync(a.ControllerGuid);
        }
    }
}
