/*
 * Keeps a client-side cache of door summaries keyed by door id. The cache is filled from the door
 * service and joined with live lock and reader state. The class also wraps the remaining door,
 * door group, command, import and export service calls. Each service call goes through WithClient
 * with a newly created service client, and each Async variant runs its work on the thread pool
 * through Task.Run. Edits to _source reach subscribers both through _all and through the joined
 * AllSimpleDoorsWithState cache. Those edits come from RefreshAsync, UpdateAsync, SaveDoorAsync,
 * RemoveDoor, Remove and the filter and controller helpers, while saved advanced door searches are
 * kept per user as one list in the Akavache UserAccount cache.
 */
using Akavache;
using DynamicData;
using DynamicData.Kernel;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using Sytaro.Core;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Helpers;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using AdvancedFilterGroup = Sytaro.Client.Entities.AdvancedFilterGroup<Sytaro.Core.Enums.AdvancedFilter.DoorSearchableProperties, Sytaro.Core.Enums.AdvancedFilter.UsingRule, string>;

namespace Sytaro.LandeLin.Providers
{
    public class DoorProvider : BaseProvider, IDoorProvider, IDynamicDataProvider<SimpleDoor>, IDisposable
    {
        #region Private Field(s)

        /// <summary>
        /// Read only by ConvertToSimpleDoor, which uses its cached locations to fill a saved door's
        /// Location from its LocationId.
        /// </summary>
        private ILocationProvider _locationProvider;
        private IDoorStateProvider _doorStateProvider;
        /// <summary>
        /// Unlike the other dependencies this one cannot be passed in; it is always resolved from
        /// the Splat locator. ConvertToSimpleDoor reads its cache to turn an organization Guid into
        /// a name.
        /// </summary>
        private IOrganizationProvider _organizationProvider;


        /// <summary>
        /// Read-only view of _source, exposed as All. It carries door summaries without the lock
        /// and reader state joined in.
        /// </summary>
        private readonly IObservableCache<SimpleDoor, int> _all;
        /// <summary>
        /// The one writable door cache. Every cache edit in this class lands here, keyed by
        /// SimpleDoor.DoorId, and both observable caches are derived from it.
        /// </summary>
        private readonly ISourceCache<SimpleDoor, int> _source;
        private readonly IServiceFactory _serviceFactory;
        /// <summary>
        /// Calling Dispose disposes _all, _source and the DoorUpdated subject together.
        /// </summary>
        private readonly IDisposable _cleanup;
        /// <summary>
        /// Taken only by Remove.
        /// </summary>
        private readonly object _locker = new object();
        #endregion

        /// <summary>
        /// _source joined with reader states and door states from the door state provider. Its
        /// items are delivered on the main thread scheduler, so UI bindings can read it directly.
        /// </summary>
        private readonly IObservableCache<SimpleDoor, int> _allSimpleDoorsWithState;
        /// <summary>
        /// Only ResetDoorAsync pushes to this subject, and it does so from the thread-pool thread
        /// that ran the reset.
        /// </summary>
        private readonly Subject<Door> _doorUpdatedSubject = new Subject<Door>();
        public IObservable<Door> DoorUpdated => _doorUpdatedSubject.AsObservable();

        #region Constructors

        /// <summary>
        /// Each omitted argument is resolved from the Splat locator. _doorStateProvider must be
        /// assigned before the joins below connect to its caches.
        /// </summary>
        public DoorProvider(IServiceFactory serviceFactory = null, ILocationProvider locationProvider = null, IDoorStateProvider doorStateProvider = null)
        {
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
            _doorStateProvider = doorStateProvider ?? Locator.Current.GetService<IDoorStateProvider>();
            _organizationProvider = Locator.Current.GetService<IOrganizationProvider>();


            // DoorId is the cache key, so adding a door whose id is already present replaces the
            // existing entry instead of adding a second one.
            _source = new SourceCache<SimpleDoor, int>(d => d.DoorId);
            _all = _source.AsObservableCache();
            _cleanup = new CompositeDisposable(_all, _source, _doorUpdatedSubject);

            _locationProvider = locationProvider ?? Locator.Current.GetService<ILocationProvider>();

            // Connect(null, true) applies no filter and suppresses empty change sets. Reader
            // states and door states are connected as two separate streams and joined one after
            // the other.
            var doorStateChanges = _doorStateProvider.All.Connect(null, true);
            var doorReaderStateChanges = _doorStateProvider.AllReaderStates.Connect(null, true);
            // LeftJoin keeps every door from _source whether or not state exists, and matches
            // right-side items by their DoorId. The second join runs on the output of the first,
            // so a door can carry both notifications. Publish().RefCount() shares one upstream
            // subscription, and AsObservableCache turns the joined stream into the cache exposed
            // as AllSimpleDoorsWithState.
            _allSimpleDoorsWithState = _source.Connect(null, true)
                .LeftJoin(doorReaderStateChanges, rs => rs.DoorId, (doorid, simpledoor, readerstate) =>
                {
                    // A door with no reader state passes through unchanged.
                    if (readerstate.HasValue)
                        return SetReaderState(simpledoor, readerstate.Value);
                    else
                        return simpledoor;
                }).LeftJoin(doorStateChanges, sd => sd.DoorId, (doorid, simpledoor, doorstate) =>
                {
                    // SetDoorState writes onto the object it receives, so any reader state set by
                    // the first join stays on the door.
                    if (doorstate.HasValue)
                        simpledoor = SetDoorState(simpledoor, doorstate.Value);
                    return simpledoor;
                }).ObserveOn(RxApp.MainThreadScheduler).Publish().RefCount().AsObservableCache();
        }

        /// <summary>
        /// The new SimpleDoor is overwritten by the argument right away. The notification is
        /// therefore written onto the incoming instance, and that same instance is returned.
        /// </summary>
        private SimpleDoor SetDoorState(SimpleDoor simpleDoor, DoorStateNotification doorStateNotification)
        {
            var result = new SimpleDoor();
            result = simpleDoor;
            result.DoorStateNotification = doorStateNotification;
            return result;
        }

        /// <summary>
        /// Writes onto the incoming instance just as SetDoorState does. It also sets
        /// IsOnlineAndConnectable to true whenever a reader state exists for the door; a door
        /// without a reader state is never passed here and keeps its current value.
        /// </summary>
        private SimpleDoor SetReaderState(SimpleDoor simpleDoor, DoorReaderStateNotification doorReaderStateNotification)
        {
            var result = new SimpleDoor();
            result = simpleDoor;
            result.DoorReaderStateNotification = doorReaderStateNotification;
            if (!result.IsOnlineAndConnectable)
            {
                result.IsOnlineAndConnectable = true;
            }
            return result;
        }

        /// <summary>
        /// Fetches every door summary and applies the result with EditDiff, using
        /// SimpleDoor.SimpleDoorComparer. Doors absent from the result are removed, new ones are
        /// added, and ones the comparer sees as different are replaced, so unchanged doors emit no
        /// change. A null result leaves the cache as it is.
        /// </summary>
        private void GetAndMaintainDoorCache()
        {
            WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
            {
                var data = client.GetAllSimpleDoors();
                if (data != null)
                {
                    _source.EditDiff(data, SimpleDoor.SimpleDoorComparer);
                }
            });
        }

        #endregion

        #region Public Method(s)

        /// <summary>
        /// Clears the cache before reloading, so subscribers first see every door removed and then
        /// see them added again. If the fetch returns null, the cache stays empty.
        /// </summary>
        public async Task<Unit> RefreshAsync()
        {
            return await Task.Run(() =>
            {
                ClearCache();
                GetAndMaintainDoorCache();
                return Unit.Default;
            });
        }

        public void ClearCache()
        {
            _source.Clear();
        }

        /// <summary>
        /// Unlike RefreshAsync this does not clear first, so only the differences from the service
        /// reach subscribers.
        /// </summary>
        public async Task<Unit> UpdateAsync()
        {
            return await Task.Run(() =>
            {
                GetAndMaintainDoorCache();
                return Unit.Default;
            });
        }

        public IObservableCache<SimpleDoor, int> AllSimpleDoorsWithState => _allSimpleDoorsWithState;
        public IObservableCache<SimpleDoor, int> All => _all;

        /// <summary>
        /// Removes each given door by key while holding _locker. Any exception is caught and
        /// dropped: the loop sits inside the try, so doors after the one that threw are not
        /// removed, and the caller gets no sign of it.
        /// </summary>
        public void Remove(IEnumerable<SimpleDoor> items)
        {
            try
            {
                lock (_locker)
                {
                    foreach (var d in items)
                    {
                        _source.Remove(d);
                    }
                }
            }
            catch (Exception) { }
        }

        public void Dispose()
        {
            _cleanup.Dispose();
        }

        /// <summary>
        /// Reads the local cache only, with no service call. Returns null when the id is not
        /// cached.
        /// </summary>
        public SimpleDoor GetSimpleDoorFromCache(int doorId)
        {
            return All.Items.Where(x => x.DoorId == doorId).FirstOrDefault();
        }
        public Task<Door> GetDoorAsync(SimpleDoor simpleDoor)
        {
            return Task.Run(() =>
            {
                return GetDoor(simpleDoor.DoorId);
            });
        }

        /// <summary>
        /// Both overloads end in GetDoor(int), so only the DoorId of the passed summary is used.
        /// </summary>
        public Door GetDoor(SimpleDoor simpleDoor)
        {
            return GetDoor(simpleDoor.DoorId);
        }

        /// <summary>
        /// The result starts as an empty Door and is replaced by the service result inside the
        /// callback. That result is then marked IsNew = false because it came from the server.
        /// </summary>
        public Door GetDoor(int doorId)
        {
            var door = new Door();
            WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
            {
                door = client.GetDoor(doorId);
                door.IsNew = false;
            });
            return door;
        }

        /// <summary>
        /// The cache entry is removed inside the callback, after the service call, so a failing
        /// service call leaves the cached door in place.
        /// </summary>
        public void RemoveDoor(int doorId)
        {
            WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
            {
                client.RemoveDoor(doorId, false);

                _source.Remove(doorId);
            });
        }

        /// <summary>
        /// Unlike RemoveDoor, this leaves _source untouched. The cached entries stay until the next
        /// refresh or a call to Remove.
        /// </summary>
        public void RemoveDoors(IEnumerable<int> doorIds)
        {
            WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
            {
                client.RemoveDoors(doorIds);
            });
        }

        /// <summary>
        /// Fetches the same list that GetAndMaintainDoorCache uses but returns it without touching
        /// the cache. The result is null if the callback never assigns it.
        /// </summary>
        public async Task<IEnumerable<SimpleDoor>> GetSimpleDoorListAsync()
        {
            return await Task.Run(() =>
            {
                IEnumerable<SimpleDoor> simpleDoorList = null;
                WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
                {
                    simpleDoorList = client.GetAllSimpleDoors();
                });
                return simpleDoorList;
            });
        }

        /// <summary>
        /// Saves the door, then replaces its cache entry with a summary built from the saved door
        /// and its extended properties.
        /// </summary>
        public async Task<GenericSaveEventArgs> SaveDoorAsync(Door door)
        {
            return await Task.Run(() =>
            {
                GenericSaveEventArgs doorEventArgs = null;

                WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
                {
                    // Computed before the save, because a new door is sent with DoorId 0 and the
                    // saved door comes back with its real id.
                    bool isNew = door.DoorId == 0;

                    var savedDoor = client.UpdateDoor(door);

                    if (savedDoor != null)
                    {
                        // Fetched so the cached summary can carry battery level, update flag and
                        // last bundle time.
                        var doorExtendedPropterties = client.GetDoorExtendedProperties(savedDoor.DoorId);

                        // Removes the entry under the id the door was sent with. For a new door
                        // that key is 0, which is not in the cache, so nothing happens; the door
                        // is then added under the id it was saved with. Example: new door sent
                        // with id 0 and saved as 57, so Remove(0) is skipped, key 57 is added, and
                        // isNew is true.
                        _source.Remove(door.DoorId);

                        _source.AddOrUpdate(ConvertToSimpleDoor(savedDoor, doorExtendedPropterties));

                        doorEventArgs = new GenericSaveEventArgs(savedDoor, isNew);
                    }
                });

                // When the service returned nothing or the callback did not run, callers get args
                // with a null entity and isNew false instead of null.
                if (doorEventArgs == null)
                {
                    doorEventArgs = new GenericSaveEventArgs(null, false);
                }

                return doorEventArgs;
            });
        }

        /// <summary>
        /// The returned door is pushed to DoorUpdated even when it is still null because no result
        /// was assigned. Subscribers receive it on the thread-pool thread.
        /// </summary>
        public async Task<Door> ResetDoorAsync(int doorId, bool resetForNewHardware)
        {
            return await Task.Run(() =>
            {
                Door door = null;
                WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
                {
                    door = client.ResetDoor(doorId, resetForNewHardware);
                });
                _doorUpdatedSubject.OnNext(door);
                return door;
            });
        }

        /// <summary>
        /// Returns Unit only so that callers can await completion. The cache is not touched.
        /// </summary>
        public async Task<Unit> RollBundleKeyAsync(int doorId)
        {
            return await Task.Run(() =>
            {
                WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
                {
                    client.RollBundleKey(doorId);
                });
                return Unit.Default;
            });
        }

        public async Task<Unit> RollBLEKeyAsync(int doorId)
        {
            return await Task.Run(() =>
            {
                WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
                {
                    client.RollBLEKey(doorId);
                });
                return Unit.Default;
            });
        }

        /// <summary>
        /// An empty DoorExtendedProperties is the starting value, and the service result replaces
        /// it inside the callback.
        /// </summary>
        public DoorExtendedProperties GetDoorExtendedProperties(int doorId)
        {
            DoorExtendedProperties doorExtendedProperties = new DoorExtendedProperties();
            WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
            {
                doorExtendedProperties = client.GetDoorExtendedProperties(doorId);
            });
            return doorExtendedProperties;
        }

        public async Task<DoorExtendedProperties> GetDoorExtendedPropertiesAsync(int doorId)
        {
            return await Task.Run(() =>
            {
                return GetDoorExtendedProperties(doorId);
            });
        }

        public async Task<DoorBundleVersionInfo> GetDoorBundleVersionInfoAsync(int doorId)
        {
            return await Task.Run(() =>
            {
                DoorBundleVersionInfo info = null;
                WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
                {
                    info = client.GetDoorBundleVersionInfo(doorId);
                });
                return info;
            });
        }

        /// <summary>
        /// Never returns null: a null or empty array from the server becomes a new empty list.
        /// </summary>
        public async Task<IEnumerable<DoorGroup>> GetDoorGroupsAsync()
        {
            return await Task.Run(() =>
            {
                DoorGroup[] doorGroups = null;
                WithClient(_serviceFactory.CreateClient<IDoorGroupService>(), (IDoorGroupService client) =>
                {
                    doorGroups = client.GetDoorGroups(false);
                });
                if (doorGroups != null && doorGroups.Any())
                    return doorGroups.ToList();
                else
                    return new List<DoorGroup>();
            });
        }

        /// <summary>
        /// A null result becomes an empty list. A non-null result is handed back as the service
        /// returned it.
        /// </summary>
        public async Task<IEnumerable<SimpleKeyValueWithOrganization>> GetDoorGroupsAsKeyValuePairAsync()
        {
            return await Task.Run(() =>
            {
                IEnumerable<SimpleKeyValueWithOrganization> doorGroups = null;
                WithClient(_serviceFactory.CreateClient<IDoorGroupService>(), (IDoorGroupService client) =>
                {
                    doorGroups = client.GetDoorGroupsAsKeyValuePair();
                });
                if (doorGroups != null)
                {
                    return doorGroups;
                }
                else
                    return new List<SimpleKeyValueWithOrganization>();
            });
        }

        public void RemoveDoorGroup(int doorGroupId)
        {
            WithClient(_serviceFactory.CreateClient<IDoorGroupService>(), (IDoorGroupService client) =>
            {
                client.RemoveDoorGroup(doorGroupId, false);
            });
        }

        /// <summary>
        /// Returns null if the callback never assigns the group.
        /// </summary>
        public DoorGroup GetDoorGroup(int doorGroupId)
        {
            DoorGroup result = null;
            WithClient(_serviceFactory.CreateClient<IDoorGroupService>(), (IDoorGroupService client) =>
            {
                result = client.GetDoorGroup(doorGroupId);
            });
            return result;
        }

        /// <summary>
        /// Same shape as SaveDoorAsync but touches no cache. isNew is true when DoorGroupId is 0
        /// before saving, and a null result becomes args with a null entity and isNew false.
        /// </summary>
        public async Task<GenericSaveEventArgs> SaveDoorGroupAsync(DoorGroup doorGroup)
        {
            return await Task.Run(() =>
            {
                GenericSaveEventArgs doorGroupEventArgs = null;
                WithClient(_serviceFactory.CreateClient<IDoorGroupService>(), (IDoorGroupService client) =>
                {
                    bool isNew = doorGroup.DoorGroupId == 0;

                    var doorGroupSavedEntity = client.UpdateDoorGroup(doorGroup);

                    if (doorGroupSavedEntity != null)
                    {
                        doorGroupEventArgs = new GenericSaveEventArgs(doorGroupSavedEntity, isNew);
                    }
                });

                if (doorGroupEventArgs == null)
                {
                    doorGroupEventArgs = new GenericSaveEventArgs(null, false);
                }

                return doorGroupEventArgs;
            });
        }

        public async Task<IEnumerable<DoorGroup>> GetAssignedDoorGroupsAsync(int doorId)
        {
            return await Task.Run(() =>
            {
                return GetAssignedDoorGroups(doorId);
            });
        }

        /// <summary>
        /// Can return null, since no fallback value is set.
        /// </summary>
        public IEnumerable<DoorGroup> GetAssignedDoorGroups(int doorId)
        {
            IEnumerable<DoorGroup> assignedDoorGroups = null;
            WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
            {
                assignedDoorGroups = client.GetAssignedDoorGroups(doorId);
            });
            return assignedDoorGroups;
        }

        public async Task<Unit> AddDoorGroupToDoorAsync(int doorGroupId, int doorId)
        {
            return await Task.Run(() =>
            {
                AddDoorGroupToDoor(doorGroupId, doorId);
                return Unit.Default;
            });
        }

        public void AddDoorGroupToDoor(int doorGroupId, int doorId)
        {
            WithClient(_serviceFactory.CreateClient<IDoorGroupService>(), (IDoorGroupService client) =>
            {
                client.AssignDoorToDoorGroup(doorGroupId, doorId);
            });
        }

        public async Task<Unit> AddDoorToNewDoorGroupAsync(int doorId, string newDoorGroupName)
        {
            return await Task.Run(() =>
            {
                AddDoorToNewDoorGroup(doorId, newDoorGroupName);
                return Unit.Default;
            });
        }

        /// <summary>
        /// Creating the group and assigning the door share one client. The assignment uses the id
        /// that UpdateDoorGroup returns, because the group built here sets only its name.
        /// </summary>
        public void AddDoorToNewDoorGroup(int doorId, string newDoorGroupName)
        {
            WithClient(_serviceFactory.CreateClient<IDoorGroupService>(), (IDoorGroupService client) =>
            {
                var doorGroup = new DoorGroup { DoorGroupName = newDoorGroupName };
                var doorGroupEntity = client.UpdateDoorGroup(doorGroup);
                client.AssignDoorToDoorGroup(doorGroupEntity.DoorGroupId, doorId);
            });
        }

        public async Task<Unit> RemoveDoorGroupFromDoorAsync(int doorGroupId, int doorId)
        {
            return await Task.Run(() =>
            {
                RemoveDoorGroupFromDoor(doorGroupId, doorId);
                return Unit.Default;
            });
        }

        public void RemoveDoorGroupFromDoor(int doorGroupId, int doorId)
        {
            WithClient(_serviceFactory.CreateClient<IDoorGroupService>(), (IDoorGroupService client) =>
            {
                client.RemoveDoorFromDoorGroup(doorGroupId, doorId);
            });
        }

        public async Task<IEnumerable<SimpleKeyValueWithOrganization>> GetDoorAsKeyValuePairAsync()
        {
            return await Task.Run(() =>
            {
                return GetDoorAsKeyValuePair();
            });
        }

        /// <summary>
        /// Can return null, since no fallback value is set.
        /// </summary>
        public IEnumerable<SimpleKeyValueWithOrganization> GetDoorAsKeyValuePair()
        {
            IEnumerable<SimpleKeyValueWithOrganization> list = null;
            WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
            {
                list = client.GetDoorsAsKeyValue();
            });
            return list;
        }

        public IEnumerable<SimpleKeyValueWithOrganization> GetDoorsByDoorTypeAsKeyValuePair(DoorType doorType)
        {
            IEnumerable<SimpleKeyValueWithOrganization> list = null;
            WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
            {
                list = client.GetDoorsByDoorTypeAsKeyValue(doorType);
            });
            return list;
        }

        public async Task<IEnumerable<SimpleKeyValueWithOrganization>> GetDoorsByDoorTypeAsKeyValuePairAsync(DoorType doorType)
        {
            return await Task.Run(() =>
            {
                return GetDoorsByDoorTypeAsKeyValuePair(doorType);
            });
        }

        /// <summary>
        /// Starts from an empty list, which stays the result if the callback does not assign one.
        /// The same pattern holds in the next two methods.
        /// </summary>
        public async Task<IEnumerable<ControllerBleScanInfo>> GetNearbyControllersByBleAddressAsync(string bleAddress)
        {
            return await Task.Run(() =>
            {
                IEnumerable<ControllerBleScanInfo> result = new List<ControllerBleScanInfo>();
                WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
                {
                    result = client.GetNearbyControllersByBleAddress(bleAddress);
                });
                return result;
            });
        }

        public async Task<IEnumerable<OfflineDoorRssiInfo>> GetOfflineDoorRssiForControllerAsync(int controllerId)
        {
            return await Task.Run(() =>
            {
                IEnumerable<OfflineDoorRssiInfo> result = new List<OfflineDoorRssiInfo>();
                WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
                {
                    result = client.GetOfflineDoorRssiForController(controllerId);
                });
                return result;
            });
        }

        public async Task<IEnumerable<int>> GetAvailableControllersForOnlineDoorAsync()
        {
            return await Task.Run(() =>
            {
                IEnumerable<int> result = new List<int>();
                WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
                {
                    result = client.GetAvailableControllersForOnlineDoor();
                });
                return result;
            });
        }

        /// <summary>
        /// Can return null, since no fallback value is set.
        /// </summary>
        public async Task<IEnumerable<SimpleKeyValueWithOrganization>> GetAssignedDoorsAsKeyValueAsync(int doorGroupId)
        {
            return await Task.Run(() =>
            {
                IEnumerable<SimpleKeyValueWithOrganization> list = null;
                WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
                {
                    list = client.GetDoorsByDoorGroupAsKeyValue(doorGroupId);
                });
                return list;
            });
        }

        public async Task<IEnumerable<SimpleDoor>> GetDoorsUsingFiltersAsync(AdvancedFilterGroup filterGroup)
        {
            return await Task.Run(() =>
            {
                return GetDoorsUsingFilters(filterGroup);
            });
        }

        /// <summary>
        /// Filtering happens on the server through the filter group. The local cache and its
        /// IncludeInResults flags are not changed; SetFilterResults does that.
        /// </summary>
        public IEnumerable<SimpleDoor> GetDoorsUsingFilters(AdvancedFilterGroup filterGroup)
        {
            IEnumerable<SimpleDoor> list = null;
            WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
            {
                list = client.GetSimpleDoorsUsingFilters(filterGroup);
            });
            return list;
        }

        /// <summary>
        /// Replaces a saved search by name. The stored list is read, with an empty list created and
        /// stored when the key is missing. The first entry with the same SavedFilterName is
        /// removed, the new group is appended, and the whole list is written back and returned.
        /// </summary>
        public async Task<IEnumerable<AdvancedFilterGroup>> SaveAdvancedDoorFilterAsync(AdvancedFilterGroup filterGroup)
        {
            var keys = BlobCache.UserAccount.GetAllKeys();
            var filters = new List<AdvancedFilterGroup>();
            filters.AddRange(await BlobCache.UserAccount.GetOrCreateObject("SavedDoorAdvancedSearches", GetNewSaveAdvancedDoorFilterList));
            // Names are compared with ==, so they match case-sensitively, and only the first match
            // is removed.
            var itemToDelete = filters.FirstOrDefault(x => x.SavedFilterName == filterGroup.SavedFilterName);
            if (itemToDelete != null)
                filters.Remove(itemToDelete);

            // Appended at the end, so a replaced search moves to last place. Example: stored [A,
            // B]; saving a new A gives [B, A].
            filters.Add(filterGroup);

            await BlobCache.UserAccount.InsertObject("SavedDoorAdvancedSearches", filters);
            return filters;
        }



        /// <summary>
        /// Same read-and-rewrite as SaveAdvancedDoorFilterAsync without the append. A name with no
        /// match still rewrites the list unchanged.
        /// </summary>
        public async Task RemoveSavedAdvancedUserFilter(AdvancedFilterGroup filterGroup)
        {
            var keys = BlobCache.UserAccount.GetAllKeys();
            var filters = new List<AdvancedFilterGroup>();
            filters.AddRange(await BlobCache.UserAccount.GetOrCreateObject("SavedDoorAdvancedSearches", GetNewSaveAdvancedDoorFilterList));
            var itemToDelete = filters.FirstOrDefault(x => x.SavedFilterName == filterGroup.SavedFilterName);
            if (itemToDelete != null)
                filters.Remove(itemToDelete);

            await BlobCache.UserAccount.InsertObject("SavedDoorAdvancedSearches", filters);
        }

        /// <summary>
        /// Defer postpones the cache read until each subscription, so every subscriber sees the
        /// list as stored at that moment.
        /// </summary>
        public IObservable<List<AdvancedFilterGroup>> GetSavedAdvancedDoorFiltersAsync()
        {
            return Observable.Defer(() => BlobCache.UserAccount.GetOrCreateObject("SavedDoorAdvancedSearches", GetNewSaveAdvancedDoorFilterList));
        }

        /// <summary>
        /// Factory that GetOrCreateObject calls when no saved-search list exists yet.
        /// </summary>
        private List<AdvancedFilterGroup> GetNewSaveAdvancedDoorFilterList()
        {
            return new List<AdvancedFilterGroup>();
        }

        #endregion

        /// <summary>
        /// Builds the cached summary for a saved door. It also sets door.Location on the passed
        /// door when LocationId is positive; a location id not in the location cache sets it to
        /// null, which leaves LocationName empty.
        /// </summary>
        private SimpleDoor ConvertToSimpleDoor(Door door, DoorExtendedProperties doorExtendedProperties)
        {
            if (door.LocationId > 0)
                door.Location = _locationProvider.All.Items.Where(x => x.LocationId == door.LocationId).FirstOrDefault();

            // Stays empty when the organization Guid is not in the organization cache.
            string OrganizationName = string.Empty;
            var organization = _organizationProvider.All.Items.Where(x => x.OrganizationGuid == door.OrganizationGuid).FirstOrDefault();
            if (organization != null)
                OrganizationName = organization.Name;

            // BatteryPowerRemaining is empty for Controller and Mini_IQ locks or when extended
            // properties are missing; otherwise it is the value with a percent sign, e.g. 85 gives
            // "85%". HasUpdates is always false for Online doors; for other doors it is true when
            // the properties are missing, and otherwise copies their flag.
            var simpleDoor = new SimpleDoor
            {
                DoorId = door.DoorId,
                Name = door.Name,
                LocationName = door.Location == null ? "" : door.Location.LocationName,
                OrganizationName = OrganizationName,
                OrganizationGuid = door.OrganizationGuid,
                ShareWithChildrenOrgs = door.ShareWithChildrenOrgs,
                ExternalId = door.ExternalId,
                LastUpdateDateTime = doorExtendedProperties?.LastLockBundleDateTime,
                BatteryPowerRemaining = (doorExtendedProperties == null || door.LockType == LockType.Controller || door.LockType == LockType.Mini_IQ) ? string.Empty :
                    $"{doorExtendedProperties.BatteryPowerRemaining}%",
                CreatedDateTime = door.CreatedDateTime,
                DoorType = door.DoorType,
                HasUpdates = door.DoorType != DoorType.Online && (doorExtendedProperties == null || doorExtendedProperties.HasUpdates),
                ControllerId = door.ControllerId,
                LockType = door.LockType,
                IsDPSEnabled = DoorSupportsDPS(door) && door.DoorPositionSwitchOption.ComputedValue != DPS_Options.Disabled
            };
            return simpleDoor;
        }

        /// <summary>
        /// A door supports a door position switch when EnableDPS is set, or when its lock type is
        /// Controller or Mini_IQ regardless of that flag.
        /// </summary>
        private static bool DoorSupportsDPS(Door door)
        {
            if (door.EnableDPS)
                return true;

            return (door.LockType == LockType.Controller || door.LockType == LockType.Mini_IQ) ? true : false;
        }

        /// <summary>
        /// Returns null if the callback never assigns the configuration.
        /// </summary>
        public async Task<SytaroConfiguration> GetApplicationSettingsAsync()
        {
            return await Task.Run(() =>
            {
                SytaroConfiguration applicationConfiguration = null;
                WithClient(_serviceFactory.CreateClient<IApplicationConfigurationService>(), (IApplicationConfigurationService client) =>
                {
                    applicationConfiguration = client.GetApplicationConfiguration();
                });
                return applicationConfiguration;
            });
        }

        /// <summary>
        /// Sends one door per call and returns the service's import result, or null if nothing was
        /// assigned.
        /// </summary>
        public async Task<ImportResults<ImportDoorDTO>> ImportDoorAsync(ImportDoorDTO door)
        {
            return await Task.Run(() =>
            {
                ImportResults<ImportDoorDTO> importResults = null;
                WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
                {
                    importResults = client.ImportDoor(door);
                });

                return importResults;

            });
        }

        /// <summary>
        /// Returns null if the callback never assigns the results.
        /// </summary>
        public async Task<IEnumerable<ExportDoorDTO>> GetDoorsForExportAsync()
        {
            return await Task.Run(() =>
            {
                IEnumerable<ExportDoorDTO> results = null;
                WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
                {
                    results = client.GetDoorsForExport();
                });

                return results;

            });

        }

        /// <summary>
        /// Task.Run wrapper; the pending-state marking and service call happen in
        /// SendRequestLockInfoUpdateMessage.
        /// </summary>
        public async Task<bool> SendRequestLockInfoUpdateMessageAsync(int doorId, Guid messageUuid)
        {
            return await Task.Run(() =>
            {
                return SendRequestLockInfoUpdateMessage(doorId, messageUuid);
            });
        }

        /// <summary>
        /// Shows the cached door's lock state as PENDING until the next state notification for it replaces it.
        /// </summary>
        private void SetPendingLockState(int doorId)
        {
            // Doors that are not in the cache are skipped without error.
            var door = _source.Lookup(doorId);
            if (!door.HasValue)
            {
                return;
            }

            // A door with no state notification yet gets one carrying its id, so the PENDING value
            // has somewhere to live.
            if (door.Value.DoorStateNotification is null)
            {
                door.Value.DoorStateNotification = new DoorStateNotification { DoorId = doorId };
            }

            // The change is made on the cached object in place, so _source emits no change set for
            // it.
            door.Value.DoorStateNotification.LockState = LockState.PENDING;
        }

        /// <summary>
        /// The lock state is marked pending before the call and stays pending whatever the call
        /// returns. The result is false unless the service reports true. The unlock, toggle,
        /// lockdown and cancel-lockdown methods below follow the same order.
        /// </summary>
        public bool SendRequestLockInfoUpdateMessage(int doorId, Guid messageUuid)
        {
            SetPendingLockState(doorId);
            bool success = false;
            WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
            {
                success = client.SendRequestLockInfoUpdateMessage(doorId, messageUuid);
            });
            return success;
        }
        /// <summary>
        /// Each Async command variant only runs its synchronous counterpart on the thread pool.
        /// </summary>
        public async Task<bool> SendUnlockDoorMessageAsync(int doorId, Guid messageUuid)
        {
            return await Task.Run(() =>
            {
                return SendUnlockDoorMessage(doorId, messageUuid);
            });
        }

        public bool SendUnlockDoorMessage(int doorId, Guid messageUuid)
        {
            SetPendingLockState(doorId);
            bool success = false;
            WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
            {
                success = client.SendUnlockDoorMessage(doorId, messageUuid);
            });
            return success;
        }

        public async Task<bool> SendToggleDoorMessageAsync(int doorId, Guid messageUuid)
        {
            return await Task.Run(() =>
            {
                return SendToggleDoorMessage(doorId, messageUuid);
            });
        }

        public bool SendToggleDoorMessage(int doorId, Guid messageUuid)
        {
            SetPendingLockState(doorId);
            bool success = false;
            WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
            {
                success = client.SendToggleDoorMessage(doorId, messageUuid);
            });
            return success;
        }

        public async Task<bool> SendLockdownDoorMessageAsync(int doorId, Guid messageUuid)
        {
            return await Task.Run(() =>
            {
                return SendLockdownDoorMessage(doorId, messageUuid);
            });
        }

        public bool SendLockdownDoorMessage(int doorId, Guid messageUuid)
        {
            SetPendingLockState(doorId);
            bool success = false;
            WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
            {
                success = client.SendLockdownDoorMessage(doorId, messageUuid);
            });
            return success;
        }

        public async Task<bool> SendCancelLockdownDoorMessageAsync(int doorId, Guid messageUuid)
        {
            return await Task.Run(() =>
            {
                return SendCancelLockdownDoorMessage(doorId, messageUuid);
            });
        }

        public bool SendCancelLockdownDoorMessage(int doorId, Guid messageUuid)
        {
            SetPendingLockState(doorId);
            bool success = false;
            WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
            {
                success = client.SendCancelLockdownDoorMessage(doorId, messageUuid);
            });
            return success;
        }

        public async Task<IEnumerable<int>> GetAllOnlineDoorIdsAsync()
        {
            return await Task.Run(() =>
            {
                return GetAllOnlineDoorIds();
            });
        }

        /// <summary>
        /// Can return null, since no fallback value is set; the same holds for
        /// GetConnectableOnlineDoorIds.
        /// </summary>
        public IEnumerable<int> GetAllOnlineDoorIds()
        {
            IEnumerable<int> ids = null;
            WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
            {
                ids = client.GetAllOnlineDoorIds();
            });
            return ids;
        }

        public async Task<IEnumerable<int>> GetConnectableOnlineDoorIdsAsync()
        {
            return await Task.Run(() =>
            {
                return GetConnectableOnlineDoorIds();
            });
        }

        public IEnumerable<int> GetConnectableOnlineDoorIds()
        {
            IEnumerable<int> ids = null;
            WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
            {
                ids = client.GetConnectableOnlineDoorIds();
            });
            return ids;
        }

        /// <summary>
        /// Unlike the lock commands, this and the remote firmware, log and reader commands leave
        /// the cached lock state alone. Each of them returns false unless the service reports true.
        /// </summary>
        public async Task<bool> SendRemoteUpdateDoorMessageAsync(int doorId, Guid messageUuid)
        {
            return await Task.Run(() =>
            {
                bool result = false;
                WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
                {
                    result = client.SendRemoteUpdateDoorMessage(doorId, messageUuid);
                });
                return result;
            });
        }

        public async Task<bool> SendRemoteUpdateFirmwareMessageAsync(int doorId, Guid messageUuid, int firmwareId)
        {
            return await Task.Run(() =>
            {
                bool result = false;
                WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
                {
                    result = client.SendRemoteUpdateFirmwareMessage(doorId, messageUuid, firmwareId);
                });
                return result;
            });
        }

        /// <summary>
        /// includeClearLogs is passed through unchanged to the service.
        /// </summary>
        public async Task<bool> SendRemotePullLogsMessageAsync(int doorId, Guid messageUuid, bool includeClearLogs)
        {
            return await Task.Run(() =>
            {
                bool result = false;
                WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
                {
                    result = client.SendRemotePullLogsMessage(doorId, messageUuid, includeClearLogs);
                });
                return result;
            });
        }

        /// <summary>
        /// readerIds is passed through unchanged to the service.
        /// </summary>
        public async Task<bool> SendResetReaderCommsAsync(int doorId, List<int> readerIds)
        {
            return await Task.Run(() =>
            {
                bool result = false;
                WithClient(_serviceFactory.CreateClient<IDoorService>(), (IDoorService client) =>
                {
                    result = client.SendResetReaderComms(doorId, readerIds);
                });
                return result;
            });
        }

        /// <summary>
        /// Sets IncludeInResults on every cached door to whether its id is in ids. All doors are
        /// then re-added in one AddOrUpdate, so downstream filters see the new flags. Example:
        /// cache 3, 5, 7 with ids {3, 7} marks 5 as excluded. Contains is checked once per cached
        /// door.
        /// </summary>
        public void SetFilterResults(IEnumerable<int> ids)
        {
            var cache = new List<SimpleDoor>();
            foreach (var item in _source.Items)
            {
                if (ids.Contains(item.DoorId)) item.IncludeInResults = true;
                else item.IncludeInResults = false;
                cache.Add(item);
            }
            _source.AddOrUpdate(cache);
        }

        /// <summary>
        /// Marks every cached door as included again and re-adds them all in one AddOrUpdate,
        /// undoing SetFilterResults.
        /// </summary>
        public void ClearFilterResults()
        {
            var cache = new List<SimpleDoor>();
            foreach (var item in _source.Items)
            {
                item.IncludeInResults = true;
                cache.Add(item);
            }
            _source.AddOrUpdate(cache);
        }

        /// <summary>
        /// Sets the given controller on each cached door whose id is in doorIds. Each match is
        /// pushed separately, so subscribers get one change set per door. Doors not listed keep
        /// their current ControllerId.
        /// </summary>
        public void UpdateCacheWithAssignedControllers(IEnumerable<int> doorIds, int controllerId)
        {
            // need to construct new cache, other wise will cause lock errors in _source dynamic data.
            var search = _source.Items.ToList();

            foreach (var d in search)
            {
                if (doorIds.Contains(d.DoorId))
                {
                    d.ControllerId = controllerId;
                    _source.AddOrUpdate(d);
                }
            }
        }
    }
}
