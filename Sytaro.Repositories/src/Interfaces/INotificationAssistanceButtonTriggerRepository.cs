using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    /// <summary>
    /// The assistance buttons that make notifications fire.
    /// </summary>
    public interface INotificationAssistanceButtonTriggerRepository : IDataRepository<NotificationAssistanceButtonTrigger>
    {
        /// <summary>
        /// The notification's button triggers, each with its button's label.
        /// </summary>
        IEnumerable<NotificationAssistanceButtonTrigger> GetTriggersByNotificationId(int notificationId);

        IEnumerable<NotificationAssistanceButtonTrigger> GetTriggersByConfigurationId(int assistanceButtonConfigurationId);
    }
}
