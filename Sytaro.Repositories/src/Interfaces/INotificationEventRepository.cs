/*
 * Repository contract for NotificationEvent records, built on IRemovableDataEventRepository, with
 * several collection reads. Records can be selected by a start and end time window, by
 * notification id, or by a bounded count with a start index.
 */
using System;
using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Data.Contexts;

namespace Sytaro.Repositories.Interfaces
{
    public interface INotificationEventRepository : IRemovableDataEventRepository<NotificationEvent>
    {
        // Lookup specific
        IEnumerable<NotificationEvent> GetAllPendingNotificationEvents();
        /// <summary>
        /// Each overload that takes a CommonModelContext runs in a context the caller supplies. The
        /// matching overload without one takes no context.
        /// </summary>
        IEnumerable<NotificationEvent> GetByNotificationId(CommonModelContext entityContext, DateTime startTime, DateTime endTime, int notificationId);
        IEnumerable<NotificationEvent> GetByNotificationId(DateTime startTime, DateTime endTime, int notificationId);
        IEnumerable<NotificationEvent> GetLatest(DateTime startTime, DateTime endTime);
        /// <summary>
        /// startIndex defaults to 0 when it is left out. The count limit is named
        /// maxReturnedRecords here but maxCount in the overload without a context.
        /// </summary>
        IEnumerable<NotificationEvent> GetByNotificationId(CommonModelContext entityContext, int maxReturnedRecords, int notificationId, int startIndex = 0);
        IEnumerable<NotificationEvent> GetByNotificationId(int maxCount, int notificationId, int startIndex = 0);
        IEnumerable<NotificationEvent> GetMaxCount(CommonModelContext entityContext, int maxReturnedRecords, int startIndex = 0);
        IEnumerable<NotificationEvent> GetMaxCount(int maxCount, int startIndex = 0);
        IEnumerable<NotificationEvent> GetAllGeneratedDesc();
        IEnumerable<NotificationEvent> GetByNotificationId(int notificationId);
    }
}
