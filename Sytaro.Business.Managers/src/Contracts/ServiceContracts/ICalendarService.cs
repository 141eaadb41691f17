using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Business.Entities;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface ICalendarService
    {
        [OperationContract]
        Calendar GetCalendar(int calendarId);

        [OperationContract]
        Calendar GetCalendarWithEvents(int calendarId);

        [OperationContract]
        Calendar GetCalendarWithEventsByExternalId(string externalId);

        [OperationContract]
        IEnumerable<CalendarEvent> GetCalendarEvents(int calendarId);

        [OperationContract]
        Calendar[] GetCalendars(bool includeRemoved);

        [OperationContract(Name = "GetCalendarsForOrganizations")]
        Calendar[] GetCalendars(IEnumerable<Guid> orgGuidFilter);

        [OperationContract]
        IEnumerable<Calendar> GetCalendarsWithEvents();

        [OperationContract]
        Calendar UpdateCalendar(Calendar calendar);

        [OperationContract]
        void RemoveCalendar(int calendarId);

        [OperationContract]
        IEnumerable<SimpleKeyValuePair> GetCalendarsAsKeyValuePair();

        [OperationContract]
        CalendarEvent UpdateCalendarEvent(CalendarEvent calendarEvent);

        [OperationContract]
        void DeleteCalendarEvent(CalendarEvent calendarEvent);

        [OperationContract]
        void DeleteCalendarEventById(int calendarEventId);
    }
}
