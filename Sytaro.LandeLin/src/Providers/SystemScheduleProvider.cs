/*
 * Keeps client-side copies of system schedules, audit pull schedules and audit pull schedule
 * filters in three DynamicData source caches keyed by their ids. Each cache is exposed as a
 * read-only observable cache that views can subscribe to. RefreshAsync reloads all three from
 * ISystemScheduleService on a background thread. The update and remove methods call the service
 * through WithClient and then patch the affected cache, so subscribers see the change without a
 * full reload. Each service call creates a new client from the IServiceFactory.
 */
using DynamicData;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Splat;
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{

    public class SystemScheduleProvider : BaseProvider, IDynamicDataProvider<SystemSchedule>, IDisposable
    {
        /// <summary>
        /// Holds every schedule the service returns; the two caches below hold the audit pull
        /// subset and its filters.
        /// </summary>
        private readonly ISourceCache<SystemSchedule, int> _allCache;
        private readonly ISourceCache<SystemSchedule, int> _auditPullScheduleCache;
        private readonly ISourceCache<AuditPullScheduleFilter, int> _auditPullScheduleFilterCache;
        

        private readonly IServiceFactory _serviceFactory;
        /// <summary>
        /// Disposed by Dispose, and holds the caches and views listed in the constructor.
        /// </summary>
        private readonly IDisposable _cleanup;
        private readonly IObservableCache<SystemSchedule, int> _all;
        private readonly IObservableCache<SystemSchedule, int> _auditPullSchedules;
        private readonly IObservableCache<AuditPullScheduleFilter, int> _auditPullScheduleFilters;
      
        

        public IObservableCache<SystemSchedule, int> All => _all;
        public IObservableCache<SystemSchedule, int> AuditPullSchedules => _auditPullSchedules;
        public IObservableCache<AuditPullScheduleFilter, int> AuditPullScheduleFilters => _auditPullScheduleFilters;

      

        /// <summary>
        /// Without a factory argument, the one registered with Splat is used. If none is
        /// registered, the later CreateClient calls throw a NullReferenceException.
        /// </summary>
        public SystemScheduleProvider(IServiceFactory serviceFactory = null) : base(null)
        {
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();

            _allCache = new SourceCache<SystemSchedule, int>(x => x.SystemScheduleId);
            _auditPullScheduleCache = new SourceCache<SystemSchedule, int>(x => x.SystemScheduleId);
            _auditPullScheduleFilterCache = new SourceCache<AuditPullScheduleFilter, int>(x => x.AuditPullScheduleFilterId);

            // AsObservableCache gives read-only views, so only this class can change the contents.
            _all = _allCache.AsObservableCache();
            _auditPullSchedules = _auditPullScheduleCache.AsObservableCache();
            _auditPullScheduleFilters = _auditPullScheduleFilterCache.AsObservableCache();


            _cleanup = new CompositeDisposable(_all, _allCache, _auditPullSchedules,_auditPullScheduleCache, _auditPullScheduleFilters);
        }

        public void ClearCache()
        {
            
            _allCache.Clear();
            _auditPullScheduleCache.Clear();
            _auditPullScheduleFilterCache.Clear();
        }



        public void Dispose()
        {
            _cleanup.Dispose();
        }

        /// <summary>
        /// Runs on a thread-pool thread, so cache change notifications reach subscribers there.
        /// Each cache is cleared and then filled, so a subscriber sees a removal set followed by an
        /// add set. A null service result leaves that cache empty rather than keeping stale
        /// entries. The three loads run one after another, and an exception in one stops the rest.
        /// </summary>
        public async Task<Unit> RefreshAsync()
        {
            return await Task.Run(() =>
            {
                var entities = GetAllSystemSchedules();
                _allCache.Clear();
                if (entities != null)
                {
                    _allCache.AddOrUpdate(entities);
                }


                // The audit pull cache holds only schedules of the audit pull filter type, fetched
                // by a separate call rather than filtered from the full list.
                var auditPullScheduleEntities = GetSystemSchedulesByScheduleType(SystemScheduleType.AuditPullScheduleFilter);
                _auditPullScheduleCache.Clear();
                if (auditPullScheduleEntities != null)
                {
                    _auditPullScheduleCache.AddOrUpdate(auditPullScheduleEntities);
                }

                var auditPullScheduleFilterEntities = GetAllAuditPullScheduleFilters();
                _auditPullScheduleFilterCache.Clear();
                if (auditPullScheduleFilterEntities != null)
                {
                    _auditPullScheduleFilterCache.AddOrUpdate(auditPullScheduleFilterEntities);
                }



                return Unit.Default;
            });
        }

        public IEnumerable<SystemSchedule> GetAllSystemSchedules()
        {
            // The result stays null unless WithClient runs the callback; RefreshAsync treats null
            // as nothing loaded.
            IEnumerable<SystemSchedule> result = null;
            WithClient(_serviceFactory.CreateClient<ISystemScheduleService>(), (ISystemScheduleService client) =>
            {
                result = client.GetAllSystemSchedules();
            });
            return result;
        }

        public IEnumerable<SystemSchedule> GetSystemSchedulesByScheduleType(SystemScheduleType systemScheduleType)
        {
            IEnumerable<SystemSchedule> result = null;
            WithClient(_serviceFactory.CreateClient<ISystemScheduleService>(), (ISystemScheduleService client) =>
            {
                result = client.GetSystemSchedulesByScheduleType(systemScheduleType);
            });
            return result;
        }

        public IEnumerable<AuditPullScheduleFilter> GetAuditPullScheduleFilters(int sytemScheduleId)
        {
            IEnumerable<AuditPullScheduleFilter> result = null;
            WithClient(_serviceFactory.CreateClient<ISystemScheduleService>(), (ISystemScheduleService client) =>
            {
                result = client.GetAuditPullScheduleFilters(sytemScheduleId);
            });
            return result;
        }

        public IEnumerable<AuditPullScheduleFilter> GetAllAuditPullScheduleFilters()
        {
            IEnumerable<AuditPullScheduleFilter> result = null;
            WithClient(_serviceFactory.CreateClient<ISystemScheduleService>(), (ISystemScheduleService client) =>
            {
                result = client.GetAllAuditPullScheduleFilters();
            });
            return result;
        }

        /// <summary>
        /// Only the audit pull schedule cache receives the saved schedule; All picks it up on the
        /// next RefreshAsync. AddOrUpdate replaces any entry with the same SystemScheduleId.
        /// </summary>
        public SystemSchedule UpdateSystemSchedule(SystemSchedule systemSchedule)
        {
            SystemSchedule result = null;
            WithClient(_serviceFactory.CreateClient<ISystemScheduleService>(), (ISystemScheduleService client) =>
            {
                result = client.UpdateSystemSchedule(systemSchedule);
            });

            if (result != null)
            {
                _auditPullScheduleCache.AddOrUpdate(result);
            }
            return result;
        }

        public string GetItemName(int selectedItemId, AuditPullItemType auditPullItemType)
        {
            return "Unknown";
        }

        /// <summary>
        /// The returned filter, not the argument, is cached, so the key is whatever
        /// AuditPullScheduleFilterId the service sends back.
        /// </summary>
        public AuditPullScheduleFilter UpdateAuditPullScheduleFilter(AuditPullScheduleFilter filter)
        {
            AuditPullScheduleFilter result = null;
            WithClient(_serviceFactory.CreateClient<ISystemScheduleService>(), (ISystemScheduleService client) =>
            {
                result = client.SaveAuditPullScheduleFilter(filter);
            });

            if (result != null)
            {
                _auditPullScheduleFilterCache.AddOrUpdate(result);
            }
            return result;
        }


        public bool RemoveSystemSchedule(int systemScheduleId)
        {
            bool result = false;
            WithClient(_serviceFactory.CreateClient<ISystemScheduleService>(), (ISystemScheduleService client) =>
            {
                result = client.RemoveSystemSchedule(systemScheduleId);
            });

            // The id is dropped from the audit pull schedule cache whether or not the service
            // reported success. All keeps the entry until the next RefreshAsync.
            _auditPullScheduleCache.Remove(systemScheduleId);

            return result;
        }
     

        public bool RemoveAuditPullScheduleFilter(int auditPullFilterId)
        {
            bool result = false;
            WithClient(_serviceFactory.CreateClient<ISystemScheduleService>(), (ISystemScheduleService client) =>
            {
                result = client.DeleteAuditPullScheduleFilter(auditPullFilterId);
            });

            // As with schedules, the local entry is removed whatever the service returns. Removing
            // an id that isn't cached leaves the cache unchanged.
            _auditPullScheduleFilterCache.Remove(auditPullFilterId);




            return result;
        }



    }
}
