/*
 * Keeps a client-side cache of door templates fetched from the door service and offers direct,
 * uncached server calls for listing templates and applying one to a door. Every server call
 * creates a fresh IDoorService client and runs the work through the inherited WithClient helper,
 * each with a synchronous version and a Task.Run wrapper. The cache is exposed through All, is
 * keyed by TemplateId and is filled by RefreshAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using DynamicData;
using Sytaro.Core.Contracts;
using Sytaro.LandeLin.Providers;
using Splat;

using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.Providers
{
    public class DoorTemplateProvider : BaseProvider, IDoorTemplateProvider, IDynamicDataProviderAlt<DoorTemplate, string>, IDisposable
    {
        private IServiceFactory _serviceFactory;
        /// <summary>
        /// Writable cache keyed by TemplateId; only RefreshAsync and ClearCache change it.
        /// </summary>
        private readonly ISourceCache<DoorTemplate, string> _source;
        /// <summary>
        /// Read-only view of _source handed out through All, so callers can observe but not edit
        /// the cache.
        /// </summary>
        private readonly IObservableCache<DoorTemplate, string> _all;
        private readonly IDisposable _cleanup;

        public DoorTemplateProvider(IServiceFactory serviceFactory = null) : base(null)
        {
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();

            // Because TemplateId is the key, AddOrUpdate replaces an existing entry with the same
            // TemplateId instead of adding a second one.
            _source = new SourceCache<DoorTemplate, string>(x => x.TemplateId); // Using TemplateId as the key
            _all = _source.AsObservableCache();

            // Disposing _cleanup disposes both the view and the source together.
            _cleanup = new CompositeDisposable(_all, _source);

            // The returned list is not stored, so _source stays empty after construction until
            // RefreshAsync fills it.
            GetAvailableDoorTemplates();
        }

        public IObservableCache<DoorTemplate, string> All => _all;

        public Task<IEnumerable<DoorTemplate>> GetAvailableDoorTemplatesAsync()
        {
            return Task.Run(() => GetAvailableDoorTemplates());
        }

        /// <summary>
        /// Returns the server's list directly rather than reading the cache; result stays null if
        /// WithClient never runs the callback.
        /// </summary>
        public IEnumerable<DoorTemplate> GetAvailableDoorTemplates()
        {
            IEnumerable<DoorTemplate> result = null;

            WithClient(_serviceFactory.CreateClient<IDoorService>(), client =>
            {
                result = client.GetAvailableDoorTemplates();
            });

            return result;
        }

        public Task<Sytaro.Client.Entities.Door> ApplyTemplateToDoorAsync(int doorId, string doorTemplateId)
        {
            return Task.Run(() => ApplyTemplateToDoor(doorId, doorTemplateId));
        }
        /// <summary>
        /// Returns whatever door the service sends back, or null if the callback does not run.
        /// </summary>
        public Sytaro.Client.Entities.Door ApplyTemplateToDoor(int doorId, string doorTemplateId)
        {
            Sytaro.Client.Entities.Door result = null;

            WithClient(_serviceFactory.CreateClient<IDoorService>(), client =>
            {
                result = client.ApplyTemplateToDoor(doorId, doorTemplateId);
            });

            return result;
        }
        public void ClearCache()
        {
            _source.Clear();
        }

        public void Dispose()
        {
            _cleanup.Dispose();
        }

        public async Task<Unit> RefreshAsync()
        {
            return await Task.Run(() =>
            {
                // Clearing first lets templates the server no longer returns drop out, which
                // AddOrUpdate alone would leave in place.
                _source.Clear();
                GetAndMaintainCache();
                return Unit.Default;
            });
        }

        private void GetAndMaintainCache()
        {
            WithClient(_serviceFactory.CreateClient<IDoorService>(), client =>
            {
                // Get Door Templates from the server
                var templates = client.GetAvailableDoorTemplates();

                // Add or update given Door Templates in the cache
                _source.AddOrUpdate(templates);
            });
        }
    }
}
