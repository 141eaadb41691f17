/*
 * Serves calendar and calendar event operations by forwarding each call unchanged to a
 * CalendarManager that the instance creates in its field initializer. These include lookups by id,
 * external id or organization guids, listings, updates and removals. No argument checks,
 * transactions or fault translation are added, so results, nulls and exceptions are whatever the
 * manager produces.
 */
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Sytaro.Business.Services.WCF
{
    public class CalendarService : ICalendarService
    {
        private CalendarManager _calendarManager = new CalendarManager();

        /// <summary>
        /// CTOR
        /// </summary>
        public CalendarService()
        {

        }

        #region Methods

        public void DeleteCalendarEvent(CalendarEvent calendarEvent)
        {
            _calendarManager.DeleteCalendarEvent(calendarEvent);
        }

        /// <summary>
        /// Returns the calendar alone; GetCalendarWithEvents below asks the manager for the same
        /// calendar together with its events.
        /// </summary>
        public Calendar GetCalendar(int calendarId)
        {
            return _calendarManager.GetCalendar(calendarId);
        }

        public Calendar GetCalendarWithEvents(int calendarId)
        {
            return _calendarManager.GetCalendarWithEvents(calendarId);
        }

        /// <summary>
        /// Looks up by the string external id instead of the numeric calendar id.
        /// </summary>
        public Calendar GetCalendarWithEventsByExternalId(string externalId)
        {
            return _calendarManager.GetCalendarWithEventsByExternalId(externalId);
        }

        public IEnumerable<Calendar> GetCalendarsWithEvents()
        {
            return _calendarManager.GetCalendarsWithEvents();
        }

        public IEnumerable<CalendarEvent> GetCalendarEvents(int calendarId)
        {
            return _calendarManager.GetCalendarEvents(calendarId);
        }

        /// <summary>
        /// includeRemoved is passed through, letting the manager decide whether removed calendars
        /// appear in the array.
        /// </summary>
        public Calendar[] GetCalendars(bool includeRemoved)
        {
            return _calendarManager.GetCalendars(includeRemoved);
        }
        /// <summary>
        /// This overload filters by organization guids instead of the removed flag.
        /// </summary>
        public Calendar[] GetCalendars(IEnumerable<Guid> orgGuidFilter)
        {
            return _calendarManager.GetCalendars(orgGuidFilter);
        }

        public IEnumerable<SimpleKeyValuePair> GetCalendarsAsKeyValuePair()
        {
            return _calendarManager.GetCalendarsAsKeyValuePair();
        }

        public void RemoveCalendar(int calendarId)
        {
            _calendarManager.RemoveCalendar(calendarId);
        }

        public Calendar UpdateCalendar(Calendar calendar)
        {
            return _calendarManager.UpdateCalendar(calendar);
        }

        public CalendarEvent UpdateCalendarEvent(CalendarEvent calendarEvent)
        {
            return _calendarManager.UpdateCalendarEvent(calendarEvent);
        }

        /// <summary>
        /// Deletes by numeric id, whereas DeleteCalendarEvent above hands the manager the whole
        /// event object.
        /// </summary>
        public void DeleteCalendarEventById(int calendarEventId)
        {
            _calendarManager.DeleteCalendarEventById(calendarEventId);
        }

        #endregion Methods
    }
}
