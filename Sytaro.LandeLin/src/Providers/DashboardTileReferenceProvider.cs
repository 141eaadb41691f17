/*
 * Keeps the user's list of dashboard tiles in a DynamicData source cache keyed by tile code name,
 * loaded from and saved to the Akavache user-account blob cache under one key. The constructor
 * loads synchronously, blocking until the stored list or, when nothing is stored, the built-in
 * defaults are available. AddOrUpdate and Remove change the in-memory cache and then write the
 * whole current item list back. RefreshAsync empties the cache and reloads it from storage on a
 * thread-pool thread. Consumers observe changes through the read-only All view.
 */
using Akavache;

using DynamicData;

using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;

using Splat;

using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    /// <summary>
    /// Entries are unique by TileCodeName, so adding a tile with an existing code name replaces it
    /// rather than duplicating it.
    /// </summary>
    public class DashboardTileReferenceProvider : BaseProvider
    {
        private readonly IObservableCache<TileReference, string> _all;
        private readonly IObservableCache<TileGroupReference, string> _allGroups;
        private readonly ISourceCache<TileReference, string> _source;
        private readonly IServiceFactory _serviceFactory;
        private readonly IDisposable _cleanup;

        public DashboardTileReferenceProvider()
            : base()
        {
            _source = new SourceCache<TileReference, string>(t => t.TileCodeName);

            // Runs before the read-only view is created; the view mirrors the source, so tiles
            // loaded here still appear in All.
            GetAndMaintainCache();

            _all = _source.AsObservableCache();
        }

        public IObservableCache<TileReference, string> All
        {
            get { return _all; }
        }

        public IObservableCache<TileGroupReference, string> AllGroups
        {
            get { return _allGroups; }
        }

        public async Task<Unit> RefreshAsync()
        {
            return await Task.Run(() =>
            {
                // Subscribers to All see every tile removed and then re-added from storage;
                // persisted data is not changed by a refresh.
                _source.Clear();
                GetAndMaintainCache();

                return Unit.Default;
            });
        }

        private void GetAndMaintainCache()
        {
           // Blocks the calling thread until the blob cache answers, so the cache is filled before
           // the constructor or refresh returns.
           var tileReferences = GetFromCache().Wait();

            _source.AddOrUpdate(tileReferences);
        }

        public void PersistState()
        {
            // Persist the current configuration to cache.
            BlobCache.UserAccount.InsertObject("DashboardTileReferences", _source.Items);
        }

        private IObservable<IEnumerable<TileReference>> GetFromCache()
        {
            // Defer delays the storage lookup until subscription. GetOrCreateObject calls
            // GetDefaults only when the key is absent, so defaults appear on first use or after
            // the key is invalidated.
            return Observable.Defer(() => BlobCache.UserAccount.GetOrCreateObject("DashboardTileReferences", GetDefaults));
        }

        private void ClearCache()
        {
            // After this, the next load falls back to GetDefaults again.
            BlobCache.UserAccount.Invalidate("DashboardTileReferences");
        }


        /// <summary>
        /// Eighteen tiles with SortOrder 1 through 18 in listed order, used only when nothing is
        /// stored yet.
        /// </summary>
        private IEnumerable<TileReference> GetDefaults()
        {
            List<TileReference> tileRefs = new List<TileReference>()
            {
                new TileReference() { TileCodeName = "doors" , SortOrder = 1},
                new TileReference() { TileCodeName = "doorgroups", SortOrder = 2},
                new TileReference() { TileCodeName = "users", SortOrder = 3},
                new TileReference() { TileCodeName = "usergroups" , SortOrder = 4},
                new TileReference() { TileCodeName = "credentials" , SortOrder = 5},
                new TileReference() { TileCodeName = "calendars" , SortOrder = 6},
                new TileReference() { TileCodeName = "timeschedules" , SortOrder = 7},
                new TileReference() { TileCodeName = "accessprofiles" , SortOrder = 8},
                new TileReference() { TileCodeName = "controllers" , SortOrder = 9},
                new TileReference() { TileCodeName = "systemoperators" , SortOrder = 10},
                new TileReference() { TileCodeName = "systemoperatorroles" , SortOrder = 11},
                new TileReference() { TileCodeName = "mobiledevices" , SortOrder = 12},
                new TileReference() { TileCodeName = "settings" , SortOrder = 13},
                new TileReference() { TileCodeName = "logs" , SortOrder = 14},
                new TileReference() { TileCodeName = "mobilecredentials" , SortOrder = 15},
                new TileReference() { TileCodeName = "notifications" , SortOrder = 16},
                new TileReference() { TileCodeName = "cloudsettings" , SortOrder = 17},
                new TileReference() { TileCodeName = "assistancebuttons" , SortOrder = 18},
            };
        
            return tileRefs;
        }

        public void AddOrUpdate(TileReference tileReference)
        {
            _source.AddOrUpdate(tileReference);
            PersistState();
        }

        public void Remove(string codeName)
        {
            _source.Remove(codeName);
            PersistState();
        }
    }

}
