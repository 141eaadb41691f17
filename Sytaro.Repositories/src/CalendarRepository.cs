/*
 * Reads and writes Calendar rows through CommonModelContext, treating DeleteFlag as a soft delete.
 * Most public queries come in pairs: one opens and disposes its own context, and the other takes
 * the caller's context so several calls can share one. The protected overrides supply the base
 * class's hooks for reading, adding and looking up calendars. The explicit interface members at
 * the end forward IRemovableDataRepository calls to the inherited implementations.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using System.Threading.Tasks;
using Sytaro.Core;
using System.Collections.Generic;
using System.Linq;
using Sytaro.Repositories.Interfaces;
using System;
using System.ComponentModel.Composition;
using System.Data.Entity;
using Sytaro.Data.Contexts;
using Sytaro.Core.Data;
using System.Data.SqlClient;
using System.Data;

namespace Sytaro.Repositories
{
    /// <summary>
    /// This is a special Repository class for Calendar. Some methods here are bespoke and not meant for the 
    /// standardised DataRepositoryEventBase, therefore requiring normal DataRepositoryEventBase and 
    /// DataRepositoryBase method implementations plus some extra bespoke methods specifically for Calendar data-entity.
    /// </summary>
    [Export(typeof(ICalendarRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CalendarRepository : RemovableDataRepositoryEventBase<Calendar, CommonModelContext>, ICalendarRepository
    {
        /// <summary>
        /// Awaits ToListAsync, so only non-deleted calendars are loaded before the context can be
        /// disposed.
        /// </summary>
        protected override async Task<IEnumerable<Calendar>> GetEntitiesAsync(CommonModelContext entityContext) => await entityContext.Calendars.Where(e => e.DeleteFlag == false).ToListAsync();

        /// <summary>
        /// Does not check DeleteFlag, so a soft-deleted calendar is still found by id; returns null
        /// when no row matches.
        /// </summary>
        protected override Calendar GetEntity(CommonModelContext entityContext, int id) => entityContext.Calendars.Where(e => e.CalendarId == id).FirstOrDefault();

        /// <summary>
        /// Returns a deferred query that runs only when enumerated, so enumeration must happen
        /// while entityContext is still open.
        /// </summary>
        protected override IEnumerable<Calendar> GetEntities(CommonModelContext entityContext) => entityContext.Calendars.Where(e => e.DeleteFlag == false);

        public IEnumerable<Calendar> GetEntitiesFiltered(IEnumerable<Guid> organizationGuidFilter)
        {
            // Disposing the context here is fine because the overload returns an already
            // materialised list.
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetEntitiesFiltered(entityContext, organizationGuidFilter);
            }
        }

        public IEnumerable<Calendar> GetEntitiesFiltered(CommonModelContext entityContext, IEnumerable<Guid> organizationGuidFilter)
        {
            var query1 = entityContext.Calendars.Where(e => e.DeleteFlag == false);
            // Loads every non-deleted calendar, then applies the organisation filter in memory.
            var list = query1.ToList();

            // A null filter keeps all calendars; an empty filter keeps only shared ones. With
            // filter {A}, a calendar of org B is kept only if ShareWithChildrenOrgs is true, and
            // one of org A is always kept.
            if (organizationGuidFilter != null)
                list = list.Where(d => d.ShareWithChildrenOrgs || organizationGuidFilter.Contains(d.OrganizationGuid)).ToList();
            
            return list;
        }

        protected override IEnumerable<Calendar> GetRemovedEntities(CommonModelContext entityContext)
        {
            // Deferred like GetEntities, so it must be enumerated before the context is disposed.
            return entityContext.Calendars.Where(e => e.DeleteFlag == true);
        }

        protected override Calendar AddEntity(CommonModelContext entityContext, Calendar entity)
        {
            // DbSet.Add marks the entity as Added and returns it; nothing is saved here.
            return entityContext.Calendars.Add(entity);
        }

        public IEnumerable<SimpleKeyValuePair> GetAsKeyValuePair()
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetAsKeyValuePair(entityContext);
            }
        }

        public IEnumerable<SimpleKeyValuePair> GetAsKeyValuePair(CommonModelContext entityContext)
        {
            IQueryable<Calendar> source = entityContext.Set<Calendar>();
            // Sorted by Name and projected to Key/Value pairs, then materialised, so the result
            // outlives the context.
            return (from x in source.Where(x => x.DeleteFlag == false).OrderBy(t => t.Name)
                    select new SimpleKeyValuePair
                    {
                        Key = x.CalendarId,
                        Value = x.Name
                    }).ToList();
        }

        protected override Calendar UpdateEntity(CommonModelContext entityContext, Calendar entity)
        {
            // Only finds the tracked stored calendar with the same CalendarId, or null; values
            // from the passed entity are not copied here.
            IQueryable<Calendar> query = entityContext.Calendars.Where(e => e.CalendarId == entity.CalendarId);

            return query.FirstOrDefault();
        }

        public Calendar GetCalendarWithEvents(int calendarId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetCalendarWithEvents(entityContext, calendarId);
            }
        }

        public Calendar GetCalendarWithEventsByExternalId(string externalId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                IQueryable<Calendar> source = entityContext.Set<Calendar>();
                // Several calendars may share an ExternalId, and the most recently modified one
                // wins. DeleteFlag is not checked, and events are eager-loaded so they stay
                // readable after the context is disposed.
                return (from x in source.Include((Calendar x) => x.CalendarEvents).Where(x => x.ExternalId == externalId).OrderByDescending(x => x.ModifiedDateTime)
                        select x).FirstOrDefault();
            }
        }

        public Calendar GetCalendarWithEvents(CommonModelContext entityContext, int calendarId)
        {
            IQueryable<Calendar> source = entityContext.Set<Calendar>();
            // No DeleteFlag check, so a soft-deleted calendar and its events are still returned.
            return (from x in source.Include((Calendar x) => x.CalendarEvents).Where(x => x.CalendarId == calendarId)
                    select x).FirstOrDefault();
        }

        public IEnumerable<Calendar> GetCalendarsWithEvents()
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetCalendarsWithEvents(entityContext);
            }
        }

        public IEnumerable<Calendar> GetCalendarsWithEvents(CommonModelContext entityContext)
        {
            IQueryable<Calendar> source = entityContext.Set<Calendar>();
            // Eager-loads events and materialises the list, sorted by Name, before the context can
            // be disposed.
            return (from x in source.Include((Calendar x) => x.CalendarEvents).Where(x => x.DeleteFlag == false)
                    orderby x.Name
                    select x).ToList();
        }

        Calendar IRemovableDataRepository<Calendar>.Add(Calendar entity) => base.Add(entity);

        /// <summary>
        /// An unqualified Remove or RemoveMany call resolves to the inherited member, because an
        /// explicit implementation can't be called by its simple name, so these calls do not
        /// recurse.
        /// </summary>
        void IRemovableDataRepository<Calendar>.Remove(Calendar entity) => Remove(entity);

        void IRemovableDataRepository<Calendar>.Remove(int id) => Remove(id);

        void IRemovableDataRepository<Calendar>.RemoveMany(IEnumerable<int> ids) => RemoveMany(ids);

        void IRemovableDataRepository<Calendar>.Delete(Calendar entity) => base.Delete(entity);

        void IRemovableDataRepository<Calendar>.Delete(int id) => base.Delete(id);

        Calendar IRemovableDataRepository<Calendar>.Update(Calendar entity) => base.Update(entity);
    }
}
