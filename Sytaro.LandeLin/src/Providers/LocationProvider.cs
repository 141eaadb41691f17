/*
 * Keeps an in-memory cache of locations keyed by LocationId, filled from a remote location service
 * and published to subscribers through an observable cache. Each service call creates a client
 * from the factory and runs through WithClient; the async variants wrap the synchronous calls in
 * thread-pool tasks. Refreshing replaces the whole cache, updates push the returned location into
 * it, and removal triggers a full refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using DynamicData;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Splat;
namespace Sytaro.LandeLin.Providers {
    public class LocationProvider : BaseProvider, ILocationProvider, IDynamicDataProvider<Location>, IDisposable {
        private readonly IObservableCache<Location, int> _all;
        private readonly ISourceCache<Location, int> _source;
        private readonly IServiceFactory _serviceFactory;
        private readonly IDisposable _cleanup;

        public LocationProvider ( IServiceFactory serviceFactory = null ) {
            // Without an injected factory, the one registered with the Splat locator is used.
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
            _source = new SourceCache<Location,int>(x => x.LocationId);
            _all = _source.AsObservableCache();
            // The initial load runs only when the door module is enabled, and the constructor does
            // not wait for it, so the cache may still be empty right after construction.
            if ( Identity.PrincipalModulePermissionHelper.Instance.DoorModuleEnabled ) {
                Task.Run( async () => {
                    await RefreshAsync();

                } );
            }
            _cleanup = new CompositeDisposable( _all, _source );
        }

        public async Task<Unit> RefreshAsync () {
            return await Task.Run( () => {
                var locations = GetLocations();
                // Clearing first drops locations the service no longer returns; when it returns
                // null, the cache is left empty.
                _source.Clear();

                if ( locations != null ) {
                    _source.AddOrUpdate( locations );
                }

                return Unit.Default;
            } );
        }

        public void ClearCache () {
            _source.Clear();
        }

        public IObservableCache<Location, int> All => _all;

        public async Task<IEnumerable<Location>> GetLocationsAsync () {
            return await Task.Run( () => GetLocations() );
        }

        public IEnumerable<Location> GetLocations () {
            IEnumerable<Location> result = null;

            // The result is set only inside the callback, so it stays null unless the callback
            // assigns it.
            this.WithClient(_serviceFactory.CreateClient<Sytaro.Client.Contracts.ILocationService>(), client => {
                result = client.GetLocations();
            } );

            return result;
        }

        public async Task<Location> UpdateLocationAsync ( Location location ) {
            return await Task.Run( () => UpdateLocation( location ) );
        }

        public Location UpdateLocation ( Location location ) {
            Location result = null;

            this.WithClient( _serviceFactory.CreateClient<Sytaro.Client.Contracts.ILocationService>(), client => {
                result = client.UpdateLocation( location );
            } );

            // The cache entry is keyed by the LocationId of the location the service returned.
            _source.AddOrUpdate( result );

            return result;
        }

        public async Task<int> MigrateLocationAsync ( int oldLocationId, int newLocationId ) {
            return await Task.Run<int>( () => {
                this.WithClient<Sytaro.Client.Contracts.ILocationService>( _serviceFactory.CreateClient<Sytaro.Client.Contracts.ILocationService>(), client => {
                    client.MigrateLocation( oldLocationId, newLocationId );
                } );
                // Only the new id is returned, and the cache is not refreshed here.
                return newLocationId;
            } );
        }

        public async Task<bool> RemoveLocationAsync ( int locationId ) {
            return await Task.Run( async () => {
                this.WithClient( _serviceFactory.CreateClient<Sytaro.Client.Contracts.ILocationService>(), client => {
                    client.RemoveLocation( locationId );
                } );
                // A full reload replaces the cache instead of removing the single key.
                await this.RefreshAsync();
                return true;
            } );
        }

        public int GetDefaultLocationId () {
            var locations = GetLocations();

            var first = locations.FirstOrDefault();

            // Falls back to 0 when no location exists; with a first location whose id is 5, the
            // result is 5.
            return first?.LocationId ?? 0;
        }

        public void Dispose () {
            _cleanup.Dispose();
        }

    }
}
