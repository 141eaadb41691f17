/*
 * Supplies tile groups in a DynamicData source cache keyed by group code name, exposed read-only
 * through All. The content is built in code each time, a single "dashboard" group with four tiles,
 * and nothing is read from or written to storage. RefreshAsync clears the cache on a thread-pool
 * thread and adds the same group again.
 */
namespace Sytaro.LandeLin.Providers
{
    using DynamicData;

    using Sytaro.Client.Entities;
    using Sytaro.Core.Contracts;

    using Splat;

    using System;
    using System.Collections.Generic;
    using System.Reactive;
    using System.Threading.Tasks;

    public class TileGroupReferenceProvider : BaseProvider
    {
        private readonly IObservableCache<TileGroupReference, string> _all;
        private readonly ISourceCache<TileGroupReference, string> _source;
        private readonly IServiceFactory _serviceFactory;
        private readonly IDisposable _cleanup;

        public TileGroupReferenceProvider()
            : base()
        {
           _source = new SourceCache<TileGroupReference, string>(u => u.CodeName);

            _all = _source.AsObservableCache();

            GetAndMaintainCache();
        }

        public IObservableCache<TileGroupReference, string> All
        {
            get { return _all; }
        }

        public async Task<Unit> RefreshAsync()
        {
            return await Task.Run(() =>
            {
                _source.Clear();
                GetAndMaintainCache();

                return Unit.Default;
            });
        }

        private void GetAndMaintainCache()
        {
            var tileGroups = new List<TileGroupReference>();

            // The group gets its code name "dashboard" from the constructor and a fixed id of 1.
            var dashboard = new TileGroupReference("dashboard");
            dashboard.TileGroupReferenceId = 1;
            // SortOrder does not follow list order: sorting by it yields doors (1), settings (2),
            // users (3), calendars (8).
            var dashboardTiles = new List<TileReference>()
            {
                new TileReference() { TileCodeName = "doors" , SortOrder = 1 },
                new TileReference() { TileCodeName = "users" , SortOrder = 3 },
                new TileReference() { TileCodeName = "settings" , SortOrder = 2 },
                new TileReference() { TileCodeName = "calendars" , SortOrder = 8 },
            };
            dashboard.TileReferences = dashboardTiles;
            tileGroups.Add(dashboard);

            // Because the key is the code name, repeated calls replace the "dashboard" group
            // instead of adding a second one.
            _source.AddOrUpdate(tileGroups);
        } 
    }
}
