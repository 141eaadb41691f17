using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface IDoorStateService : IServiceContract
    {
        [OperationContract]
        IEnumerable<DoorStateNotification> GetDoorStateNotifications();

        [OperationContract]
        IEnumerable<DoorReaderStateNotification> GetDoorReaderStateNotifications();

        [OperationContract]
        IEnumerable<LockMessageTrackerItem> GetLockMessageTrackerItems();

        [OperationContract]
        IEnumerable<LockMessageTrackerItem> GetAllLockMessageTrackerItemsForDoor(int doorId);

        [OperationContract]
        LockMessageTrackerItem GetLatestLockMessageTrackerItemsForDoor(int doorId, Sytaro.Core.Enums.LockMessageType lockMessageType);

        [OperationContract]
        IEnumerable<LockMessageTrackerItem> GetLatestLockMessageTrackerItemsForDoors();

        [OperationContract]
        LockMessageTrackerItem GetLatestLockMessageTrackerItemsForUuid(Guid messageUuid);
    }
}
