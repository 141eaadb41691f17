/*
 * Keeps the latest lock and sensor state and the latest reader communication states of each door
 * in memory, and serves them through the IDoorStateService contract along with lock message
 * tracking lookups. The constructor builds two DynamicData SourceCaches keyed by DoorId, binds
 * each to a read-only observable collection and logs every change set, then subscribes to the
 * singleton notification and controller connection event managers. Door state and reader state
 * events fetch or create the door's entry, overwrite its fields and push it back with AddOrUpdate.
 * A controller disconnect removes the door state entries of every door on that controller. Tracker
 * queries go straight to the imported tracking service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive.Linq;
using System.ServiceModel;
using Sytaro.Business.Contracts;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Events;
using Sytaro.Communication.Logging;
using Sytaro.Core;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Repositories;
using DynamicData;
using Sytaro.Repositories.Interfaces;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// InstanceContextMode.Single gives one shared instance whose caches outlive individual calls,
    /// and ConcurrencyMode.Multiple lets service calls and event callbacks run on that instance at
    /// the same time.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = false)]
    [Export(typeof(IDoorStateService))]
    public class DoorStateManager : ManagerBase, IDoorStateService, ILoggable
    {
        #region Fields

        /// <summary>
        /// MEF sets these [Import] fields only after the constructor has run, so the constructor
        /// never uses them; only the callbacks and service methods below do.
        /// </summary>
        [Import]
        private IDataRepositoryFactory _dataRepositoryFactory;

        [Import]
        private IRemovableDataRepositoryFactory _removableDataRepositoryFactory;

        [Import]
        private ILockMessageTrackingService _lockMessageTrackingManager;

        /// <summary>
        /// The cache is keyed by DoorId, so AddOrUpdate with a DoorId that is already present
        /// replaces that entry, and the cache holds at most one door state per door.
        /// </summary>
        private SourceCache<DoorStateNotification, int> _sourceCache;

        /// <summary>
        /// This cache is also keyed by DoorId and holds one reader state entry per door.
        /// </summary>
        private SourceCache<DoorReaderStateNotification, int> _sourceReaderCache;

        /// <summary>
        /// The constructor's Bind call fills this collection, and it follows _sourceCache as that
        /// cache changes.
        /// </summary>
        private ReadOnlyObservableCollection<DoorStateNotification> _doorStateNotificationCache;

        private ReadOnlyObservableCollection<DoorReaderStateNotification> _doorReaderStateNotificationCache;

        /// <summary>
        /// Callers get the bound view, which changes as the cache changes, rather than a snapshot
        /// like the one GetDoorStateNotifications returns.
        /// </summary>
        public ReadOnlyObservableCollection<DoorStateNotification> DoorStateNotificationCache
        {
            get => _doorStateNotificationCache;
            // Read-only: no setter
        }

        public ReadOnlyObservableCollection<DoorReaderStateNotification> DoorReaderStateNotificationCache
        {
            get => _doorReaderStateNotificationCache;
            // Read-only: no setter
        }

        #endregion Fields

        #region Constructors

        public DoorStateManager()
        {
            System.Console.WriteLine("-----------------DoorStateManager Created-----------------");

            _sourceCache = new SourceCache<DoorStateNotification, int>(x => x.DoorId);

            // Connect returns the change stream, which is subscribed twice below: once to keep the
            // bound collection in step and once for logging.
            var observableChanges = _sourceCache.Connect();

            // Bind only sets up the pipeline; the Subscribe call starts it, and without it
            // _doorStateNotificationCache would stay empty.
            observableChanges
                .Bind(out _doorStateNotificationCache)
                .Subscribe(); // Use subscribe before logging, in case the collection is needed for logging.
            
            // Log applied changes
            observableChanges
                .Where(x => x != null)
                .Subscribe(x =>
                {
                    // A change set can hold several changes. For a removal, Current is the removed
                    // item, so a controller disconnect also logs each removed door's last state.
                    foreach (var change in x)
                    {
                        var changedDoorStateNotification = change.Current;

                        this.Log(new LogEntry(LoggingEventType.Information, $"Door state change detected - Lock State:{changedDoorStateNotification.LockState}" +
                                                                            $" Door Position {changedDoorStateNotification.DoorPositionState} ", null));
                    }
                });


            _sourceReaderCache = new SourceCache<DoorReaderStateNotification, int>(x => x.DoorId);

            var readerObservableChanges = _sourceReaderCache.Connect();

            readerObservableChanges
                .Bind(out _doorReaderStateNotificationCache)
                .Subscribe(); // Use subscribe before logging, in case the collection is needed for logging.

            // Log applied changes
            readerObservableChanges
                .Where(x => x != null)
                .Subscribe(x =>
                {
                    // An exception while building a log line ends logging for the rest of that
                    // change set; the binding subscription above is separate and is not affected.
                    try
                    {
                        foreach (var change in x)
                        {
                            var changedDoorStateNotification = change.Current;
                            // This list collects the reader comm state names that are joined into
                            // one log line.
                            var states = new List<string>();
                            if (changedDoorStateNotification?.ReaderStates != null)
                            {
                                foreach (var readerState in changedDoorStateNotification
                                    .ReaderStates)
                                {
                                    // Once two states are collected, any further unresponsive
                                    // readers are left out of the line, while responsive ones are
                                    // still added. For example, readers A, B and C unresponsive
                                    // and D responsive give three entries: A's, B's and D's.
                                    if (states.Count >= 2 &&
                                        readerState.CommState == LockReaderCommState.COMM_STATE_UNRESPONSIVE)
                                    {
                                    }
                                    else
                                    {
                                        states.Add(readerState.CommState.ToString());
                                    }
                                }
                            }

                            // The states are joined with commas. An empty list, when ReaderStates
                            // is null or empty, still logs the door id.
                            this.Log(new LogEntry(LoggingEventType.Information, $"ReaderState change detected for doorId:{changedDoorStateNotification.DoorId} reader states:{string.Join(",", states)} ", null));
                        }
                    }
                    catch
                    {
                    }
                });

            // Subscribing to the event managers last means both caches and their subscriptions
            // exist before any event can arrive.
            var notificationEventManager = DoorStateNotificationEventManager.Instance;
            System.Console.WriteLine("Setting up DoorStateChangeEvent Event");
            notificationEventManager.DoorStateChangeEvent += DoorStateChangeEvent;
            System.Console.WriteLine("Setting up DoorReaderStateChangeEvent Event");
            notificationEventManager.DoorReaderStateChangeEvent += DoorReaderChangeEvent;

            var connectionEventManager = ControllerConnectionEventManager.Instance;
            System.Console.WriteLine("Setting up ControllerDisconnectedEvent Event");
            connectionEventManager.ControllerDisconnectedEvent += DisconnectedEvent;
        }

        #endregion Constructors

        /// <summary>
        /// This and the following tracker methods pass their arguments to the imported tracking
        /// service and return its result unchanged.
        /// </summary>
        public IEnumerable<LockMessageTrackerItem> GetLockMessageTrackerItems()
        {
            return _lockMessageTrackingManager.GetLockMessageTrackerItems();
        }

        public IEnumerable<LockMessageTrackerItem> GetAllLockMessageTrackerItemsForDoor(int doorId)
        {
            return _lockMessageTrackingManager.GetLockMessageTrackerItems(doorId);
        }

        public LockMessageTrackerItem GetLatestLockMessageTrackerItemsForDoor(int doorId, LockMessageType lockMessageType)
        {
            return _lockMessageTrackingManager.GetLatestLockMessageTrackerItem(doorId, lockMessageType);
        }

        public IEnumerable<LockMessageTrackerItem> GetLatestLockMessageTrackerItemsForDoors()
        {
            return _lockMessageTrackingManager.GetLatestLockMessageTrackerItems();
        }

        /// <summary>
        /// ToList takes a snapshot list, so later cache changes do not alter it. The entries are
        /// still the same objects that DoorStateChangeEvent updates in place.
        /// </summary>
        public IEnumerable<DoorStateNotification> GetDoorStateNotifications()
        {
            return _sourceCache.Items.ToList();
        }

        public IEnumerable<DoorReaderStateNotification> GetDoorReaderStateNotifications()
        {
            return _sourceReaderCache.Items.ToList();
        }

        public LockMessageTrackerItem GetLatestLockMessageTrackerItemsForUuid(Guid messageUuid)
        {
            return _lockMessageTrackingManager.GetLatestLockMessageTrackerItemsForUuid(messageUuid);
        }
        #region Event Callbacks

        /// <summary>
        /// Runs when a controller disconnects and drops the cached door state of each door assigned
        /// to that controller, looked up by controller GUID.
        /// </summary>
        private void DisconnectedEvent(object sender, ControllerEventArgs a)
        {
            var controllerRep = _dataRepositoryFactory.GetRepository<IControllerRepository>();
            var doorRep = _removableDataRepositoryFactory.GetRepository<IDoorRepository>();

            var controller = controllerRep.GetByControllerGuid(a.ControllerGuid);
            // If no controller matches the GUID, nothing is removed.
            if (controller !=null)
            {
                this.Log($"Remove door states for all doors connected to controller {controller.Name}");
                var doors = doorRep.GetDoorsWithController(controller.ControllerId);

                var doorIds = doors.Select(x => x.DoorId);
                // Only the door state cache is cleared here; reader state entries for these doors
                // stay in _sourceReaderCache.
                _sourceCache.Remove(doorIds);
            }
            
        }

        private void DoorStateChangeEvent(object sender, DoorStateNotificationEventArgs eventItem)
        {
            System.Console.WriteLine("Door State Change Event");

            // Reusing the existing object keeps fields this event does not set, notably
            // DoorBatteryState when the event reports Unknown. A door not yet cached starts from a
            // fresh notification.
            var doorStateNotification = _sourceCache.Items.Where(x => x.DoorId == eventItem.DoorId).FirstOrDefault();
            if (doorStateNotification == null)
            {
                doorStateNotification = new DoorStateNotification();
            }

            doorStateNotification.DoorId = eventItem.DoorId;
            // The raw values from the event are cast directly to the lock, mute and stimuli enums.
            doorStateNotification.LockState = (LockState)eventItem.DoorStateChange.State;
            doorStateNotification.Mues = (LockState)eventItem.DoorStateChange.Mues;
            doorStateNotification.Stimuli = (Stimuli)eventItem.DoorStateChange.Stimuli;
            doorStateNotification.SensorState = new SensorState()
            {
                REX = eventItem.DoorStateChange.Rex,
                DPS = eventItem.DoorStateChange.Dps,
                Enclosure = eventItem.DoorStateChange.Enclosure,
                Alert = eventItem.DoorStateChange.Alert,
                AlertCode = eventItem.DoorStateChange.AlertCode
            };
            // Dps true maps to DOOR_CLOSED and false maps to DOOR_OPEN.
            doorStateNotification.DoorPositionState = eventItem.DoorStateChange.Dps ? DoorPositionState.DOOR_CLOSED : DoorPositionState.DOOR_OPEN;
            // Unknown means the event carried no battery reading, so the previous value is kept
            // instead of being overwritten.
            if (eventItem.DoorBatteryState != DoorBatteryState.Unknown)
            {
                doorStateNotification.DoorBatteryState = eventItem.DoorBatteryState;
            }

            // AddOrUpdate emits an Add for a new DoorId and an Update otherwise, and that change
            // reaches the bound collection and the logging subscription.
            _sourceCache.AddOrUpdate(doorStateNotification);
           
        }

        /// <summary>
        /// Replaces the cached reader states of the event's door with the states carried by the
        /// event.
        /// </summary>
        private void DoorReaderChangeEvent(object sender, DoorReaderStateNotificationEventArgs eventItem)
        {
            var doorReaderStateNotification = _sourceReaderCache.Items.Where(x => x.DoorId == eventItem.DoorId).FirstOrDefault();
            if (doorReaderStateNotification == null)
            {
                doorReaderStateNotification = new DoorReaderStateNotification();
            }

            doorReaderStateNotification.DoorId = eventItem.DoorId;
            // The whole list is rebuilt from the event each time, so a reader missing from the
            // event is no longer listed for the door.
            doorReaderStateNotification.ReaderStates =
                eventItem.ReaderCommStates.Select(x => new ReaderState()
                {
                    ReaderId = (int)x.ReaderId,
                    CommState = (LockReaderCommState)x.CommState,
                    SupportsEncryption = x.SupportsEncryption,
                    EncryptionEnabled = x.EncryptionEnabled
                }).ToList();

            _sourceReaderCache.AddOrUpdate(doorReaderStateNotification);

        }

        #endregion Event Callbacks

    }
}
