using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    /// <summary>
    /// Server side only: the in-memory tracker of messages sent to online locks.
    /// </summary>
    [ServiceContract]
    public interface ILockMessageTrackingService
    {
        [OperationContract]
        IEnumerable<LockMessageTrackerItem> GetLockMessageTrackerItems();

        [OperationContract(Name = "GetLockMessageTrackerItemsForDoor")]
        IEnumerable<LockMessageTrackerItem> GetLockMessageTrackerItems(int doorId);

        [OperationContract]
        LockMessageTrackerItem GetLatestLockMessageTrackerItem(int doorId, LockMessageType lockMessageType);

        [OperationContract]
        LockMessageTrackerItem GetLatestLockMessageTrackerItemsForUuid(Guid messageUuid);

        [OperationContract]
        IEnumerable<LockMessageTrackerItem> GetLatestLockMessageTrackerItems();

        [OperationContract]
        bool CancelLockMessage(Guid lockMessageUUID);

        [OperationContract]
        bool UpdateMessageStatus(Guid lockMessageUUID, LockMessageStatus newLockMessageStatus);

        [OperationContract]
        bool UpdateMessageCommResponse(Guid lockMessageUUID, Models.AcsController.LockMessageCommResponse newLockMessageCommResponse);

        [OperationContract]
        void AddOrUpdateItem(LockMessageTrackerItem lockMessageTrackerItem);

        [OperationContract]
        void RemoveItem(Guid lockMessageUUID);

        /// <summary>
        /// Calls onChange for each change of an item (of the given message only, when set) until
        /// the result is disposed.
        /// </summary>
        IDisposable WatchForChanges(Action<LockMessageTrackerItem> onChange, Guid? lockMessageUUID = null);
    }
}
