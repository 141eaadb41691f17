/*
 * Manages the link rows between notifications and door groups. Besides the generic hooks keyed by
 * NotificationDoorGroupId, it lists a notification's links whose door group is not deleted, and
 * tests whether a given notification and door group are already linked. Both of these open and
 * dispose their own context.
 */
using Sytaro.Business.Entities;
using Sytaro.Core;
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
    [Export(typeof(INotificationDoorGroupRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class NotificationDoorGroupRepository : DataRepositoryEventBase<NotificationDoorGroup, CommonModelContext>, INotificationDoorGroupRepository
    {
        protected override NotificationDoorGroup AddEntity(CommonModelContext entityContext, NotificationDoorGroup entity)
        {
            // Only attaches the link to the set; no save happens here.
            return entityContext.NotificationDoorGroups.Add(entity);
        }

        protected override IEnumerable<NotificationDoorGroup> GetEntities(CommonModelContext entityContext)
        {
            return entityContext.NotificationDoorGroups.Select(e => e);
        }

        protected override async Task<IEnumerable<NotificationDoorGroup>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            return await entityContext.NotificationDoorGroups.Select(e => e).ToListAsync();
        }

        protected override NotificationDoorGroup GetEntity(CommonModelContext entityContext, int id)
        {
            return entityContext.NotificationDoorGroups.Where(e => e.NotificationDoorGroupId == id).FirstOrDefault();
        }

        protected override NotificationDoorGroup UpdateEntity(CommonModelContext entityContext, NotificationDoorGroup entity)
        {
            // Returns the tracked stored link with the same id, or null; the passed entity's
            // values are not applied here.
            var query = entityContext.NotificationDoorGroups.Where(e => e.NotificationDoorGroupId == entity.NotificationDoorGroupId);

            return query.FirstOrDefault();
        }


        /// <summary>
        /// Retrieves the non-deleted door groups linked to a specific notification
        /// </summary>
        /// <param name="notificationId">The notification to search by</param>
        /// <returns>A list of notification door group items</returns>
        public IEnumerable<NotificationDoorGroup> GetNotificationDoorGroups(int notificationId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                // Include loads each link's Notification and DoorGroup in the same query, so both
                // can be read after the context is disposed; links whose door group has DeleteFlag
                // set are filtered out in the database.
                return entityContext.NotificationDoorGroups.Include(r => r.Notification).Include(r => r.DoorGroup).Where(r => r.NotificationId == notificationId && r.DoorGroup.DeleteFlag == false).ToList();
            }
        }

        public bool CheckIfDoorGroupExists(int notificaitonId, int doorGroupId)
        {
            bool exists = false;
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                // All matching links are loaded, and the result is true for one or more of them,
                // so duplicate links still give true; it is false when none exist.
                var matches = entityContext.NotificationDoorGroups.Where(r => r.DoorGroupId == doorGroupId && r.NotificationId == notificaitonId).ToList();
                if (matches.FirstOrDefault() != null) exists = true;
            }

            return exists;
        }
    }
}
