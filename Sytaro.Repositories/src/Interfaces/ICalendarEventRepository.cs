using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Data.Contexts;

namespace Sytaro.Repositories.Interfaces
{
    /// <summary>
    /// Interface for CRUD access to the "CalendarEvent" data
    /// </summary>
    public interface ICalendarEventRepository : IDataRepository<CalendarEvent>
    {
        /// <summary>
        /// Gives the events of one calendar by its id. The overload with a context reads through
        /// the caller's unit of work.
        /// </summary>
        IEnumerable<CalendarEvent> GetCalendarEvents(int calendarId);
        IEnumerable<CalendarEvent> GetCalendarEvents(CommonModelContext entityContext, int calendarId);
    }
}
