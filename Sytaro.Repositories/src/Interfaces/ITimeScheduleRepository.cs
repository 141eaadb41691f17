/*
 * Repository contract for TimeSchedule records, built on IRemovableDataRepository, that also
 * manages TimeInterval records directly. It offers reads that include intervals, organization Guid
 * filtering, adding, updating and deleting intervals, and external-id lookups for both types.
 */
using System;
using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Data.Contexts;

namespace Sytaro.Repositories.Interfaces
{
    public interface ITimeScheduleRepository : IRemovableDataRepository<TimeSchedule>
    {
        IEnumerable<SimpleKeyValuePair> GetAsKeyValuePair();

        // Collections
        IEnumerable<TimeSchedule> GetTimeSchedulesWithIntervals();

        // Single
        TimeSchedule GetTimeScheduleWithIntervals(int timeScheduleId);

        // ByExternalId (External Application)
        TimeSchedule GetTimeScheduleWithIntervalsByExternalId(string externalId);

        /// <summary>
        /// The overload taking a CommonModelContext runs in the caller's context. The other takes
        /// only the Guid filter array.
        /// </summary>
        IEnumerable<TimeSchedule> GetEntitiesFiltered(CommonModelContext entityContext, Guid[] organizationGuidFilter);
        IEnumerable<TimeSchedule> GetEntitiesFiltered(Guid[] organizationGuidFilter);

		/// <summary>
		/// Takes the whole TimeSchedule and returns a TimeSchedule.
		/// </summary>
		TimeSchedule UpdateAssignedTimeIntervals(TimeSchedule entity);
		IEnumerable<TimeInterval> GetAllTimeIntervals();
		TimeInterval AddTimeInterval(TimeInterval timeInterval);
		TimeInterval UpdateTimeInterval(TimeInterval timeInterval);
		/// <summary>
		/// Takes only the interval id and returns a bool, not the removed interval.
		/// </summary>
		bool DeleteTimeInterval(int timeIntervalId);

        TimeSchedule GetTimeScheduleByExternalId(string externalId);
        TimeInterval GetTimeIntervalByExternalId(string externalId);
    }
}
