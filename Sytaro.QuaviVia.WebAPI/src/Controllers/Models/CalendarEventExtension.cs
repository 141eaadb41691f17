/*
 * Builds business CalendarEvent entities from API events in two ways. The create mapping assigns
 * the parent calendar id and normalizes all-day events. The update mapping lays the values
 * supplied in the request over an existing entity. Both return null for a null request.
 */
using Sytaro.Business.Entities;
using Sytaro.QuaviVia.WebAPI.Controllers.Models;
using System;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public static class CalendarEventExtension
    {
        public static Sytaro.Business.Entities.CalendarEvent ToEntity(this CalendarEvent request, int parentCalendarId)
        {
            if (request != null)
            {
                // Runs only when AllDay is exactly true. It writes back into the request object,
                // so the caller sees the changed times afterwards. A start of 14:30 becomes
                // 00:00:00, and the end becomes 23:59:59 of the start's day, dropping any later
                // end date.
                if(request.AllDay == true)
                {
                    request.EndDateTime = new DateTime(request.StartDateTime.Year, request.StartDateTime.Month, request.StartDateTime.Day, 23, 59, 59);
                                            
                    request.StartDateTime = new DateTime(request.StartDateTime.Year, request.StartDateTime.Month, request.StartDateTime.Day, 0, 0, 0);
                }

                return new Sytaro.Business.Entities.CalendarEvent
                {
                    CalendarEventId = request.CalendarEventId,
                    CalendarId = parentCalendarId,
                    Name = request.Name,
                    Notes = request.Notes,
                    StartDateTime = request.StartDateTime,
                    EndDateTime = request.EndDateTime,
                    AllDay = request.AllDay == null ? false : request.AllDay.Value
                };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// A null or empty string, or DateTime.MinValue (the default for an omitted date), keeps
        /// the original value, so Name and Notes cannot be cleared here. Times are not normalized
        /// for AllDay. original must be non-null because its CalendarId is always read.
        /// </summary>
        public static Sytaro.Business.Entities.CalendarEvent ToEntity(this CalendarEvent request, Sytaro.Business.Entities.CalendarEvent original)
        {
            if (request != null)
            {
                return new Sytaro.Business.Entities.CalendarEvent
                {
                    CalendarId = original.CalendarId,
                    CalendarEventId = request.CalendarEventId,

                    Name = string.IsNullOrEmpty(request.Name) ? original.Name : request.Name,
                    Notes = string.IsNullOrEmpty(request.Notes) ? original.Notes : request.Notes,

                    StartDateTime = request.StartDateTime == DateTime.MinValue ? original.StartDateTime : request.StartDateTime,
                    EndDateTime = request.EndDateTime == DateTime.MinValue ? original.EndDateTime : request.EndDateTime,
                    AllDay = request.AllDay == null ? original.AllDay : request.AllDay.Value
                };
            }
            else
            {
                return null;
            }
        }
    }
}
