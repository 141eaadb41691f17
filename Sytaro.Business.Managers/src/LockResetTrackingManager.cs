/*
 * Remembers lock reset requests by message GUID, together with the BLE address and lock details,
 * in a DynamicData cache that drops each entry once its TimeLastCalled has passed. Callers add or
 * replace entries, then ask whether a GUID is still tracked or fetch its entry.
 */
using System;
using Models.AcsMpd;
using DynamicData;
using System.ComponentModel.Composition;
using System.Linq;

namespace Sytaro.Business.Managers
{
    [Export(typeof(ILockResetTrackingManager))]
    public class LockResetTrackingManager : ILockResetTrackingManager
    {
        private  SourceCache<LockResetTracker, Guid> _lockResetTrackerCache;

        /// <summary>
        /// Exposes the cache itself, so callers can also connect to it or change it directly.
        /// </summary>
        public SourceCache<LockResetTracker, Guid> LockResetTrackerCache
        {
            get => _lockResetTrackerCache;
        }

        public LockResetTrackingManager()
        {
            _lockResetTrackerCache = new SourceCache<LockResetTracker, Guid>(x => x.MessageGuid);

            // An entry lives until TimeLastCalled, which is set to UtcNow when the entry is added,
            // so it is already due and is removed at the next 10-second check. The expiry only
            // runs while subscribed, so it is subscribed here for the lifetime of the manager.
            var autoRemover = _lockResetTrackerCache
            .ExpireAfter(x => x.TimeLastCalled.Subtract(DateTime.UtcNow), TimeSpan.FromSeconds(10), System.Reactive.Concurrency.TaskPoolScheduler.Default)
            .Subscribe();
        }

        /// <summary>
        /// Stamps TimeLastCalled with the current time, so the entry stays only until the next
        /// expiry check; an existing entry with the same GUID is replaced.
        /// </summary>
        public void AddOrUpdate(Guid messageGuid, string bleAddress, Models.AcsMpd.Lock lockInfo, LockUpdateInfo lockUpdateInfo)
        {
            var trackedResetItem = new LockResetTracker
            {
                MessageGuid = messageGuid,
                BleAddress = bleAddress,
                TimeLastCalled = DateTime.UtcNow,
                LockInfo = lockInfo,
                LockUpdateInfo = lockUpdateInfo
            };

            _lockResetTrackerCache.AddOrUpdate(trackedResetItem);
        }

        /// <summary>
        /// The caller's TimeLastCalled sets the expiry: a future time keeps the entry until the
        /// first check after it.
        /// </summary>
        public void AddOrUpdate(LockResetTracker trackedResetItem)
        {
            _lockResetTrackerCache.AddOrUpdate(trackedResetItem);
        }

        public bool MessageAlreadyTracked(Guid MessageGuid)
        {
            var cachedItem = _lockResetTrackerCache.Lookup(MessageGuid);

            if(cachedItem.HasValue)
                return true;

            return false;
        }

        /// <summary>
        /// Returns null when the GUID was never added or its entry has already expired.
        /// </summary>
        public LockResetTracker GetTrackedLockReset(Guid MessageGuid)
        {
            var cachedItem = _lockResetTrackerCache.Lookup(MessageGuid);

            if(cachedItem.HasValue)
                return cachedItem.Value;

            return null;
        }
    }

    public class LockResetTracker
    {
        public Guid MessageGuid { get; set; }
        public string BleAddress { get; set; }
        public DateTime TimeLastCalled { get; set; }
        public Lock LockInfo { get; set; }
        public LockUpdateInfo LockUpdateInfo { get; set; }
    }
}
