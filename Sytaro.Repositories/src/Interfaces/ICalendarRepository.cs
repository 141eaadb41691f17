/*
 * Declares Calendar queries on top of IRemovableDataRepository<Calendar>: key/value listings,
 * organization-filtered lists, and fetches of calendars with their events by id or by external id.
 */
using System;
using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Data.Contexts;

namespace Sytaro.Repositories.Interfaces {
    /// <summary>
    /// Interface for CRUD access to the "Calendar" data
    /// </summary>
    public interface ICalendarRepository : IRemovableDataRepository<Calendar> {
        IEnumerable<SimpleKeyValuePair> GetAsKeyValuePair();
        /// <summary>
        /// Takes the organization filter as any IEnumerable&lt;Guid&gt;, where the audit log and
        /// door group filters take a Guid[].
        /// </summary>
        IEnumerable<Calendar> GetEntitiesFiltered(CommonModelContext entityContext, IEnumerable<Guid> organizationGuidFilter);
        IEnumerable<Calendar> GetEntitiesFiltered(IEnumerable<Guid> organizationGuidFilter);
        IEnumerable<Calendar> GetCalendarsWithEvents();
        Calendar GetCalendarWithEvents(int calendarId);
        Calendar GetCalendarWithEventsByExternalId(string externalId);
    }
}
