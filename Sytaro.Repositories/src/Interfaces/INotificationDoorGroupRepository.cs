/*
 * Repository contract for NotificationDoorGroup records, adding lookups keyed by notification id
 * to the generic IDataRepository operations.
 */
using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Data.Contexts;

namespace Sytaro.Repositories.Interfaces
{
    public interface INotificationDoorGroupRepository : IDataRepository<NotificationDoorGroup>
    {
        // Lookup specific
        IEnumerable<NotificationDoorGroup> GetNotificationDoorGroups(int notificationId);

        /// <summary>
        /// Gives a yes or no answer for one notification and door group pair, not the record
        /// itself.
        /// </summary>
        bool CheckIfDoorGroupExists(int notificaitonId, int doorGroupId);
    }
}
