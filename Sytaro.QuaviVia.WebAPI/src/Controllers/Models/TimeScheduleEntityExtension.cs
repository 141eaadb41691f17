/*
 * Maps a stored TimeSchedule entity to its response and converts each of its intervals through
 * TimeInterval.ToResponse.
 */
using System.Linq;
using Sytaro.Business.Entities;
using System.Collections.Generic;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public static class TimeScheduleEntityExtension
    {
        public static TimeScheduleResponse ToResponse(this TimeSchedule entity)
        {
            if (entity == null) { return null; }
            // A null or empty interval set becomes an empty list, so a non-null entity always
            // yields a non-null TimeIntervals.
            List<TimeIntervalResponse> intervals = (entity.TimeIntervals != null && entity.TimeIntervals.Any()) ? entity.TimeIntervals.Select(x => x.ToResponse()).ToList() : new List<TimeIntervalResponse>();

            return new TimeScheduleResponse()
            {
                TimeScheduleId = entity.TimeScheduleId,
                ExternalId = entity.ExternalId,
                Name = entity.Name,
                Notes = entity.Notes,
                CreatedDateTime = entity.CreatedDateTime,
                ModifiedDateTime = entity.ModifiedDateTime,
                DeleteFlag = entity.DeleteFlag,
                TimeIntervals = intervals
            };
        }
    }
}
