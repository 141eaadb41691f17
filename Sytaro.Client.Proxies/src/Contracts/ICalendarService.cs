using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface ICalendarService : IServiceContract
    {
        [OperationContract]
        Calendar GetCalendar(int calendarId);

        [OperationContract]
        IEnumerable<CalendarEvent> GetCalendarEvents(int calendarId);

        [OperationContract]
        Calendar[] GetCalendars(bool includeRemoved);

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
    }
}
