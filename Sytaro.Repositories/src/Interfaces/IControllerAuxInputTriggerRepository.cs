/*
 * Adds one query to the ControllerAuxInputTrigger repository, returning the triggers for a given
 * notification id.
 */
using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    public interface IControllerAuxInputTriggerRepository : IDataRepository<ControllerAuxInputTrigger>
    {
        IEnumerable<ControllerAuxInputTrigger> GetTriggersByNotificationId(int notificationId);
    }
}
