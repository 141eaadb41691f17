/*
 * Holds the latest door state and door reader state notifications in two observable caches keyed
 * by door id, filled from the door state service. Each Get...NotificationsAsync fetches on a
 * background task, then reconciles its cache: a null result clears it, a result with the same
 * count as the cache is diffed in place using the type's comparer, and any other count replaces
 * the contents. The lock message tracker methods look up single items by message id or by door and
 * do not touch either cache.
 */
using Newtonsoft.Json;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Serilog;
using System;
using System.ServiceModel;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using DynamicData;
using System.Reactive.Disposables;
using Splat;
using System.Collections.Concurrent;
using ReactiveUI;
using System.Reactive.Linq;

namespace Sytaro.LandeLin.Providers
{
    public class DoorStateProvider : BaseProvider, IDoorStateProvider
    {
        private readonly IObservableCache<DoorStateNotification, int> _all;
        private readonly ISourceCache<DoorStateNotification, int> _sourceCache;
        private readonly IServiceFactory _serviceFactory;
        private readonly IDisposable _cleanup;

        /// <summary>
        /// Reader states are keyed by DoorId too, so each door holds at most one reader state
        /// entry.
        /// </summary>
        private readonly ISourceCache<DoorReaderStateNotification, int> _sourceReaderCache;

        private readonly IObservableCache<DoorReaderStateNotification, int> _allReaderStates;


        public DoorStateProvider(IServiceFactory serviceFactory = null, IDoorProvider doorProvider = null) : base(null)
        {
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
            _sourceCache = new SourceCache<DoorStateNotification, int>(d => d.DoorId);
            _sourceReaderCache = new SourceCache<DoorReaderStateNotification, int>(d => d.DoorId);
            _all = _sourceCache.AsObservableCache();
            _allReaderStates = _sourceReaderCache.AsObservableCache();
            // Dispose is not defined in the shown code, so nothing here is seen disposing this
            // composite.
            _cleanup = new CompositeDisposable(_all, _sourceCache, _sourceReaderCache);
        }

        public IObservableCache<DoorStateNotification, int> All => _all;

        public IObservableCache<DoorReaderStateNotification, int> AllReaderStates => _allReaderStates;

        public async Task<IEnumerable<DoorStateNotification>> GetDoorStateNotificationsAsync()
        {
            // Only the service call runs on the background task; the cache edits below run after
            // the await.
            var r = await Task.Run(() =>
            {
                return GetDoorStateNotifications();
            });

            if (r == null)
            {
                // A null result empties the cache and is passed back to the caller as null.
                _sourceCache.Clear();
                return r;
            }
            else if (r.Count() == _sourceCache.Count)
            {
                // EditDiff removes keys missing from r, adds new ones, and updates only the items
                // the comparer says differ; for example, a cache of doors 1, 2, 3 and a result of
                // 1, 2, 4 have equal counts, so door 3 is removed, door 4 added, and 1 or 2
                // updated only if changed.
                _sourceCache.EditDiff(r, DoorStateNotification.DoorStateNotificationComparer);
            }
            else
            {
                // With a different count, subscribers see every entry removed and then the full
                // result added.
                _sourceCache.Clear();
                _sourceCache.AddOrUpdate(r);
            }
            return r;
        }

        public async Task<IEnumerable<DoorReaderStateNotification>> GetDoorReaderStateNotificationsAsync()
        {
            var r = await Task.Run(() =>
              {
                  return GetDoorReaderStateNotifications();
              });

            // Reconciles the reader state cache with the same three cases as
            // GetDoorStateNotificationsAsync.
            if (r == null)
            {
                _sourceReaderCache.Clear();
                return r;
            }
            else if (r.Count() == _sourceReaderCache.Count)
            {
                _sourceReaderCache.EditDiff(r, DoorReaderStateNotification.DoorReaderStateNotificationComparer);
            }
            else
            {
                _sourceReaderCache.Clear();
                _sourceReaderCache.AddOrUpdate(r);
            }
            return r;
        }

        /// <summary>
        /// Returns the service's door state notifications, or null if the callback never assigns
        /// them.
        /// </summary>
        private IEnumerable<DoorStateNotification> GetDoorStateNotifications()
        {
            IEnumerable<DoorStateNotification> doorStateNotifications = null;
            var proxy = _serviceFactory.CreateClient<IDoorStateService>();
            WithClient(proxy, client =>
            {
                doorStateNotifications = client.GetDoorStateNotifications();

            });
            IEnumerable<LockMessageTrackerItem> lockMessageTrackerItems = null;
            var lockMessageproxy = _serviceFactory.CreateClient<IDoorStateService>();
            WithClient(lockMessageproxy, client =>
            {
                lockMessageTrackerItems = client.GetLockMessageTrackerItems();

            });
            return doorStateNotifications;
        }

        private IEnumerable<DoorReaderStateNotification> GetDoorReaderStateNotifications()
        {
            IEnumerable<DoorReaderStateNotification> doorReaderStateNotifications = null;
            var proxy = _serviceFactory.CreateClient<IDoorStateService>();
            WithClient(proxy, client =>
            {
                doorReaderStateNotifications = client.GetDoorReaderStateNotifications();

            });
            return doorReaderStateNotifications;
        }
        /// <summary>
        /// Never returns null: a missing item, including the one for an empty id, becomes a
        /// placeholder marked SENT_PENDING with an empty id.
        /// </summary>
        public Task<LockMessageTrackerItem> GetLatestLockMessageTrackerItemForUuidAsync(Guid messageUuid)
        {
            return Task.Run(() =>
            {
                var result = GetLatestLockMessageTrackerItemForUuid(messageUuid);

                if (result == null)
                {
                    return new LockMessageTrackerItem() { LockMessageStatus = LockMessageStatus.SENT_PENDING, LockMessageUUID = Guid.Empty };
                }
                else return result;

            });
        }
        public LockMessageTrackerItem GetLatestLockMessageTrackerItemForUuid(Guid messageUuid)
        {
            // An empty id returns null without contacting the service.
            if (messageUuid == Guid.Empty)
            {
                return null;
            }
            LockMessageTrackerItem lockMessageTrackerItem = null;
            var proxy = _serviceFactory.CreateClient<IDoorStateService>();
            WithClient(proxy, client =>
            {
                lockMessageTrackerItem = client.GetLatestLockMessageTrackerItemsForUuid(messageUuid);

            });
            return lockMessageTrackerItem;
        }


        public Task<LockMessageTrackerItem> GetLatestLockMessageTrackerItemsForDoorAsync(int doorId, LockMessageType lockMessageType)
        {
            return Task.Run(() =>
            {
                return GetLatestLockMessageTrackerItemsForDoor(doorId, lockMessageType);
            });
        }

        /// <summary>
        /// Asks the service for the latest tracker item of the given message type for one door;
        /// returns null if the callback never assigns it.
        /// </summary>
        public LockMessageTrackerItem GetLatestLockMessageTrackerItemsForDoor(int doorId, LockMessageType lockMessageType)
        {
            LockMessageTrackerItem lockMessageTrackerItem = null;
            var proxy = _serviceFactory.CreateClient<IDoorStateService>();
            WithClient(proxy, client =>
            {
                lockMessageTrackerItem = client.GetLatestLockMessageTrackerItemsForDoor(doorId, lockMessageType);

            });

            return lockMessageTrackerItem;
        }
        /// <summary>
        /// Private, synchronous fetch of all tracker items from the door state service.
        /// </summary>
        private IEnumerable<LockMessageTrackerItem> GetLockMessageTrackerItems()
        {
            IEnumerable<LockMessageTrackerItem> lockMessageTrackerItems = null;
            var proxy = _serviceFactory.CreateClient<IDoorStateService>();
            WithClient(proxy, client =>
            {
                lockMessageTrackerItems = client.GetLockMessageTrackerItems();

            });

            return lockMessageTrackerItems;
        }
    }
}
