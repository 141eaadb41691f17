/*
 * Turns a CalendarRequest into a business Calendar, either as a new calendar or as an update
 * merged onto a stored one; a null request gives null.
 */
using Sytaro.Business.Entities;
using Sytaro.QuaviVia.WebAPI.Controllers.Models;
using System;
using System.Linq;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public static class CalendarRequestExtension
    {
        public static Calendar ToEntity(this CalendarRequest request)
        {
            if (request != null)
            {
                // Each event gets request.CalendarId as its parent id. A null or empty event
                // collection gives null CalendarEvents here, unlike the response mapping, which
                // gives an empty list.
                return new Calendar
                {
                    CalendarId = request.CalendarId,
                    ExternalId = request.ExternalId,
                    IsDefault = request.IsDefault,
                    Name = request.Name,
                    Notes = request.Notes,
                    CreatedDateTime = DateTime.UtcNow,
                    ModifiedDateTime = DateTime.UtcNow,
                    CalendarEvents = request.CalendarEvents != null && request.CalendarEvents.Any() ? 
                                        request.CalendarEvents.Select(x=> x.ToEntity(request.CalendarId)).ToList() : 
                                        null
                };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Keeps id, DeleteFlag and CreatedDateTime from original, and takes ExternalId, Name and
        /// Notes from the request only when they are non-empty. IsDefault and CalendarEvents are
        /// set from neither side. original must be non-null.
        /// </summary>
        public static Calendar ToEntity(this CalendarRequest request, Calendar original)
        {
            if (request != null)
            {
                return new Calendar
                {
                    CalendarId = original.CalendarId,
                    DeleteFlag = original.DeleteFlag,
                    CreatedDateTime = original.CreatedDateTime,
                    ExternalId = string.IsNullOrEmpty(request.ExternalId) ? original.ExternalId : request.ExternalId,
                    Name = string.IsNullOrEmpty(request.Name) ? original.Name : request.Name,
                    Notes = string.IsNullOrEmpty(request.Notes) ? original.Notes : request.Notes,
                    ModifiedDateTime = DateTime.UtcNow
                };
            }
            else
            {
                return null;
            }
        }
    }
}
