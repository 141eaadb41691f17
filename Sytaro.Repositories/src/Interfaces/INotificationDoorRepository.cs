/*
 * Repository contract for NotificationDoor records, adding lookups keyed by notification id to the
 * generic IDataRepository operations.
 */
using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Data.Contexts;

namespace Sytaro.Repositories.Interfaces
{
    public interface INotificationDoorRepository : IDataRepository<NotificationDoor>
    {
        // Lookup specific
        IEnumerable<NotificationDoor> GetNotificationDoors(int notificationId);

        /// <summary>
        /// Gives a bool for one notification and door pair, not the record.
        /// </summary>
        bool CheckIfDoorExists(int notificaitonId, int doorId);
    }
}
