/*
 * Converts a business CalendarEvent into the API model of the same name, copying id, name, notes,
 * start, end and AllDay unchanged; null input returns null. The business type is written fully
 * qualified because the two types share a name.
 */
using Sytaro.Business.Entities;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public static class CalendarEventEntityExtension
    {
        public static CalendarEvent ToResponse(this Sytaro.Business.Entities.CalendarEvent entity)
        {
            if (entity != null)
            {
                return new CalendarEvent
                {
                    CalendarEventId = entity.CalendarEventId,
                    Name = entity.Name,
                    Notes = entity.Notes,
                    StartDateTime = entity.StartDateTime,
                    EndDateTime = entity.EndDateTime,
                    AllDay = entity.AllDay
                };
            }
            return null;
        }
    }
}
