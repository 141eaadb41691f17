/*
 * Turns a stored TimeInterval entity into its response shape by copying each field, including the
 * owning schedule's id.
 */
using Sytaro.Business.Entities;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public static class TimeIntervalEntityExtension
    {
        public static TimeIntervalResponse ToResponse(this TimeInterval entity)
        {
            // A null entity yields null rather than throwing, so mapping a collection that
            // contains a null element gives a null entry.
            if (entity == null) { return null; }
            // A new response object is built on every call, so later changes to the response do
            // not alter the entity.
            return new TimeIntervalResponse()
            {
                TimeIntervalId = entity.TimeIntervalId,
                TimeScheduleId = entity.TimeScheduleId,
                ExternalId = entity.ExternalId,
                Duration = entity.Duration,
                StartTimeMinutes = entity.StartTimeMinutes,
                Monday = entity.Monday,
                Tuesday = entity.Tuesday,
                Wednesday = entity.Wednesday,
                Thursday = entity.Thursday,
                Friday = entity.Friday,
                Saturday = entity.Saturday,
                Sunday = entity.Sunday,
                Holiday = entity.Holiday,
                SpecialDay1 = entity.SpecialDay1,
                SpecialDay2 = entity.SpecialDay2
            };
        }
    }
}
