/*
 * Implements ICalendarService by delegating every call to Channel from OperatorUserClientBase and
 * returning results unchanged. Calendars are addressed by integer id, while deleting an event
 * takes the whole CalendarEvent object rather than an id.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.ServiceModel;
using Sytaro.Security.Identity;

namespace Sytaro.Client.Proxies
{
    public class CalendarClient : OperatorUserClientBase<ICalendarService>, ICalendarService
    {
        public CalendarClient(Binding binding, EndpointAddress address, Sytaro.Core.ServiceModel.ISecurityTokenProvider securityTokenProvider)
            : base(binding, address, securityTokenProvider)
        {
        }

        public Calendar GetCalendar(int calendarId)
        {
            return Channel.GetCalendar(calendarId);
        }

        public IEnumerable<CalendarEvent> GetCalendarEvents(int calendarId)
        {
            return Channel.GetCalendarEvents(calendarId);
        }

        /// <summary>
        /// Returns an array rather than a sequence, and includeRemoved is passed straight through,
        /// so both false and true reach Channel unchanged.
        /// </summary>
        public Calendar[] GetCalendars(bool includeRemoved)
        {
            return Channel.GetCalendars(includeRemoved);
        }

        public Calendar UpdateCalendar(Calendar calendar)
        {
            return Channel.UpdateCalendar(calendar);
        }

        public void RemoveCalendar(int calendarId)
        {
            Channel.RemoveCalendar(calendarId);
        }

        public IEnumerable<SimpleKeyValuePair> GetCalendarsAsKeyValuePair()
        {
            return Channel.GetCalendarsAsKeyValuePair();
        }

        public CalendarEvent UpdateCalendarEvent(CalendarEvent calendarEvent)
        {
            return Channel.UpdateCalendarEvent(calendarEvent);
        }

        /// <summary>
        /// Unlike RemoveCalendar, this deletion needs the full event object, so the caller must
        /// already hold the CalendarEvent, for example one obtained from GetCalendarEvents.
        /// </summary>
        public void DeleteCalendarEvent(CalendarEvent calendarEvent)
        {
            Channel.DeleteCalendarEvent(calendarEvent);
        }
    }
}
