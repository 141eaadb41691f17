/*
 * Repository contract for NotificationTrigger records, built on IRemovableDataEventRepository. It
 * adds three parameterless reads that return collections of triggers.
 */
using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Data.Contexts;

namespace Sytaro.Repositories.Interfaces
{
    public interface INotificationRepository : IRemovableDataEventRepository<NotificationTrigger>
    {
        // Lookup specific
        IEnumerable<NotificationTrigger> GetAllNotifications();
        IEnumerable<NotificationTrigger> GetAllNotificationsWithoutEvents();
        IEnumerable<NotificationTrigger> GetAllScheduledNotifications();
    }
}
