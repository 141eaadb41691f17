using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    /// <summary>
    /// The presses of assistance buttons.
    /// </summary>
    public interface IAssistanceActionNotificationRepository : IDataRepository<AssistanceActionNotification>
    {
        /// <summary>
        /// The group's presses, the latest first.
        /// </summary>
        IEnumerable<AssistanceActionNotification> GetByUserGroupId(int userGroupId);

        /// <summary>
        /// The presses whose notification has not gone out, the oldest first.
        /// </summary>
        IEnumerable<AssistanceActionNotification> GetPending();

        AssistanceActionNotification GetByActionId(string actionId);
    }
}
