using Google.Protobuf;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using DynamicData;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Events;
using Sytaro.Business.Managers.Util;
using Sytaro.Communication.Common;
using Sytaro.Communication.Logging;
using Sytaro.Core.Enums;
using Sytaro.Core.Events;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// This cache holds BLE lock information to transfer to Hub Software.
    /// Data is maintained in an in-memory cache. Data will update based
    /// events that occur such as note changes, key changes, etc.
    /// </summary>
    [Export(typeof(ILockInfoCacheManager))]
    public class LockInfoCacheManager : ILockInfoCacheManager, ILoggable
    {
        /// <summary>
        /// DBKey is passed to GetKeyBytes to decode each stored BLE key. It must be imported before
        /// any lock is converted.
        /// </summary>
        [Import("SytaroConfigurationLoader.DBKey")]
        public string DBKey;

        private Google.Protobuf.ByteString _systemIdBytes;
        private System.Guid _systemId;

        [Import]
        protected DoorKeyManager _doorKeyManager = null;
        [Import]
        private IDoorService _doorService;
        private readonly ReadOnlyObservableCollection<Models.AcsMpd.Lock> _items;
        private SourceCache<Models.AcsMpd.Lock, uint> _sourceCache;
        private IObservableCache<Models.AcsMpd.Lock, uint> _readonlyLockCache;
        
        // to prevent the many rapid updates that result when setting a door handle type.  Currently logic does 15-20 updates to the door.
        // this app wide event manager does not support MANY updates to the source cache in a short time span, 
        // so this debounce will prevent excessive updates in
        // such cases.  After the first update, the Task.Wait() call will block other threads until the cahce is updated, therefore
        // changes being made to the lock will reflected in the lock cache.  This approach seems to have improved performance in both
        // the server and Client.
        private readonly ConcurrentDictionary<int, DateTime> _lastLockCacheUpdates = new ConcurrentDictionary<int, DateTime>();
        private readonly TimeSpan _lockCacheDebounceTime = TimeSpan.FromMilliseconds(200);
        private readonly ConcurrentDictionary<int, bool> _pendingLockCacheUpdates = new ConcurrentDictionary<int, bool>();
        
        [Import("SytaroConfigurationLoader.SystemId")]
        public System.Guid SystemId
        {
            set
            {
                _systemId = value;
                // The byte form is recomputed whenever the id is set, so the two fields stay in
                // step.
                _systemIdBytes = GuidHelper.GetUuidByteStringFromGuid(_systemId);
            }
            get
            {
                return _systemId;
            }
        }

        public ReadOnlyObservableCollection<Models.AcsMpd.Lock> Items => _items;

        public IObservableCache<Models.AcsMpd.Lock, uint> ReadonlyLockCache => _readonlyLockCache;

        public LockInfoCacheManager()
        {
            // Added doors use the update handler as well, since both go through
            // AddOrUpdateLockToCache. Deleted and removed doors both drop the cache entry.
            var doorEventManager = DataEventManagerController.GetRemovableDataEventManager<Door>();
            doorEventManager.EntityAddedEvent += door_EntityUpdatedEvent;
            doorEventManager.EntityUpdatedEvent += door_EntityUpdatedEvent;
            doorEventManager.EntityDeletedEvent += door_EntityDeletedEvent;
            doorEventManager.EntityRemovedEvent += door_EntityDeletedEvent;
            
            var doorKeyEventManager = DataEventManagerController.GetDataEventManager<DoorKey>();
            doorKeyEventManager.EntityAddedEvent += doorKey_EntityUpdatedEvent;
            doorKeyEventManager.EntityUpdatedEvent += doorKey_EntityUpdatedEvent;

            var doorGroupEventManager = DataEventManagerController.GetDataEventManager<DoorGroup>();
            doorGroupEventManager.EntityUpdatedEvent += DoorGroupEventManager_EntityUpdatedEvent;

            // The cast assumes the registered manager for TimeSchedule is a
            // TimeScheduleEventManager. If it is not, the constructor throws InvalidCastException.
            var timeScheuleEventManager = (TimeScheduleEventManager)DataEventManagerController.GetDataEventManager<TimeSchedule>();
            timeScheuleEventManager.EntityUpdatedEvent += TimeScheduleEventManager_EntityUpdatedEvent;
            timeScheuleEventManager.EntityRemovedEvent += TimeScheduleEventManager_EntityRemovedEvent;

            var calendarEventManager = DataEventManagerController.GetRemovableDataEventManager<Calendar>();
            calendarEventManager.EntityUpdatedEvent += CalendarEventManager_EntityUpdatedEvent;
            calendarEventManager.EntityRemovedEvent += CalendarEventManager_EntityRemovedEvent;

            var doorExtendedPropsEventManager = DataEventManagerController.GetDataEventManager<DoorExtendedProperties>();
            doorExtendedPropsEventManager.EntityAddedEvent += doorExtendedPropertiesEventManager_EntityUpdatedEvent;
            doorExtendedPropsEventManager.EntityUpdatedEvent += doorExtendedPropertiesEventManager_EntityUpdatedEvent;

            var doorUpdateEventManager = DataEventManagerController.GetDataEventManager<DoorUpdateInfoCache>();
            doorUpdateEventManager.EntityUpdatedEvent += doorUpdateInfoCacheEventManager_EntityUpdatedEvent;
            
            // Was getting "CollectionReType(MoveEventArgs)" exceptions when using property argument [AsObservableCache].  Added in explicit declaration
            _sourceCache = new SourceCache<Models.AcsMpd.Lock, uint>(x => x.LockId);
            IObservable<IChangeSet<Models.AcsMpd.Lock, uint>> readOnlyObservableCollection = _sourceCache.Connect();
            // Binds the cache to Items. The subscription is never disposed, so it lives as long as
            // this instance.
            var cleanup = readOnlyObservableCollection.Bind(out _items).DisposeMany().Subscribe();
        }

        private void doorExtendedPropertiesEventManager_EntityUpdatedEvent(object sender, DataEventArgs a)
        {
            AddOrUpdateLockToCache(a.EntityId);
        }

        private void doorUpdateInfoCacheEventManager_EntityUpdatedEvent(object sender, DataEventArgs a)
        {
            AddOrUpdateLockToCache(a.EntityId);
        }

        private void DoorGroupEventManager_EntityUpdatedEvent(object sender, DataEventArgs a)
        {
            // A group change refreshes every door in that group, one at a time. Each door still
            // passes through its own debounce check.
            var doors = _doorService.GetDoorsByDoorGroupAsKeyValue(a.EntityId);
            foreach (var door in doors)
            {
                AddOrUpdateLockToCache(door.Key);
            }
        }

        private void TimeScheduleEventManager_EntityUpdatedEvent(object sender, DataEventArgs a)
        {
            var updatedDoors = _doorService.GetDoorsAssignedToTimeSchedule(a.EntityId);
            this.Log(new LogEntry(LoggingEventType.Debug, String.Format("Time Schedule changed. Updating Lock Info for {0} assigned doors", updatedDoors.Count())));
            foreach (var door in updatedDoors)
            {
                this.Log(new LogEntry(LoggingEventType.Debug, "Updating Lock Info for door " + door.Name + " due to TimeSchedule change"));
                AddOrUpdateLockToCache(door.DoorId);
            }
        }

        private void CalendarEventManager_EntityUpdatedEvent(object sender, DataEventArgs a)
        {
            var updatedDoors = _doorService.GetDoorsAssignedToCalendar(a.EntityId);
            this.Log(new LogEntry(LoggingEventType.Debug, String.Format("Calendar changed. Updating Lock Info for {0} assigned doors", updatedDoors.Count())));
            foreach (var door in updatedDoors)
            {
                this.Log(new LogEntry(LoggingEventType.Debug, "Updating Lock Info for door " + door.Name + " due to Calendar change"));
                AddOrUpdateLockToCache(door.DoorId);
            }
        }

        private void CalendarEventManager_EntityRemovedEvent(object sender, DataEventArgs a)
        {
            var updatedDoors = _doorService.GetDoorsAssignedToCalendar(a.EntityId);
            this.Log(new LogEntry(LoggingEventType.Warn, String.Format("Calendar Removed! Resetting to default and updating Lock Info for {0} assigned doors", updatedDoors.Count())));
            foreach (var door in updatedDoors)
            {
                // Each door on the removed calendar is moved to calendar id 1 and saved before its
                // cache entry is refreshed.
                door.CalendarId = 1; // this will set it to the Default holidays calendar.
                _doorService.UpdateDoor(door);
                this.Log(new LogEntry(LoggingEventType.Debug, "Updating Lock Info for door " + door.Name + " due to Calendar removal"));
                AddOrUpdateLockToCache(door.DoorId);
            }
        }
        private void TimeScheduleEventManager_EntityRemovedEvent(object sender, DataEventArgs a)
        {
            var updatedDoors = _doorService.GetDoorsAssignedToTimeSchedule(a.EntityId);
            // Only the schedule slots that point at the removed schedule are cleared. The other
            // slots on the same door are kept.
            this.Log(new LogEntry(LoggingEventType.Warn, String.Format("Time Schedule Removed! Resetting door schedule to defaults and updating Lock Info for {0} assigned doors", updatedDoors.Count())));
            foreach (var door in updatedDoors)
            {
                this.Log(new LogEntry(LoggingEventType.Debug, "Updating Lock Info for door " + door.Name + " due to TimeSchedule removal"));
                if (door.UnlockTimeScheduleId == a.EntityId)
                    door.UnlockTimeScheduleId = null;
                if (door.ToggleEnableTimeScheduleId == a.EntityId)
                    door.ToggleEnableTimeScheduleId = null;
                if (door.CardOnlyTimeScheduleId == a.EntityId)
                    door.CardOnlyTimeScheduleId = null;
                // The door is saved before the cache refresh so the reload reads the cleared
                // schedule ids. This save may itself raise a door update event, which the debounce
                // can then defer.
                _doorService.UpdateDoor(door);
                AddOrUpdateLockToCache(door.DoorId);
            }
        }

        private void door_EntityUpdatedEvent(object sender, DataEventArgs a)
        {
            AddOrUpdateLockToCache(a.EntityId);
        }

        private void door_EntityDeletedEvent(object sender, DataEventArgs a)
        {
            // EntityId is cast to uint to match the cache key. A negative id would wrap around to
            // a large key that is not in the cache.
            RemoveLockFromCache((uint)a.EntityId);
        }

        private void doorKey_EntityUpdatedEvent(object sender, DataEventArgs a)
        {
            // Key events carry the key id, not the door id, so the key is loaded to find its door.
            // If the key can no longer be found, nothing is refreshed.
            var doorKey = _doorKeyManager.GetDoorKey(a.EntityId);

            if (doorKey != null)
            {
                this.AddOrUpdateLockToCache(doorKey.DoorId);
            }
        }

        /// <summary>
        /// Debounce per door: if the door is already in the cache and its last accepted update was
        /// under 200 ms ago, the call schedules one trailing refresh after the window instead of
        /// refreshing now. Example: accepted at t=0, calls at t=120 and t=190 are folded into a
        /// single refresh about 200 ms after t=120, which becomes the new reference time.
        /// </summary>
        private void AddOrUpdateLockToCache(int doorId)
        {
            // Debounce: skip updates for the same door within a short time window.
            DateTime now = DateTime.Now;
            // The debounce applies only to doors already in the cache, so the first update for a
            // new door is never skipped, whatever the dictionary holds.
            var keyPresent = _sourceCache.Lookup((uint)doorId).HasValue;
            if (keyPresent && _lastLockCacheUpdates.TryGetValue(doorId, out var lastUpdate))
            {
                // skip lock update for "lickCacheDebounceTime" after setting due to multiple quick updates that slow down the UI.
                 if ((now - lastUpdate) >= _lockCacheDebounceTime) 
                 {
                    // Update the dictionary with the new time.
                    _lastLockCacheUpdates[doorId] = now;
                }
                else 
                {
                    // Within the debounce window, so defer this update to the end of the window.
                    Console.WriteLine("Deferring Lock cache update due to debouncing");
                    if (_pendingLockCacheUpdates.TryAdd(doorId, true))
                    {
                        _ = Task.Run(async () =>
                        {
                            await Task.Delay(_lockCacheDebounceTime);
                            _pendingLockCacheUpdates.TryRemove(doorId, out _);
                            _lastLockCacheUpdates[doorId] = DateTime.Now;
                            await AddOrUpdateLockToCacheAsync(doorId);
                        });
                    }
                    return;
                }
            }
            else
            {
                // First update for this doorId or missing from dictionary for whatever reason.
                _lastLockCacheUpdates[doorId] = now;
            }
            
            // opportunistically get rid of old debounce entries of more than 5 minutes old to prevent infinite growth of the dictionary for long running data servers
            var cutoffTime = now - TimeSpan.FromMinutes(5);
            // Any entry older than 5 minutes is dropped on each call, so the dictionary holds at
            // most the doors touched in the last 5 minutes. The scan is over the whole dictionary,
            // so each call costs time in proportion to its size.
            var staleKeys = _lastLockCacheUpdates
                .Where(kvp => kvp.Value < cutoffTime)
                .Select(kvp => kvp.Key)
                .ToList();
            
            foreach (var keyToRemove in staleKeys)
            {
                Console.WriteLine("Removing old lock cache entries from debounce dictionary ");
                _lastLockCacheUpdates.TryRemove(keyToRemove, out _);
            }
            
            // make sure that the sourceCache contains data
            if (_sourceCache.Count == 0)
            {
                // An empty cache is rebuilt from every door rather than patched for one, and the
                // calling thread blocks until that rebuild ends. This also covers the first event
                // after startup, because the constructor leaves the cache empty.
                InitializeAsync().Wait();
            }
            else
            {
                // Top level entities are removable, 
                // we need to remove the cache item if the door is being removed.
                // Let ReloadSourceCacheAsync handle it.

                // We do not remove the key from the cache here, because doing so seems to cause the cache to get mixed up.
                _ = Task.Run(async () =>
                {
                    // Runs in the background, so the caller returns before the cache holds the
                    // change. Exceptions from this task are not observed by anyone.
                    await AddOrUpdateLockToCacheAsync(doorId);
                });
            }
        }
        /// <summary>
        /// Loads one door with its keys and puts it in the cache, retrying if the door is not yet
        /// readable. Example: 3 attempts with waits of 50 ms and then 100 ms, so the longest wait
        /// is 150 ms before the warning is logged.
        /// </summary>
        private async Task AddOrUpdateLockToCacheAsync(int doorId)
        {
            // If the door is newly added and cache is stale, this method will be called again to update the cache.
            int maxRetries = 3;
            int retryDelay = 50; // 50ms - initial retry delay

            for (int attempt = 1; attempt <= maxRetries; attempt++)
            {
                var doorUpdate = _doorService.GetDoorWithKeys(doorId);

                if (doorUpdate != null)
                {
                    // A door with DeleteFlag set is never added or refreshed here. Its removal is
                    // left to the delete handlers wired in the constructor.
                    if (doorUpdate.DeleteFlag)
                    {
                        // Door is marked for deletion - don't cache it
                        // The door deletion handler (door_EntityDeletedEvent) will handle cache removal
                        this.Log(new LogEntry(LoggingEventType.Warn,
                            $"Deleted door (name:{doorUpdate.Name}|DoorId:{doorUpdate.DoorId}) was changed. Skip cache add. "));
                        return;
                    }

                    // DoorId 0 is not cached. It still counts as found and ends the retries.
                    if (doorUpdate.DoorId != 0 && !doorUpdate.DeleteFlag)
                    {
                        var asLock = DoorToLockConverter(doorUpdate);
                        uint asLockId = asLock.LockId;
                        // The cache is keyed by LockId, which is the DoorId cast to uint, so this
                        // replaces any earlier entry for the same door.
                        _sourceCache.AddOrUpdate(asLock);

                        this.Log($"Lock cache updated for Door {doorUpdate.Name} (DoorId:{doorUpdate.DoorId}) - LastUpdatedMillis: {asLock.LastUpdatedMillis} (attempt {attempt})");
                    }
                    return; // Successfully found and processed the door
                }

                if (attempt < maxRetries)
                {
                    await Task.Delay(retryDelay);
                    retryDelay *= 2; // 50ms, 100ms
                }
            }

            // Door was not found within retry attempts
            this.Log(new LogEntry(LoggingEventType.Warn, $"Door not found after {maxRetries} attempts - id: {doorId}"));
        }

        private void RemoveLockFromCache(uint Id)
        {
            _sourceCache.Remove(Id);
        }

        private void ReloadSourceCacheEvent(object sender, DataEventArgs a)
        {
            _ = ReloadSourceCacheAsync();
        }

        // This approach fixed a cache refresh bug - when calling Tasks.Wait first, the results came back inconsistently.
        // Replacing that logic with an await Task.Run fixed the cache issue
        public async Task InitializeAsync()
        {
            await ReloadSourceCacheAsync();
        }
        
        /// <summary>
        /// Rebuilds the whole cache from every door on a pool thread. Clearing and adding happen
        /// inside one Edit, so subscribers see a single change set.
        /// </summary>
        private Task ReloadSourceCacheAsync()
        {
            return Task.Run(() =>
            {
                var stopWatch = new System.Diagnostics.Stopwatch();
                stopWatch.Start();

                var allDoors = _doorService.GetAllDoorsWithKeys();
                
                try
                {
                    // Convert doors to LockInfo objects.
                    foreach (var door in allDoors)
                    {
                        var lockObject = DoorToLockConverter(door);
                        if (lockObject == null)
                        {
                            this.Log(new LogEntry(LoggingEventType.Error, $"Trouble converting door {door.Name} to lock info object"));
                        }
                    }
                    var convertedLockList = allDoors.Select(door => DoorToLockConverter(door)).Where(x => x != null);
                    var itemsNotConverted = allDoors.Select(door => DoorToLockConverter(door)).Where(x => x == null);

                    // Count() runs the conversion query again each time it is called.
                    if (itemsNotConverted.Count() > 0)
                    {
                        this.Log(new LogEntry(LoggingEventType.Error, $"There are {itemsNotConverted.Count()} number of doors that cannot be converted to lock info objects"));
                    }

                    if (convertedLockList != null)
                    {
                        // clear the event cache;
                        _sourceCache.Edit(innerCache =>
                        {
                            innerCache.Clear();
                            // The add goes through innerCache so clear and add form one change set.
                            innerCache.AddOrUpdate(convertedLockList);
                        });
                    }
                }
                catch (Exception ex)
                {
                    this.Log(new LogEntry(LoggingEventType.Error, "Lock Info Cache update failure", ex));
                }

                stopWatch.Stop();
                this.Log($"Rebuilt lock info cache. Rebuild time: {stopWatch.ElapsedMilliseconds} Elapsed Milliseconds");
            });
        }

        /// <summary>
        /// Builds the lock record for one door and returns null when the door has no key list or
        /// conversion throws. Null text fields become "Unknown" or "". When DoorExtendedProperties
        /// is missing, an empty one is attached to the door object itself.
        /// </summary>
        private Models.AcsMpd.Lock DoorToLockConverter(Door door)
        {
            var doorName = door.Name ?? "Unknown";
            var timeZone = door.TimeZone.ComputedValue != null ? door.TimeZone.ComputedValue : "Unknown";
            var notes = door.Notes != null ? door.Notes : "";
            if (door.DoorExtendedProperties == null)
                door.DoorExtendedProperties = new DoorExtendedProperties();
            var bluetoothAddress = door.DoorExtendedProperties.BluetoothAddresses?.FirstOrDefault() ?? "";
            var hasUpdates = door.DoorExtendedProperties != null ? door.DoorExtendedProperties.HasUpdates : true;

            try
            {
                // A null key list means the door was loaded without keys. It is left out of the
                // cache instead of being cached with no keys.
                if (door.DoorKeys == null)
                    return null;
                
                var lockObject = new Models.AcsMpd.Lock()
                {
                    LockId = (uint)door.DoorId,
                    Name = doorName,
                    BluetoothAddress = bluetoothAddress,
                    LocationId = door.LocationId,
                    Timezone = timeZone,
                    Notes = notes ?? "",
                    LockModel = door.LockModel ?? "",
                    LockMode = (int)door.LockMode.ComputedValue,
                    HasUpdates = hasUpdates,
                    DoorType = (Models.AcsMpd.DoorType)door.DoorType
                };
                
                if (door != null)
                {
                    try
                    {
                        // Only BLE keys are copied, decoded with DBKey. If that fails, the lock is
                        // still returned with an empty key list, and an error is logged.
                        lockObject.BleKeys.Add(ConvertBLEDoorKeysToKeys(door.DoorKeys));
                    }
                    catch (Exception ex)
                    {
                        this.Log(new LogEntry(LoggingEventType.Error,
                            $"Trouble accessing BLE keys for lock - {lockObject.Name}. Key reset is needed", ex));
                    }

                    // With no keys, the door's own modified time is used as the update time.
                    if (door.DoorKeys == null || door.DoorKeys.Count == 0)
                    {
                        lockObject.LastUpdatedMillis = DateHelper.GetMillisFromEpochUlong(door.ModifiedDateTime);
                        return lockObject;
                    }
                    
                    // this accomodates that adding a door key is also changing lock data that needs to be recorded.
                    var youngestKey = door.DoorKeys.OrderByDescending(x => x.ModifiedDateTime)
                        .Select(x => x.ModifiedDateTime).First();
                    var mostCurrentUpdate = youngestKey > door.ModifiedDateTime ? youngestKey : door.ModifiedDateTime;
                    
                    if (door.DoorExtendedProperties.BatteryStatusLastUpdated.HasValue
                        && door.DoorExtendedProperties.BatteryStatusLastUpdated > mostCurrentUpdate)
                    {
                        mostCurrentUpdate = door.DoorExtendedProperties.BatteryStatusLastUpdated.Value;
                    }

                    lockObject.LastUpdatedMillis = DateHelper.GetMillisFromEpochUlong(mostCurrentUpdate);

                    return lockObject;
                }
            }
            catch (Exception)
            {
                if (door != null)
                {
                    this.Log(new LogEntry(LoggingEventType.Error, String.Format($"Error caching door {door.Name} ({door.DoorId})")));
                }
                else
                {
                    this.Log(new LogEntry(LoggingEventType.Error, $"Error caching unknown door"));
                }
            }
            return null;
        }

        /// <summary>
        /// Filters to BLE keys. The result is lazy, so the decoding runs when BleKeys.Add
        /// enumerates it, inside the caller's try block.
        /// </summary>
        private IEnumerable<Models.Shared.Key> ConvertBLEDoorKeysToKeys(IEnumerable<DoorKey> allDoorKeys)
        {
            var bleDoorKeys = allDoorKeys.Where(x => x.DoorKeyType == DoorKeyType.BLE);
            var keys = bleDoorKeys.Select(k => new Models.Shared.Key
            {
                KeyVersion = k.Version,
                KeyBytes = ByteString.CopyFrom(k.GetKeyBytes(DBKey)),
            });

            return keys;
        }

        /// <summary>
        /// Reads BLE keys from the key manager instead of from the loaded door.
        /// </summary>
        private IEnumerable<Models.Shared.Key> GetDoorBLEKeys(Door door)
        {
            var bleDoorKeys = _doorKeyManager.GetDoorKeys(door.DoorId, DoorKeyType.BLE);

            return bleDoorKeys.Select(k => new Models.Shared.Key
            {
                KeyVersion = k.Version,
                KeyBytes = ByteString.CopyFrom(k.GetKeyBytes(DBKey)),
            });
        }
    }
}
