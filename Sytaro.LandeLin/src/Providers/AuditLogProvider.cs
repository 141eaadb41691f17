using Akavache;
using DynamicData;
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.Core;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Core.ServiceModel;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.ServiceModel;
using System.Threading.Tasks;
using Sytaro.Client.Contracts;

namespace Sytaro.LandeLin.Providers
{
    public class AuditLogProvider : BaseProvider, IAuditLogProvider, IDynamicDataProvider<AuditLog>, IDisposable
    {
        private readonly object _locker = new object();
        private readonly IObservableCache<AuditLog, int> _all;
        private readonly ISourceCache<AuditLog, int> _source;
        private readonly IServiceFactory _serviceFactory;
        private readonly IDisposable _cleanup;
        const int LOG_PAGE_SIZE = 5000;
        private int _currentPageIndex;
        private DateTime _lastRefreshDateTime;

        public AuditLogProvider(IServiceFactory serviceFactory = null)
        {
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
            // Entries are keyed by AuditLogId, so every AddOrUpdate in this class replaces an
            // entry with the same id instead of duplicating it.
            _source = new SourceCache<AuditLog, int>(d => d.AuditLogId);
            CurrentPageIndex = 0;
            _all = _source.AsObservableCache();

            // Disposed together in Dispose, after the source has been cleared.
            _cleanup = new CompositeDisposable(_all, _source);

            // Runs the first page load once, after the source cache exists.
            GetAndMaintainCacheCommand = ReactiveCommand.CreateFromTask(async _ => await GetAndMaintainCacheAsync());

            //Once the source cache exists, load the logs
            this.WhenAnyValue(x => x._source)
            .Where(x => x != null)
            .Take(1)
            .Select(a => Unit.Default)
            .InvokeCommand(GetAndMaintainCacheCommand);

        }

        #region Log Handling 
        ReactiveCommand<Unit, Unit> GetAndMaintainCacheCommand { get; }
        public int CurrentPageIndex
        {
            get => _currentPageIndex;
            set => this.RaiseAndSetIfChanged(ref _currentPageIndex, value);
        }

        bool _hasMoreAuditLogs = false;
        public bool HasMoreAuditLogs { get => _hasMoreAuditLogs; set => this.RaiseAndSetIfChanged(ref _hasMoreAuditLogs, value); }

        public DateTime LastRefreshDateTime
        {
            get => _lastRefreshDateTime;
            set => this.RaiseAndSetIfChanged(ref _lastRefreshDateTime, value);
        }

        /// <summary>
        /// Gets all audit logs from client API system, that are older than those already in the system
        /// </summary>
        /// <returns></returns>
        public async Task<Unit> GetMoreAuditLogsAsync()
        {
            // Page 0 is loaded at construction, so the index is advanced before use. For example,
            // the first call reads from 5000 and the third from 15000.
            CurrentPageIndex += 1;
            var startIndex = CurrentPageIndex * LOG_PAGE_SIZE;
            return await GetLatestAuditLogsAsync(LOG_PAGE_SIZE, startIndex);

        }

        /// <summary>
        /// Pulls the latest entries for the specified door.
        /// </summary>
        /// <param name="doorId">Door ID</param>
        /// <param name="maxCount">The maximum amount of entries to be pulled. Max = LOG_PAGE_SIZE</param>
        /// <param name="startIndex">Start index to begin pulling entries from. This is used for paging as well, if required</param>
        /// <returns></returns>
        public Task<Unit> PullTopDoorSpecificAuditsAsync(int doorId, int maxCount = LOG_PAGE_SIZE, int startIndex = 0)
        {
            return Task.Run(() =>
            {
                // Adds to the cache without touching CurrentPageIndex or HasMoreAuditLogs, so the
                // paging in GetMoreAuditLogsAsync does not account for these entries.
                this.WithClient<IAuditLogService>(_serviceFactory.CreateClient<IAuditLogService>(), client =>
                {
                    var logs = client.GetLatestAuditLogForDoor(doorId, maxCount, startIndex);
                    _source.AddOrUpdate(logs);
                });

                return Unit.Default;
            });
        }
        /// <summary>
        /// Pulls the latest entries for the specified user.
        /// </summary>
        /// <param name="userId">user ID</param>
        /// <param name="maxCount">The maximum amount of entries to be pulled. Max = LOG_PAGE_SIZE</param>
        /// <param name="startIndex">Start index to begin pulling entries from. This is used for paging as well, if required</param>
        /// <returns></returns>
        public Task<Unit> PullTopUserSpecificAuditsAsync(int userId, int maxCount = LOG_PAGE_SIZE, int startIndex = 0)
        {
            return Task.Run(() =>
            {
                this.WithClient<IAuditLogService>(_serviceFactory.CreateClient<IAuditLogService>(), client =>
                {
                    var logs = client.GetLatestAuditLogForUser(userId, maxCount, startIndex);
                    _source.AddOrUpdate(logs);
                });

                return Unit.Default;
            });
        }


        /// <summary>
        /// Pulls the latest entries based on the passed maxCount and returns them, and also pushes the values into the cache
        /// </summary>
        /// <param name="maxCount">The maximum amount of entries to be pulled. Max = LOG_PAGE_SIZE</param>
        /// <param name="startIndex">Start index to begin pulling entries from. This is used for paging as well, if required</param>
        /// <returns></returns>
        public IEnumerable<AuditLog> GetLatestAuditLogs(int maxCount, int startIndex = 0)
        {
            // Starts as an empty list, so the count and AddOrUpdate below still have a sequence if
            // the callback never assigns one.
            IEnumerable<AuditLog> logs = new List<AuditLog>();
            this.WithClient<IAuditLogService>(_serviceFactory.CreateClient<IAuditLogService>(), client =>
            {
                logs = client.GetLatestAuditLogs(maxCount, startIndex);
            });

            // This is true only when exactly LOG_PAGE_SIZE entries came back, whatever maxCount
            // was. A full page is taken to mean there may be older entries left.
            HasMoreAuditLogs = logs.Count() == LOG_PAGE_SIZE;
            _source.AddOrUpdate(logs);

            return logs;
        }

        /// <summary>
        /// Asynchronously gets all audit logs, within the passed record count range
        /// </summary>
        /// <param name="maxCount">The maximum amount of entries to be pulled. Max = LOG_PAGE_SIZE</param>
        /// <param name="startIndex">Start index to begin pulling entries from. This is used for paging as well, if required</param>
        /// <returns></returns>
        public Task<Unit> GetLatestAuditLogsAsync(int maxCount, int startIndex = 0)
        {
            return Task.Run(() =>
            {
                GetLatestAuditLogs(maxCount, startIndex);
                return Unit.Default;
            });
        }

        /// <summary>
        /// Gets all audit logs without updating the local cache
        /// </summary>
        /// <returns></returns>
        public IEnumerable<AuditLog> GetAllAuditLogs()
        {
            // Stays null if the callback never assigns it. Callers must handle a null result.
            IEnumerable<AuditLog> logs = null;
            this.WithClient<IAuditLogService>(_serviceFactory.CreateClient<IAuditLogService>(), client =>
            {
                logs = client.GetAllAuditLogs();
            });

            return logs;
        }

        /// <summary>
        /// Asynchronously gets all audit logs, without updating the local cache
        /// </summary>
        /// <returns></returns>
        public Task<IEnumerable<AuditLog>> GetAllAuditLogsAsync()
        {
            return Task.Run(() =>
            {
                return GetAllAuditLogs();
            });
        }

        public IEnumerable<AuditLog> GetAuditLogs(DateTime startTime, DateTime endTime)
        {
            IEnumerable<AuditLog> logs = new List<AuditLog>();
            this.WithClient<IAuditLogService>(_serviceFactory.CreateClient<IAuditLogService>(), client =>
            {
                logs = client.GetAuditLogs(startTime, endTime);
            });

            return logs;
        }

        /// <summary>
        /// Asynchronously gets all audit logs between the start and end times
        /// </summary>
        /// <param name="startTime">The start time</param>
        /// <param name="endTime">the end time</param>
        /// <returns></returns>
        public Task<IEnumerable<AuditLog>> GetAuditLogsAsync(DateTime startTime, DateTime endTime)
        {
            return Task.Run(() =>
            {
                return GetAuditLogs(startTime, endTime);
            });
        }

        /// <summary>
        /// Internal command execution to update the local cache
        /// </summary>
        private void GetAndMaintainCache()
        {
            // The mark is set before the fetch, so entries logged while the first page is loading
            // are picked up by the next RefreshAsync.
            LastRefreshDateTime = DateTime.UtcNow;
            var logs = GetLatestAuditLogs(LOG_PAGE_SIZE);
        }

        /// <summary>
        /// Internal asynchronous command execution to update the local cache
        /// </summary>
        /// <returns></returns>
        private Task<Unit> GetAndMaintainCacheAsync()
        {
            return Task.Run(() =>
            {
                GetAndMaintainCache();
                return Unit.Default;
            });
        }

        #endregion

        public void ClearCache()
        {
            // Flags are reset before the entries are removed, so any references held outside the
            // cache are left unfiltered.
            ClearFilterResults();
            _source.Clear();
            LastRefreshDateTime = DateTime.MinValue;
            CurrentPageIndex = 0;
            HasMoreAuditLogs = false;
        }

        public async Task RebuildAsync()
        {
            // HasMoreAuditLogs is not reset here, because the reload below recomputes it from the
            // first page.
            _source.Clear();
            LastRefreshDateTime = DateTime.MinValue;
            CurrentPageIndex = 0;
            await GetAndMaintainCacheAsync();
        }

        public async Task<Unit> RefreshAsync()
        {
            return await Task.Run(async () =>
            {
                // An empty cache or a MinValue mark, as left by ClearCache or RebuildAsync, means
                // a full reload of the first page instead of an incremental pull.
                if (_source.Count == 0 || LastRefreshDateTime == DateTime.MinValue)
                {
                    await GetAndMaintainCacheAsync();
                    return Unit.Default;
                }

                //We are pulling event since the date time of the last refresh, up until an hour in the future
                var now = DateTime.UtcNow;
                // The window runs from the last successful refresh to one hour past now. Entries
                // already cached come back again here, but the cache is keyed by AuditLogId, so
                // AddOrUpdate replaces them instead of adding duplicates.
                var logs = await GetAuditLogsAsync(LastRefreshDateTime, DateTime.UtcNow.AddHours(1));
                var latestLogs = logs.ToList();
                if (latestLogs != null && latestLogs.Count > 0)
                {
                    // The mark moves only when something came back, so an empty result keeps the
                    // old start time and the next refresh searches the same window again. It is
                    // set to the time taken before the query, so entries written while the query
                    // ran fall inside the next window.
                    LastRefreshDateTime = now;
                    // Since the Refresh method is for pulling change newer 
                    //  than latest timestamp in the cache, we default them to 
                    //  all being shown in results if filtered results exist 
                    foreach (var log in latestLogs)
                    {
                        // New entries are marked as results, so an active filter does not hide
                        // entries that arrived after it was applied.
                        log.IncludeInResults = true;
                    }
                    _source.Edit(cache => cache.AddOrUpdate(latestLogs));
                }

                return Unit.Default;
            });
        }

        public IObservableCache<AuditLog, int> All => _all;


        #region Remove Members

        public void Remove(IEnumerable<AuditLog> items)
        {
            try
            {
                // If one removal throws, the entries removed before it stay removed, and the
                // exception is logged rather than rethrown.
                lock (_locker)
                {
                    foreach (var d in items)
                    {
                        _source.Remove(d);
                    }
                }
            }
            catch (Exception e)
            {
                this.Log().ErrorException($"Problem removing log entries", e);
            }
        }

        #endregion


        public void Dispose()
        {
            try
            {
                // The source is cleared first, so subscribers see the removals before the caches
                // are disposed.
                _source?.Clear();
                _cleanup?.Dispose();
            }
            catch (Exception ex)
            {
                this.Log().ErrorException("Error disposing AuditLogProvider", ex);
            }
        }

        public AuditLog SaveAuditLog(AuditLog auditLog)
        {
            this.WithClient(_serviceFactory.CreateClient<IAuditLogService>(),
                client =>
                {
                    // The server's returned copy replaces the argument, so the caller gets what
                    // was stored.
                    auditLog = client.SaveCardAuditLog(auditLog);
                });

            return auditLog;
        }

        public Task<AuditLog> SaveAuditLogAsync(AuditLog auditLog)
        {
            return Task.Run(() => SaveAuditLog(auditLog));
        }



        public void SaveAuditLogs(IEnumerable<AuditLog> auditLogs)
        {
            // Results are discarded and the local cache is not updated. Each entry is a separate
            // service call.
            foreach (var log in auditLogs)
            {
                SaveAuditLog(log);
            }
        }


        public Task SaveAuditLogsAsync(IEnumerable<AuditLog> auditLogs)
        {
            return Task.Run(() => SaveAuditLogs(auditLogs));
        }

        /// <summary>
        /// The synchronous version only uploads. SaveAuditLogCardFileAsync also pushes the returned
        /// entries into the cache.
        /// </summary>
        public IEnumerable<AuditLog> SaveAuditLogCardFile(byte[] auditLogCardFile, byte[] sourceCryptoIdFile)
        {
            IEnumerable<AuditLog> addedLogs = null;
            this.WithClient(_serviceFactory.CreateClient<IAuditLogService>(),
                client =>
                {
                    addedLogs = client.SaveAuditLogCardFile(auditLogCardFile, sourceCryptoIdFile);
                });

            return addedLogs;

        }

        public Task<IEnumerable<AuditLog>> SaveAuditLogCardFileAsync(byte[] auditLogCardFile, byte[] sourceCryptoIdFile)
        {
            return Task.Run(() =>
            {

                IEnumerable<AuditLog> addedLogs = SaveAuditLogCardFile(auditLogCardFile, sourceCryptoIdFile);
                // A null result leaves the cache unchanged.
                if (addedLogs != null)
                    _source.AddOrUpdate(addedLogs);

                return addedLogs;
            });
        }


        public async Task<IEnumerable<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>>> SaveAdvancedFilterAsync(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup)
        {
            var keys = BlobCache.UserAccount.GetAllKeys();
            var savedGroups = new List<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>>();
            var list = await BlobCache.UserAccount.GetOrCreateObject("SavedAuditLogAdvancedSearches",
                   GetNewSaveAdvancedFilterList);

            savedGroups.AddRange(list);

            // delete if exists
            var existingGroup = savedGroups.FirstOrDefault(x => x.SavedFilterName == filterGroup.SavedFilterName);
            if (existingGroup != null)
                savedGroups.Remove(existingGroup);

            if (savedGroups == null)
                savedGroups = new List<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>>();
            savedGroups.Add(filterGroup);

            await BlobCache.UserAccount.InsertObject("SavedAuditLogAdvancedSearches", savedGroups);


            return savedGroups;
        }

        /// <summary>
        /// The returned task completes once the reduced list is written back, and carries the
        /// errors of the cache calls.
        /// </summary>
        public async Task RemoveSavedAdvancedFilter(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup)
        {
            var keys = BlobCache.UserAccount.GetAllKeys();
            var savedGroups = new List<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>>();
            var list = await BlobCache.UserAccount.GetOrCreateObject("SavedAuditLogAdvancedSearches",
                   GetNewSaveAdvancedFilterList);

            savedGroups.AddRange(list);

            // delete if exists
            var existingGroup = savedGroups.FirstOrDefault(x => x.SavedFilterName == filterGroup.SavedFilterName);
            if (existingGroup != null)
                savedGroups.Remove(existingGroup);

            await BlobCache.UserAccount.InsertObject("SavedAuditLogAdvancedSearches", savedGroups);

        }

        public IObservable<List<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>>> GetSavedAdvancedSearchFiltersAsync()
        {
            // Defer makes each subscription read the stored list afresh. A new empty list is
            // created when none is stored yet.
            return Observable.Defer(() =>
                     BlobCache.UserAccount.GetOrCreateObject("SavedAuditLogAdvancedSearches",
                        GetNewSaveAdvancedFilterList));
        }

        private List<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>> GetNewSaveAdvancedFilterList()
        {
            return new List<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>>();
        }

        public Task<IEnumerable<int>> GetAuditLogsByIdUsingFiltersAsync(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup)
        {
            return Task.Run(() =>
            {
                return GetAuditLogsByIdUsingFilters(filterGroup);
            });
        }

        public IEnumerable<int> GetAuditLogsByIdUsingFilters(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup)
        {
            IEnumerable<int> list = null;
            this.WithClient<IAuditLogService>(_serviceFactory.CreateClient<IAuditLogService>(), client =>
            {
                list = client.GetAuditLogsByIdUsingFilters(filterGroup);
            });

            return list;
        }

        public Task<IEnumerable<AuditLog>> GetAuditLogsUsingFiltersAsync(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup)
        {
            return Task.Run(() =>
            {
                return GetAuditLogsUsingFilters(filterGroup);
            });
        }

        public IEnumerable<AuditLog> GetAuditLogsUsingFilters(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup)
        {
            IEnumerable<AuditLog> list = null;
            this.WithClient<IAuditLogService>(_serviceFactory.CreateClient<IAuditLogService>(), client =>
            {
                list = client.GetAuditLogsUsingFilters(filterGroup);
            });

            return list;
        }

        public void RequestExternalEventUpdate()
        {
            IEnumerable<AuditLog> list = null;
            this.WithClient<IAuditLogService>(_serviceFactory.CreateClient<IAuditLogService>(), client =>
            {
                client.RequestExternalEventUpdate();
            });

        }

        public void LogRemoteDoorBatchEvent(EventCode code, RemoteDoorBatch remoteDoorBatch)
        {
            IEnumerable<AuditLog> list = null;
            this.WithClient<IAuditLogService>(_serviceFactory.CreateClient<IAuditLogService>(), client =>
            {
                client.LogRemoteDoorBatchEvent(code, remoteDoorBatch);
            });
        }

        public void SetFilterResults(IEnumerable<int> ids)
        {
            var filteredLogs = new List<AuditLog>();
            // Entries are flagged in place and then all re-added, so the cache emits an update for
            // each one and bound views re-evaluate IncludeInResults. ids is scanned once per
            // cached entry.
            foreach (var log in _source.Items)
            {
                if (ids.Contains(log.AuditLogId))
                    log.IncludeInResults = true;
                else
                    log.IncludeInResults = false;

                filteredLogs.Add(log);
            }

            _source.AddOrUpdate(filteredLogs);

        }

        public void ClearFilterResults()
        {
            var allLogs = new List<AuditLog>();
            // Same re-add pattern as SetFilterResults, so that observers see the flag reset.
            foreach (var log in _source.Items)
            {
                log.IncludeInResults = true;
                allLogs.Add(log);
            }
            _source.AddOrUpdate(allLogs);

        }
    }
}
