/*
 * Provides notification-trigger data access for the removable repository base. The overrides map
 * its operations onto the Notifications set of a context the base passes in. The public methods
 * each open their own context, eager-load related data and return materialized lists. Active rows
 * have DeleteFlag false and removed rows have it true, and the class is exported under its
 * interface as one shared instance.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Data;
using Sytaro.Core.Enums;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Sytaro.Repositories.Repositories
{
    [Export(typeof(INotificationRepository))]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    public class NotificationRepository : RemovableDataRepositoryEventBase<NotificationTrigger, CommonModelContext>,
        INotificationRepository
    {
        protected override NotificationTrigger AddEntity(CommonModelContext entityContext, NotificationTrigger entity)
        {
            return entityContext.Notifications.Add(entity);
        }

        protected override IEnumerable<NotificationTrigger> GetEntities(CommonModelContext entityContext)
        {
            // The query is returned unexecuted and runs only when enumerated, so the caller must
            // enumerate it before the passed context is disposed.
            return (from e in entityContext.Notifications
                    where (e.DeleteFlag == false)
                    select e);
        }
        protected override IEnumerable<NotificationTrigger> GetRemovedEntities(CommonModelContext entityContext)
        {
            return (from e in entityContext.Notifications
                    where (e.DeleteFlag == true)
                    select e);
        }

        /// <summary>
        /// Unlike GetEntities, this reads the active rows into a list before returning, so the
        /// result stays usable after the context is gone.
        /// </summary>
        protected override async Task<IEnumerable<NotificationTrigger>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            return await (from e in entityContext.Notifications
                          where (e.DeleteFlag == false)
                          select e).ToListAsync();
        }

        protected override NotificationTrigger GetEntity(CommonModelContext entityContext, int id)
        {
            // No DeleteFlag filter applies here, so a removed trigger is still found by id; the
            // result is null when no row matches.
            return (from e in entityContext.Notifications
                    where (e.NotificationId == id)
                    select e).FirstOrDefault();
        }


        protected override NotificationTrigger UpdateEntity(CommonModelContext entityContext, NotificationTrigger entity)
        {
            // Returns the stored row matching the entity's NotificationId, or null; only the id of
            // the passed entity is read.
            var query = from e in entityContext.Notifications
                        where e.NotificationId == entity.NotificationId
                        select e;

            return query.FirstOrDefault();
        }




        public IEnumerable<NotificationTrigger> GetAllNotificationsWithoutEvents()
        {
            using (CommonModelContext ctx = new CommonModelContext())
            {
                // Include loads the schedule, its time intervals, device actions and auxiliary
                // input triggers in the same query, because lazy loading cannot run once the using
                // block disposes the context.
                var query = ctx.Notifications
                    .Include(n => n.TriggerSchedule)
                    .Include(n => n.TriggerSchedule.TimeIntervals)
                    .Include(n => n.DeviceActions)
                    .Include(n => n.ControllerAuxInputTriggers)
                    .Where(x => x.DeleteFlag == false);

                // ToList runs the query inside the using block, since enumerating a bare query
                // after disposal would fail.
                return query.ToList();
            }
        }

        public IEnumerable<NotificationTrigger> GetAllNotifications()
        {
            using (CommonModelContext ctx = new CommonModelContext())
            {
                var query = ctx.Notifications
                    .Include(n => n.TriggerSchedule)
                    .Include(n => n.TriggerSchedule.TimeIntervals)
                    .Include(n => n.DeviceActions)
                    .Include(n => n.ControllerAuxInputTriggers)
                    .Where(x => x.DeleteFlag == false);

                return query.ToList();
            }
        }
        public IEnumerable<NotificationTrigger> GetAllScheduledNotifications()
        {
            using (CommonModelContext ctx = new CommonModelContext())
            {
                // Only active triggers of the SCHEDULED type are returned, each with its delivery
                // schedule loaded eagerly.
                return ctx.Notifications
                    .Include(n => n.DeliverySchedule)
                    .Where(n => n.DeleteFlag == false
                    && n.TriggerType == TriggerType.SCHEDULED).ToList();
            }
        }

    }
}
