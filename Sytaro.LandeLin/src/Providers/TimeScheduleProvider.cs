/*
 * Keeps client-side reactive caches of time schedules and their time intervals, filled from and
 * kept in step with a remote time schedule service. Two DynamicData source caches, keyed by
 * schedule id and interval id, are exposed as read-only observable caches, so subscribers see each
 * add, update and removal. RefreshAsync loads both caches from the service, while the update and
 * delete methods call the service through WithClient and then apply its result to the cache.
 * Intervals added locally before saving get negative ids, which the update, delete and clear
 * methods treat as not yet stored on the server.
 */
using DynamicData;
using ReactiveUI;
using Sytaro.Client.Contracts;
using Sytaro.Core.Contracts;
using Sytaro.Client.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Splat;

namespace Sytaro.LandeLin.Providers
{
    public class TimeScheduleProvider : BaseProvider, ITimeScheduleProvider, IDynamicDataProvider<TimeSchedule>, IDisposable
    {
        #region Field/Props
        /// <summary>
        /// Read-only view of _timeScheduleCache; consumers subscribe here, while only this provider
        /// writes to the source cache.
        /// </summary>
        private readonly IObservableCache<TimeSchedule, int> _all;
        private readonly IObservableCache<TimeInterval, int> _allTimeIntervalCache;
        private readonly ISourceCache<TimeSchedule, int> _timeScheduleCache;
        private readonly ISourceCache<TimeInterval, int> _timeIntervalCache;

        public IObservableCache<TimeSchedule, int> All {
            get {
                return _all;
            }
        }

        public IObservableCache<TimeInterval, int> AllTimeIntervalCache {
            get {
                return _allTimeIntervalCache;
            }
        }

        /// <summary>
        /// Filters only what is already cached, with no service call, so soft-added intervals with
        /// negative ids are included.
        /// </summary>
        public IEnumerable<TimeInterval> GetCachedIntervalsForSchedule(int timeScheduleId)
        {
            return _timeIntervalCache.Items.Where(x => x.TimeScheduleId.Equals(timeScheduleId));
        }
        private readonly IServiceFactory _serviceFactory;
        private readonly IDisposable _cleanup;
        #endregion

        private readonly object _locker = new object();

        #region Constructor
        public TimeScheduleProvider(IServiceFactory serviceFactory = null)
            : base(null)
        {
            // Falls back to the Splat service locator when no factory is passed in.
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();

            _timeScheduleCache = new SourceCache<TimeSchedule, int>(t => t.TimeScheduleId);
            _timeIntervalCache = new SourceCache<TimeInterval, int>(t => t.TimeIntervalId);
            _all = _timeScheduleCache.AsObservableCache();
            _allTimeIntervalCache = _timeIntervalCache.AsObservableCache();
            // Dispose releases these two through _cleanup.
            _cleanup = new CompositeDisposable(_all, _timeScheduleCache);
        }
        #endregion

        /// <summary>
        /// Runs the blocking service calls on the thread pool. AddOrUpdate merges results, so
        /// cached entries the service no longer returns stay in the cache, and a null result leaves
        /// that cache unchanged.
        /// </summary>
        public async Task<Unit> RefreshAsync()
        {
            return await Task.Run(() =>
            {
                var items = GetAvailableTimeSchedules();
                if (items != null)
                {
                    _timeScheduleCache.AddOrUpdate(items);
                }
                var intervals = GetAllTimeIntervals();
                if (intervals != null)
                    _timeIntervalCache.AddOrUpdate(intervals);
                return Unit.Default;
            });
        }

        public void ClearCache()
        {

            _timeScheduleCache.Clear();
            _timeIntervalCache.Clear();
        }

        public Task<IEnumerable<TimeInterval>> GetAllTimeIntervalsAsync()
        {
            return Task.Run(() =>
            {
                return GetAllTimeIntervals();
            });
        }

        private IEnumerable<TimeInterval> GetAllTimeIntervals()
        {
            // Starts as an empty list, so an empty list is returned unless the callback assigns
            // the service result.
            IEnumerable<TimeInterval> timeIntervals = new List<TimeInterval>();
            WithClient(_serviceFactory.CreateClient<ITimeScheduleService>(), (ITimeScheduleService client) =>
            {
                timeIntervals = client.GetAllTimeIntervals(); 
            });
            return timeIntervals;
        }

        public Task<Unit> SoftAddNewTimeIntervalAsync(int timeScheduleId)
        {
            return Task.Run(() =>
            {
                // Finds the most negative id in use. For example, ids -1 and -3 give a max of 3,
                // so the new id is -4. With no negative ids, DefaultIfEmpty yields 0 and the first
                // id is -1. Positive server ids are ignored.
                var count = _timeIntervalCache.Items.Where(x => x.TimeIntervalId < 0).Select(x => -x.TimeIntervalId).DefaultIfEmpty(0).Max();
                count++;
                // The interval is added to the local cache only; nothing is sent to the service
                // until UpdateTimeInterval is called with it.
                var ti = new TimeInterval() { TimeScheduleId = timeScheduleId, TimeIntervalId= count * -1 };
                _timeIntervalCache.AddOrUpdate(ti);
                return Unit.Default;
            });
        }

        public Task<Unit> ClearSoftAddedTimeIntervalsAsync()
        {
            return Task.Run(() =>
            {
                // Only negative-id placeholders are selected; intervals loaded from the service
                // are kept.
                var ids = _timeIntervalCache.Items.Where(x => x.TimeIntervalId < 0).Select(x => x.TimeIntervalId);
                foreach (var i in ids) {
                    _timeIntervalCache.Remove(i);
                }
               
                return Unit.Default;
            });
        }

        public Task<Unit> UpdateTimeIntervalAsync(TimeInterval timeInterval) 
        {
            return Task.Run(() =>
            { 
                UpdateTimeInterval(timeInterval);
                return Unit.Default; 
            });
        }

        public void UpdateTimeInterval(TimeInterval timeInterval)
        {
            TimeInterval updatedTimeInterval = null;
            WithClient(_serviceFactory.CreateClient<ITimeScheduleService>(), (ITimeScheduleService client) =>
            {
                updatedTimeInterval = client.UpdateTimeInterval(timeInterval);
                // A negative id marks a soft-added placeholder. It is removed so it does not stay
                // alongside the interval the service returns, which is added below under its own
                // id. The removal happens even when the service returns null.
                if (timeInterval.TimeIntervalId < 0)
                {
                    _timeIntervalCache.Remove(timeInterval.TimeIntervalId);
                }
            });

            // On a null response the cache keeps its previous state, apart from the placeholder
            // removal above, and only an error is logged.
            if (updatedTimeInterval != null)
            {
                _timeIntervalCache.AddOrUpdate(updatedTimeInterval);
            }
            else
            {
                this.Log().Error("UpdateTimeInterval returned null (failed)");
            }
        }

        public async Task<Unit> DeleteTimeIntervalAsync(int timeIntervalId)
        {
            return await Task.Run(() => 
            { 
                DeleteTimeInterval(timeIntervalId);
                return Unit.Default; 
            });
        }

        public void DeleteTimeInterval(int timeIntervalId)
        {
            bool result = false;
            // Only positive ids are deleted on the server. Zero or negative ids exist only
            // locally, so they count as deleted at once.
            if (timeIntervalId > 0)
            {
                WithClient(_serviceFactory.CreateClient<ITimeScheduleService>(), (ITimeScheduleService client) =>
                {
                    result = client.DeleteTimeInterval(timeIntervalId);
                });
            }
            else
            {
                result = true;
            }
            // The cache entry is removed only when deletion succeeded, so a failed server delete
            // leaves the interval visible.
            if (result) _timeIntervalCache.Remove(timeIntervalId);
        }

        public void Remove(IEnumerable<TimeSchedule> items)
        {
            try
            {
                // Serializes concurrent calls to Remove on this instance.
                lock (_locker)
                {
                    foreach (var t in items)
                    {
                        // Removes by item; the cache derives the key from TimeScheduleId.
                        _timeScheduleCache.Remove(t);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #region Disposal

        public void Dispose()
        {
            _cleanup.Dispose();
        }

        #endregion

       

        public Task<IEnumerable<TimeSchedule>> GetAvailableTimeSchedulesAsync()
        {
            return Task.Run(() => GetAvailableTimeSchedules());
        }

       

        /// <summary>
        /// Returns null unless the callback assigns the service result; RefreshAsync checks for
        /// that null.
        /// </summary>
        public IEnumerable<TimeSchedule> GetAvailableTimeSchedules()
        {
            IEnumerable<TimeSchedule> result = null;

            WithClient(_serviceFactory.CreateClient<ITimeScheduleService>(), (ITimeScheduleService client) => {
                result = client.GetAvailableTimeSchedules();
            });

            return result;
        }


        public Task<TimeSchedule> UpdateTimeScheduleAsync(TimeSchedule timeschedule)
        {
            return Task.Run(() => UpdateTimeSchedule(timeschedule));
        }

        public TimeSchedule UpdateTimeSchedule(TimeSchedule timeschedule)
        {
            TimeSchedule result = null;
            // The cache is updated only with a non-null response, but the result is returned to
            // the caller either way.
            WithClient(_serviceFactory.CreateClient<ITimeScheduleService>(), (ITimeScheduleService client) => {
                result = client.UpdateTimeSchedule(timeschedule);
                if (result != null)
                {
                    _timeScheduleCache.AddOrUpdate(result);
                }
                else
                {
                    this.Log().Error("Returned Time Schedule is null!");
                }
            });
            return result;

        }

        public Task<Unit> RemoveTimeScheduleAsync(int timeScheduleId)
        {
            return Task.Run(() =>
            {
                // The cache removal follows the service call in the same callback, so it runs only
                // after RemoveTimeSchedule returns without throwing.
                WithClient(_serviceFactory.CreateClient<ITimeScheduleService>(), (ITimeScheduleService client) => {
                    client.RemoveTimeSchedule(timeScheduleId);
                    _timeScheduleCache.Remove(timeScheduleId);
                });
                return Unit.Default;
            });
        }

    }
}
