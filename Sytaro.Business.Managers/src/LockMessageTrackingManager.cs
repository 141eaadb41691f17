/*
 * Keeps lock message trackers in a DynamicData cache keyed by LockMessageUUID, removes them after
 * their ExpireDateTime, and answers queries about them by door, message type and UUID. Writes end
 * in a cache AddOrUpdate or Remove so that change notifications flow out. Those notifications feed
 * both the bound Items collection and any callbacks registered through WatchForChanges. The
 * queries read a snapshot of the cache and sort it by LastUpdatedDateTime, newest first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Sytaro.Communication.Logging;
using Models.AcsController;
using DynamicData;
using DynamicData.Kernel;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Core.Enums;
using Sytaro.Business.Entities;

namespace Sytaro.Business.Managers
{
    [Export(typeof(ILockMessageTrackingService))]
    public class LockMessageTrackingManager : ILockMessageTrackingService, ILoggable
    {
        public ReadOnlyObservableCollection<LockMessageTrackerItem> Items => _items;
        private readonly ReadOnlyObservableCollection<LockMessageTrackerItem> _items;
        /// <summary>
        /// Single store for all trackers; adding an item whose LockMessageUUID is already cached
        /// replaces the earlier one.
        /// </summary>
        SourceCache<LockMessageTrackerItem, Guid> _sourceCache;        
        IObservable<IChangeSet<LockMessageTrackerItem, Guid>> _observableMessageTrackingUpdates;

        public LockMessageTrackingManager()
        {            
            _sourceCache = new SourceCache<LockMessageTrackerItem, Guid>(x => x.LockMessageUUID);
            _observableMessageTrackingUpdates = _sourceCache.Connect();

            // The selector gives the time left until ExpireDateTime, and the cache is checked
            // every 10 minutes on the task pool, so an item can outlive its ExpireDateTime by up
            // to that interval; an item already past due gives a negative span and goes at the
            // next check.
            var autoRemover = _sourceCache
                .ExpireAfter(x => x.ExpireDateTime.Subtract(DateTime.UtcNow), TimeSpan.FromMinutes(10), System.Reactive.Concurrency.TaskPoolScheduler.Default)
                .Subscribe(expiredItems => {
                    this.Log(new LogEntry(Communication.Logging.LoggingEventType.Debug, $"{expiredItems.Count()} number of message trackers expired from cache"));
                });

            // Items mirrors the cache through this binding, changed on whichever thread changes the
            // cache (the expiry runs on the task pool); the reads below take the cache's own snapshot.
            var watcher = _observableMessageTrackingUpdates           
            .Bind(out _items, 25)
            .Subscribe();
        }

        public IEnumerable<LockMessageTrackerItem> GetLockMessageTrackerItems()
        {            
            return _sourceCache.Items.ToList();
        }

        public IEnumerable<LockMessageTrackerItem> GetLockMessageTrackerItems(int doorId)
        {            
            // Returns every tracker for the door, newest first, or an empty list when the door has
            // none.
            return _sourceCache.Items.OrderByDescending(x => x.LastUpdatedDateTime).Where(x => x.DoorId == doorId).ToList();
        }

        public LockMessageTrackerItem GetLatestLockMessageTrackerItem(int doorId, LockMessageType lockMessageType)
        {
            // LockMessageType.LM_GENERIC acts as a wildcard that matches any message type for the
            // door. Returns null when nothing matches.
            var item = _sourceCache.Items.OrderByDescending(x => x.LastUpdatedDateTime).Where(x => x.DoorId == doorId && (lockMessageType == LockMessageType.LM_GENERIC || x.LockMessageType == lockMessageType)).FirstOrDefault();

            if(item != null)
                this.Log(new LogEntry(Communication.Logging.LoggingEventType.Debug, $"Returning LockMessageTrackerItem DoorId: {item.DoorId} MessageUuid: {item.LockMessageUUID} LastUpdatedDateTime: {item.LastUpdatedDateTime} ExpireDateTime: {item.ExpireDateTime}"));

            return item;
        }

        public LockMessageTrackerItem GetLatestLockMessageTrackerItemsForUuid(Guid messageUuid)
        {
            return _sourceCache.Items.OrderByDescending(x => x.LastUpdatedDateTime).Where(x => x.LockMessageUUID == messageUuid).FirstOrDefault();
        }

        /// <summary>
        /// Yields one tracker per door, the newest: with door 5 updated at 10:00 and 10:05, the
        /// sorted pass meets 10:05 first and adds it, then skips 10:00 because result already holds
        /// door 5.
        /// </summary>
        public IEnumerable<LockMessageTrackerItem> GetLatestLockMessageTrackerItems()
        {
            var result = new List<LockMessageTrackerItem>();
            var items = _sourceCache.Items.OrderByDescending(x => x.LastUpdatedDateTime);
            if (items != null)
                foreach (var item in items)
                {
                    if (result.Where(x => x.DoorId == item.DoorId).Any())
                    {
                        continue;
                    }
                    result.Add(item);
                }
            return result;
        }

        public bool CancelLockMessage(Guid lockMessageUUID)
        {
            var item = _sourceCache.Items.Where(x => x.LockMessageUUID == lockMessageUUID).FirstOrDefault();

            if (item == null)
                return false;

            this.Log(new LogEntry(LoggingEventType.Warning, "CancelLockMessage not implemented"));

            return true;
        }

        /// <summary>
        /// Changes the stored object in place, then adds it again so the cache raises an update for
        /// subscribers and Items; returns false, changing nothing, when the UUID is not cached.
        /// </summary>
        public bool UpdateMessageStatus(Guid lockMessageUUID, LockMessageStatus newLockMessageStatus)
        {
            var item = _sourceCache.Items.Where(x => x.LockMessageUUID == lockMessageUUID).FirstOrDefault();

            if (item == null)
                return false;

            item.SetMessageStatus(newLockMessageStatus);

            _sourceCache.AddOrUpdate(item);

            return true;
        }

        /// <summary>
        /// Same steps as UpdateMessageStatus, applied to the communication response.
        /// </summary>
        public bool UpdateMessageCommResponse(Guid lockMessageUUID, LockMessageCommResponse newLockMessageCommResponse)
        {
            var item = _sourceCache.Items.Where(x => x.LockMessageUUID == lockMessageUUID).FirstOrDefault();

            if (item == null)
                return false;

            item.SetMessageCommStatus(newLockMessageCommResponse);

            _sourceCache.AddOrUpdate(item);

            return true;
        }

        public void AddOrUpdateItem(LockMessageTrackerItem lockMessageTrackerItem)
        {           
            _sourceCache.AddOrUpdate(lockMessageTrackerItem);
        }

        public void RemoveItem(Guid lockMessageUUID)
        {
            _sourceCache.Remove(lockMessageUUID);
        }

        /// <summary>
        /// Connect replays the cached items as a first change set, so onChange first runs for each
        /// item already present, then for every later add, update and removal; with a UUID it runs
        /// only for changes to that key. Disposing the returned subscription stops the callbacks.
        /// </summary>
        public IDisposable WatchForChanges(Action<LockMessageTrackerItem> onChange, Guid? lockMessageUUID = null)
        {
            var watch = _observableMessageTrackingUpdates
                .Subscribe(x =>
                {
                    if (lockMessageUUID.HasValue)
                    {
                        var item = x.Where(y => y.Key == lockMessageUUID.Value).Select(y => y.Current).FirstOrDefault();

                        if (item != null)
                            onChange(item);
                    }
                    else
                    {
                        foreach (var item in x)
                        {
                            // For a removal, Current is the item that was removed.
                            onChange(item.Current);
                        }
                    }
                });          

            return watch;
        }
    }
}
