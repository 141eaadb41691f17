/*
 * Maps a business Calendar entity to a CalendarResponse and converts each attached event with
 * CalendarEventEntityExtension.ToResponse; a null entity gives null.
 */
using Sytaro.Business.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public static class CalendarEntityExtension
    {
        public static CalendarResponse ToResponse(this Calendar entity)
        {
            if (entity != null)
            {
                // A null or empty event collection becomes an empty list. CalendarEvents in the
                // response is therefore never null and serializes as an empty array.
                var calEvents = entity.CalendarEvents != null && entity.CalendarEvents.Any() ? entity.CalendarEvents.Select(x=> x.ToResponse()).ToList() : new List<CalendarEvent>();

                return new CalendarResponse
                {
                    CalendarId = entity.CalendarId,
                    IsDefault = entity.IsDefault,
                    ExternalId = entity.ExternalId,
                    Name = entity.Name,
                    Notes = entity.Notes,
                    CreatedDateTime = entity.CreatedDateTime,
                    ModifiedDateTime = entity.ModifiedDateTime,
                    DeleteFlag = entity.DeleteFlag,
                    CalendarEvents = calEvents
                };
            }
            return null;
        }
    }
}
