/*
 * Adds one query to the DeviceAction repository, returning the actions for a notification id.
 */
using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces {
    public interface IDeviceActionRepository : IDataRepository<DeviceAction> {
        IEnumerable<DeviceAction> GetByNotificationId(int notificationId);
    }
}
