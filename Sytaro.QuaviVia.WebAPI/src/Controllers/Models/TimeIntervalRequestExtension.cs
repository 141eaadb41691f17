/*
 * Builds TimeInterval entities from incoming requests, with one overload for creation and one for
 * update. On create, the schedule id comes from the caller. On update, both ids come from the
 * stored original, and only a blank ExternalId falls back to the original's value. Every time and
 * day field on update is taken from the request.
 */
using Sytaro.Business.Entities;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public static class TimeIntervalRequestExtension
    {
        /// <summary>
        /// parentId overrides any schedule id in the payload; TimeScheduleRequest.ToEntity passes
        /// its own TimeScheduleId here.
        /// </summary>
        public static TimeInterval ToEntity(this TimeIntervalRequest request, int parentId)
        {
            if (request == null) return null;
            return new TimeInterval()
            {
                TimeIntervalId = request.TimeIntervalId,
                TimeScheduleId = parentId,
                ExternalId = request.ExternalId,
                Duration = request.Duration,
                StartTimeMinutes = request.StartTimeMinutes,
                Monday = request.Monday,
                Tuesday = request.Tuesday,
                Wednesday = request.Wednesday,
                Thursday = request.Thursday,
                Friday = request.Friday,
                Saturday = request.Saturday,
                Sunday = request.Sunday,
                Holiday = request.Holiday,
                SpecialDay1 = request.SpecialDay1,
                SpecialDay2 = request.SpecialDay2
            };
        }

        /// <summary>
        /// The request is checked for null before original is read, so a null request returns null
        /// even if original is also null; otherwise original must be non-null.
        /// </summary>
        public static TimeInterval ToEntity(this TimeIntervalRequest request, TimeInterval original)
        {
            if (request == null) return null;
            // ExternalId uses IsNullOrWhiteSpace: "  " keeps the original id, while "A1" replaces
            // it. A Duration of 0 in the request overwrites the stored duration.
            return new TimeInterval()
            {
                //IqProWebAPI-75-Change Major to Minor
                TimeIntervalId = original.TimeIntervalId,
                TimeScheduleId = original.TimeScheduleId,
                ExternalId = !string.IsNullOrWhiteSpace(request.ExternalId) ? request.ExternalId : original.ExternalId,
                Duration = request.Duration,
                StartTimeMinutes = request.StartTimeMinutes,
                Monday = request.Monday,
                Tuesday = request.Tuesday,
                Wednesday = request.Wednesday,
                Thursday = request.Thursday,
                Friday = request.Friday,
                Saturday = request.Saturday,
                Sunday = request.Sunday,
                Holiday = request.Holiday,
                SpecialDay1 = request.SpecialDay1,
                SpecialDay2 = request.SpecialDay2
            };
        }
    }
}
