using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface IDoorStateService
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
        LockMessageTrackerItem GetLatestLockMessageTrackerItemsForDoor(int doorId, LockMessageType lockMessageType);

        [OperationContract]
        IEnumerable<LockMessageTrackerItem> GetLatestLockMessageTrackerItemsForDoors();

        [OperationContract]
        LockMessageTrackerItem GetLatestLockMessageTrackerItemsForUuid(Guid messageUuid);
    }
}
