/*
 * Builds TimeSchedule entities from requests. On create, the whole payload is copied, including
 * the intervals. On update, the result is merged onto the stored original, keeping its id, delete
 * flag and creation time.
 */
using Sytaro.Business.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public static class TimeScheduleRequestExtension
    {
        public static TimeSchedule ToEntity(this TimeScheduleRequest request)
        {
            if (request == null) return null;

            // Each interval is given request.TimeScheduleId as its parent, whatever schedule id
            // the interval itself would carry.
            List<TimeInterval> intervals = (request.TimeIntervals != null && request.TimeIntervals.Any()) ? request.TimeIntervals.Select(x => x.ToEntity(request.TimeScheduleId)).ToList() : new List<TimeInterval>();

            return new TimeSchedule()
            {
                TimeScheduleId = request.TimeScheduleId,
                ExternalId = request.ExternalId,
                Name = request.Name,
                Notes = request.Notes,
                IsDefault = request.IsDefault,
                CreatedDateTime = DateTime.UtcNow,
                ModifiedDateTime = DateTime.UtcNow,
                TimeIntervals = intervals
            };
        }

        /// <summary>
        /// The update overload does not set TimeIntervals, so intervals are not changed through it.
        /// The text fields use IsNullOrEmpty: a Name of "" keeps the original name, but a Name of "
        /// " replaces it.
        /// </summary>
        public static TimeSchedule ToEntity(this TimeScheduleRequest request, TimeSchedule original)
        {
            if (request == null) return null;

            return new TimeSchedule()
            {
                //IqProWebAPI-75-Change Major to Minor
                TimeScheduleId = original.TimeScheduleId,
                ExternalId = string.IsNullOrEmpty(request.ExternalId) ? original.ExternalId : request.ExternalId,
                Name = string.IsNullOrEmpty(request.Name) ? original.Name : request.Name,
                Notes = string.IsNullOrEmpty(request.Notes) ? original.Notes : request.Notes,
                IsDefault = request.IsDefault,
                DeleteFlag = original.DeleteFlag,
                CreatedDateTime = original.CreatedDateTime,
                ModifiedDateTime = DateTime.UtcNow
            };
        }
    }
}
