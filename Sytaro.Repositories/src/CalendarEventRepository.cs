/*
 * Stores and reads calendar events through CommonModelContext, with no soft-delete filtering. The
 * protected overrides work on a context supplied by the repository base class. GetCalendarEvents
 * either opens its own short-lived context or reuses one the caller passes in.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Data;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Sytaro.Repositories
{
    [Export(typeof(ICalendarEventRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CalendarEventRepository : DataRepositoryEventBase<CalendarEvent, CommonModelContext>, ICalendarEventRepository
    {
        protected override CalendarEvent AddEntity(CommonModelContext entityContext, CalendarEvent entity)
        {
            return entityContext.CalendarEvents.Add(entity);
        }

        protected override IEnumerable<CalendarEvent> GetEntities(CommonModelContext entityContext)
        {
            // Returns every row as a deferred query, so enumeration needs the context to still be
            // open.
            return entityContext.CalendarEvents.Select(e => e);
        }

        protected override async Task<IEnumerable<CalendarEvent>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            return await entityContext.CalendarEvents.Select(e => e).ToListAsync();
        }

        protected override CalendarEvent GetEntity(CommonModelContext entityContext, int id)
        {
            return entityContext.CalendarEvents.Where(e => e.CalendarEventId == id).FirstOrDefault();
        }

        protected override CalendarEvent UpdateEntity(CommonModelContext entityContext, CalendarEvent entity)
        {
            var query = entityContext.CalendarEvents.Where(e => e.CalendarEventId == entity.CalendarEventId);
            // Yields the tracked row with the entity's id, or null if none exists.
            return query.FirstOrDefault();
        }


        public IEnumerable<CalendarEvent> GetCalendarEvents(int calendarId)
        {
            // The context is disposed when this block exits, which is safe only because the
            // overload below has already materialized its results.
            using (CommonModelContext context = new CommonModelContext())
            {
                return GetCalendarEvents(context, calendarId);
            }                
        }

        public IEnumerable<CalendarEvent> GetCalendarEvents(CommonModelContext entityContext, int calendarId)
        {
            // Filters on CalendarId only; an id with no events yields an empty list rather than
            // null.
            var query = entityContext.CalendarEvents.Where(e => e.CalendarId == calendarId);
            // ToList runs the query at once so the result stays usable after the owning context is
            // disposed.
            return query.ToList();                        
        }        
    }
}
