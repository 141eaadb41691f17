/*
 * Keeps a keyed, observable cache of door groups for views to subscribe to, and passes other door
 * group and door requests through to remote services using client proxies from a service factory.
 * Callers read All. RefreshAsync empties the cache and reloads every group from the service,
 * SaveDoorGroupAsync adds or replaces the saved group, and RemoveDoorGroup and Remove take entries
 * out. Most other methods wrap a single service call in Task.Run so it runs off the calling
 * thread, and they leave the cache alone. A separate dictionary remembers which door group ids
 * belong to each door id.
 */
using Newtonsoft.Json;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using ReactiveUI;
using Serilog;
using System;
using System.ServiceModel;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Threading.Tasks;
using DynamicData;
using DynamicData.Kernel;
using Splat;
using System.Collections.Concurrent;
using Sytaro.Core.UI;

namespace Sytaro.LandeLin.Providers
{
    public class DoorGroupProvider : BaseProvider, IDoorGroupProvider
    {
        /// <summary>
        /// Only Remove takes this lock; no other method that edits _source takes it.
        /// </summary>
        private readonly object _locker = new object();
        /// <summary>
        /// Read-only view over _source, handed out through All, so subscribers cannot edit the
        /// cache directly.
        /// </summary>
        private readonly IObservableCache<DoorGroup, int> _all;
        /// <summary>
        /// Keyed by DoorGroupId, so AddOrUpdate with an id already present replaces that entry
        /// instead of adding a second one.
        /// </summary>
        private readonly ISourceCache<DoorGroup, int> _source;
        private readonly IServiceFactory _serviceFactory;
        private readonly IDisposable _cleanup;
        /// <summary>
        /// Maps a door id to the ids of its door groups; only GetDoorsDoorGroupIdsAsync writes it,
        /// and ClearCache does not empty it.
        /// </summary>
        private readonly Dictionary<int, List<int>> _DoorsDoorGroupsCache = new Dictionary<int, List<int>>();

        public DoorGroupProvider(IServiceFactory serviceFactory = null) : base(null)
        {
            // Without an injected factory, the one registered with the Splat locator is used.
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
            _source = new SourceCache<DoorGroup, int>(dg => dg.DoorGroupId);
            _all = _source.AsObservableCache();

            // Dispose disposes the view and the source together through this composite.
            _cleanup = new CompositeDisposable(_all, _source);
        }


        /// <summary>
        /// Serves from the per-door dictionary when allowed, otherwise asks the door service and
        /// stores the answer; for example, the first call for door 7 fetches groups 3 and 5 and
        /// stores [3, 5], a second call returns that stored list without a service call, and
        /// useCache false fetches again and overwrites the entry.
        /// </summary>
        public async Task<List<int>> GetDoorsDoorGroupIdsAsync(int doorId, bool useCache = true)
        {
            List<int> cachedGroups;
            if (useCache && _DoorsDoorGroupsCache.TryGetValue(doorId, out cachedGroups))
            {
                // Returns the stored list itself, so a caller that changes it also changes what
                // later calls get.
                return cachedGroups;
            }
            var groups = await GetAssignedDoorGroupsAsync(doorId);
            _DoorsDoorGroupsCache[doorId] = groups.Select(x => x.DoorGroupId).ToList();
            // A second, separate list is built for the caller, so changes to it do not reach the
            // dictionary.
            return groups.Select(x => x.DoorGroupId).ToList();
        }


        /// <summary>
        /// Fetches all groups, passing false to GetDoorGroups, and merges them into the source by
        /// id; it runs on the calling thread.
        /// </summary>
        private void GetAndMaintainCache()
        {
            var proxy = _serviceFactory.CreateClient<IDoorGroupService>();
            WithClient<IDoorGroupService>(proxy, client =>
            {
                var doorGroups = client.GetDoorGroups(false);
                _source.AddOrUpdate(doorGroups);
            });
        }

        public async Task<Unit>  RefreshAsync()
        {
            return await Task.Run(() =>
        {
            // Clearing first drops groups that no longer exist on the server; subscribers see
            // every entry removed and then the fresh set added.
            _source.Clear();
            GetAndMaintainCache();
            return Unit.Default;
        }
       );
        }
        public void ClearCache()
        {
            // Empties only the observable cache; the per-door id dictionary keeps its entries.
            _source.Clear();
        }


        public IObservableCache<DoorGroup, int> All => _all;

        public void Remove(IEnumerable<DoorGroup> items)
        {
            try
            {
                lock (_locker)
                {
                    // Each group is removed by its DoorGroupId key; a group not in the cache is
                    // not added.
                    foreach (var d in items)
                    {
                        _source.Remove(d);
                    }
                }
            }
            catch (Exception)
            {

            }
        }



        public void Dispose()
        {
            _cleanup.Dispose();
        }


        /// <summary>
        /// Reads straight from the service and never touches the cache; a null or empty result
        /// becomes a new empty list.
        /// </summary>
        public async Task<IEnumerable<DoorGroup>> GetDoorGroupsAsync()
        {
            return await Task.Run(() =>
            {
                DoorGroup[] doorGroups = null;
                var proxy = _serviceFactory.CreateClient<IDoorGroupService>();
                WithClient(proxy, client =>
                {
                    doorGroups = client.GetDoorGroups(false);
                });

                if (doorGroups != null && doorGroups.Length > 0) return doorGroups.ToList();
                else return new List<DoorGroup>();
            });
        }

        public async Task<IEnumerable<SimpleKeyValueWithOrganization>> GetDoorGroupsAsKeyValuePairAsync()
        {
            return await Task.Run(() =>
            {
                IEnumerable<SimpleKeyValueWithOrganization> doorGroups = null;
                var proxy = _serviceFactory.CreateClient<IDoorGroupService>();
                WithClient(proxy, client =>
                {
                    doorGroups = client.GetDoorGroupsAsKeyValuePair();
                });

                // A null service result is replaced with an empty list, so callers can enumerate
                // without checking.
                if (doorGroups != null)
                {
                    return doorGroups;
                }
                else return new List<SimpleKeyValueWithOrganization>();
            });
        }

        /// <summary>
        /// The server call comes first, and then the id is dropped from the local cache.
        /// </summary>
        public void RemoveDoorGroup(int doorGroupId)
        {
            var proxy = _serviceFactory.CreateClient<IDoorGroupService>();
            WithClient(proxy, client =>
            {
                client.RemoveDoorGroup(doorGroupId, false);
            });
            _source.Remove(doorGroupId);
        }

        /// <summary>
        /// Synchronous; returns null if the callback never assigns result.
        /// </summary>
        public DoorGroup GetDoorGroup(int doorGroupId)
        {
            DoorGroup result = null;
            var proxy = _serviceFactory.CreateClient<IDoorGroupService>();
            WithClient(proxy, client =>
        {
            result = client.GetDoorGroup(doorGroupId);
        });
            return result;
        }

        /// <summary>
        /// Saves on a background task and pushes the returned group into the cache, so subscribers
        /// to All see the change.
        /// </summary>
        public Task<GenericSaveEventArgs> SaveDoorGroupAsync(DoorGroup doorGroup)
        {
            return Task.Factory.StartNew(() =>
            {
                GenericSaveEventArgs doorGroupEventArgs = null;
                var proxy = _serviceFactory.CreateClient<IDoorGroupService>();
                WithClient(proxy, client =>
               {
                   // Must be read before the call, because the group that comes back carries the
                   // id the server gave it; saving a group with id 0 that returns as id 12 yields
                   // isNew true and a cache entry keyed 12.
                   var isNew = doorGroup.DoorGroupId == 0;
                   var updatedDoorGroup = client.UpdateDoorGroup(doorGroup);
                   if (updatedDoorGroup != null)
                   {
                       doorGroupEventArgs = new GenericSaveEventArgs(updatedDoorGroup, isNew);
                       _source.AddOrUpdate(updatedDoorGroup);
                   }
               });
                // When the service returned nothing, callers still get args, with a null entity
                // and isNew false.
                if (doorGroupEventArgs == null)
                {
                    doorGroupEventArgs = new GenericSaveEventArgs(null, false);
                }
                return doorGroupEventArgs;
            });
        }
        public Task<IEnumerable<DoorGroup>> GetAssignedDoorGroupsAsync(int doorId)
        {
            return Task.Run(() =>
            {
                return GetAssignedDoorGroups(doorId);
            });
        }

        /// <summary>
        /// Uses the door service rather than the door group service; returns null if the callback
        /// never assigns the result.
        /// </summary>
        public IEnumerable<DoorGroup> GetAssignedDoorGroups(int doorId)
        {
            IEnumerable<DoorGroup> assignedDoorGroups = null;
            var proxy = _serviceFactory.CreateClient<IDoorService>();
            WithClient(proxy, client =>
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
        /// <summary>
        /// Links the door to an existing group on the server only; the local caches are left as
        /// they are.
        /// </summary>
        public void AddDoorGroupToDoor(int doorGroupId, int doorId)
        {
            var proxy = _serviceFactory.CreateClient<IDoorGroupService>();
            WithClient(proxy, client =>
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
        /// Creates a group holding just the name, then links the door to it, both through one
        /// proxy; the new group is not added to _source, so it appears in All only after
        /// RefreshAsync.
        /// </summary>
        public void AddDoorToNewDoorGroup(int doorId, string newDoorGroupName)
        {
            var proxy = _serviceFactory.CreateClient<IDoorGroupService>();
            WithClient(proxy, client =>
            {
                var doorGroup = new DoorGroup()
                {
                    DoorGroupName = newDoorGroupName
                };
                // The group goes in with DoorGroupId 0, and the next line takes the id from the
                // group the service returns.
                var updatedDoorGroup = client.UpdateDoorGroup(doorGroup);
                client.AssignDoorToDoorGroup(updatedDoorGroup.DoorGroupId, doorId);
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
        /// <summary>
        /// Unlinks the door from the group on the server; cached group ids for that door are not
        /// updated.
        /// </summary>
        public void RemoveDoorGroupFromDoor(int doorGroupId, int doorId)
        {
            var proxy = _serviceFactory.CreateClient<IDoorGroupService>();
            WithClient(proxy, client =>
            {
                client.RemoveDoorFromDoorGroup(doorGroupId, doorId);
            });
        }

        public Task<IEnumerable<SimpleKeyValueWithOrganization>> GetDoorAsKeyValuePairAsync()
        {
            return Task.Run(() =>
            {
                return GetDoorAsKeyValuePair();
            });
        }

        /// <summary>
        /// Returns every door as key-value entries from the door service, or null if the callback
        /// never assigns the list.
        /// </summary>
        public IEnumerable<SimpleKeyValueWithOrganization> GetDoorAsKeyValuePair()
        {
            IEnumerable<SimpleKeyValueWithOrganization> list = null;
            var proxy = _serviceFactory.CreateClient<IDoorService>();
            WithClient(proxy, client =>
            {
                list = client.GetDoorsAsKeyValue();
            });
            return list;
        }

        /// <summary>
        /// Same as GetDoorAsKeyValuePair but filtered by door type on the service side.
        /// </summary>
        public IEnumerable<SimpleKeyValueWithOrganization> GetDoorsByDoorTypeAsKeyValuePair(DoorType doorType)
        {
            IEnumerable<SimpleKeyValueWithOrganization> list = null;
            var proxy = _serviceFactory.CreateClient<IDoorService>();
            WithClient(proxy, client =>
            {
                list = client.GetDoorsByDoorTypeAsKeyValue(doorType);
            });
            return list;
        }
        public Task<IEnumerable<SimpleKeyValueWithOrganization>> GetDoorsByDoorTypeAsKeyValuePairAsync(DoorType doorType)
        {
            return Task.Run(() =>
            {
                return GetDoorsByDoorTypeAsKeyValuePair(doorType);
            });
        }

        /// <summary>
        /// Lists the doors linked to one door group; the result is not cached.
        /// </summary>
        public Task<IEnumerable<SimpleKeyValueWithOrganization>> GetAssignedDoorsAsKeyValueAsync(int doorGroupId)
        {
            return Task.Run(() =>
            {
                IEnumerable<SimpleKeyValueWithOrganization> list = null;
                var proxy = _serviceFactory.CreateClient<IDoorService>();
                WithClient(proxy, client =>
                {
                    list = client.GetDoorsByDoorGroupAsKeyValue(doorGroupId);
                });
                return list;
            });
        }
        /// <summary>
        /// Sends one imported group to the service and returns its results unchanged; the cache is
        /// not refreshed afterwards.
        /// </summary>
        public async Task<ImportResults<ImportDoorGroupDTO>> ImportDoorGroupAsync(ImportDoorGroupDTO doorGroup)
        {
            return await Task.Run(() =>
             {
                 ImportResults<ImportDoorGroupDTO> importResults = null;
                 var proxy = _serviceFactory.CreateClient<IDoorGroupService>();
                 WithClient(proxy, client =>
                 {
                     importResults = client.ImportDoorGroup(doorGroup);
                 });
                 return importResults;
             });
        }

        /// <summary>
        /// Returns the service's export list as is.
        /// </summary>
        public async Task<IEnumerable<ExportDoorGroupDTO>> GetDoorGroupsForExportAsync()
        {
            return await Task.Run(() =>
            {
                IEnumerable<ExportDoorGroupDTO> results = null;
                var proxy = _serviceFactory.CreateClient<IDoorGroupService>();
                WithClient(proxy, client =>
                {
                    results = client.GetDoorGroupsForExport();

                });
                return results;
            });
        }
    }
}
