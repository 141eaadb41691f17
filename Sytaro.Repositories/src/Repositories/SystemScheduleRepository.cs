/*
 * Gives the removable repository base its system-schedule operations on the SystemSchedules set of
 * a passed-in context. It also adds public lookups that each open and dispose their own context.
 * Removed schedules carry DeleteFlag true. The public methods load audit pull filters eagerly or
 * search by external id, returning materialized objects.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Data;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Sytaro.Repositories.Repositories
{
    [Export(typeof(ISystemScheduleRepository))]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    public class SystemScheduleRepository : RemovableDataRepositoryEventBase<SystemSchedule, CommonModelContext>, ISystemScheduleRepository
    {
        #region RemovableDataRepositoryBase Implementations
        protected override SystemSchedule AddEntity(CommonModelContext entityContext, SystemSchedule entity)
        {
            return entityContext.SystemSchedules.Add(entity);
        }
        protected override IEnumerable<SystemSchedule> GetEntities(CommonModelContext entityContext)
        {
            // Both list overrides here call ToList, so rows are read at once rather than when the
            // caller enumerates.
            return (from x in entityContext.SystemSchedules
                    where x.DeleteFlag == false
                    select x).ToList();
        }
        protected override async Task<IEnumerable<SystemSchedule>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            return await (from x in entityContext.SystemSchedules
                    where x.DeleteFlag == false
                    select x).ToListAsync();
        }
        protected override SystemSchedule GetEntity(CommonModelContext entityContext, int id)
        {
            // There is no DeleteFlag check, so a removed schedule is still returned by id; null
            // means no row matched.
            return (from x in entityContext.SystemSchedules
                    where x.SystemScheduleId == id
                    select x).FirstOrDefault();
        }
        protected override IEnumerable<SystemSchedule> GetRemovedEntities(CommonModelContext entityContext)
        {
            return (from x in entityContext.SystemSchedules
                    where x.DeleteFlag == true
                    select x).ToList();
        }
        protected override SystemSchedule UpdateEntity(CommonModelContext entityContext, SystemSchedule entity)
        {
            // Looks up the stored row by the entity's SystemScheduleId and returns it or null;
            // other fields of the argument are not read.
            return (from x in entityContext.SystemSchedules
                    where x.SystemScheduleId == entity.SystemScheduleId
                    select x).FirstOrDefault();
        }
        #endregion

        public IEnumerable<SystemSchedule> GetAllSystemSchedulesWithAuditPullFilters()
        {
            using (CommonModelContext ctx = new CommonModelContext())
            {
                // Returns active schedules only, each with its AuditPullScheduleFilters collection
                // filled in the same query so it stays readable after the context closes.
                return ctx.SystemSchedules
                        .Include(x => x.AuditPullScheduleFilters)
                        .Where(x => x.DeleteFlag == false)
                        .ToList();

            }
        }
        public SystemSchedule GetSystemScheduleWithAuditPullFilters(int systemScheduleId)
        {
            using (CommonModelContext ctx = new CommonModelContext())
            {
                // Fetches one schedule with its filters whether or not it is flagged removed; the
                // result is null when the id is unknown.
                return ctx.SystemSchedules
                    .Include(x => x.AuditPullScheduleFilters)
                    .Where(x => x.SystemScheduleId == systemScheduleId)
                    .FirstOrDefault();

            }
        }
        public SystemSchedule GetByExternalId(string externalId)
        {
            SystemSchedule entity = null;
            IQueryable<SystemSchedule> query;
            using (CommonModelContext context = new CommonModelContext())
            {
                // Finds the first schedule whose ExternalId equals the argument, removed ones
                // included; the query runs before the using block disposes the context.
                query = context.SystemSchedules.Where(x => x.ExternalId == externalId);
                entity = query.FirstOrDefault();
            }

            return (entity != null) ? entity : null;
        }
    }
}
