/*
 * Declares calendar access: change-tracked Calendar data with disposal, synchronous and Task-based
 * reads of calendars, their key/value summaries and one year of events, plus synchronous save and
 * remove calls for calendars and events.
 */
using Sytaro.Client.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public interface ICalendarProvider : IDynamicDataProvider<Calendar>, IDisposable
    {

        IEnumerable<Calendar> GetCalendars();
        Task<IEnumerable<Calendar>> GetCalendarsAsync();

        Task<IEnumerable<SimpleKeyValuePair>> GetCalendarsAsKeyValuePairAsync();
        IEnumerable<SimpleKeyValuePair> GetCalendarsAsKeyValuePair();

        /// <summary>
        /// Events are fetched for one calendar id and one selected year, so covering several years
        /// takes one call per year.
        /// </summary>
        Task<IEnumerable<CalendarEvent>> GetCalendarEventsAsync(int calendarId, int selectedYear);
        IEnumerable<CalendarEvent> GetCalendarEvents(int calendarId, int selectedYear);

        CalendarEvent SaveCalendarEvent(CalendarEvent newCalendarEvent);
        void DeleteCalendarEvent(CalendarEvent newCalendarEvent);

        void RemoveCalendar(Calendar calendar);
        Calendar SaveCalendar(Calendar calendar);
    }
}
