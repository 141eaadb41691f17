/*
 * Extends the int-keyed TimeSchedule provider with a second int-keyed cache of TimeInterval,
 * schedule listing, updating and removal, and interval edits. Intervals can be soft-added to a
 * schedule by its id and later cleared as a batch.
 */
using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;
using Sytaro.Client.Entities;
using DynamicData;

namespace Sytaro.LandeLin.Providers
{
    public interface ITimeScheduleProvider : IDynamicDataProvider<TimeSchedule>
    {
        // Public DynamicData Cache
        IObservableCache<TimeInterval, int> AllTimeIntervalCache { get; }

        /// <summary>
        /// Synchronous read of the intervals for one schedule id, with no Task involved.
        /// </summary>
        IEnumerable<TimeInterval> GetCachedIntervalsForSchedule(int timeScheduleId);

        IEnumerable<TimeSchedule> GetAvailableTimeSchedules();
        Task<IEnumerable<TimeSchedule>> GetAvailableTimeSchedulesAsync();

        Task<TimeSchedule> UpdateTimeScheduleAsync(TimeSchedule timeschedule);
        Task<Unit> RemoveTimeScheduleAsync(int timeScheduleId);

        Task<IEnumerable<TimeInterval>> GetAllTimeIntervalsAsync();
        Task<Unit> UpdateTimeIntervalAsync(TimeInterval timeInterval);
        Task<Unit> DeleteTimeIntervalAsync(int timeIntervalId);
        Task<Unit> SoftAddNewTimeIntervalAsync(int timeScheduleId);
        Task<Unit> ClearSoftAddedTimeIntervalsAsync();
    }
}
