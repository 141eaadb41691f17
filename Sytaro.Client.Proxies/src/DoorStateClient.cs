/*
 * Implements IDoorStateService by passing each query straight to Channel from
 * OperatorUserClientBase, and the class holds no state of its own. Lock message tracker items can
 * be fetched in bulk, for one door, as the latest for a door and message type, as the latest
 * across doors, or by message Guid.
 */
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.ServiceModel;
using Sytaro.Security.Identity;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Sytaro.Client.Proxies
{
    public class DoorStateClient : OperatorUserClientBase<IDoorStateService>, IDoorStateService
    {
        public DoorStateClient(Binding binding, EndpointAddress address, ISecurityTokenProvider securityTokenProvider) 
            : base(binding, address, securityTokenProvider)
        {
        }

        public IEnumerable<DoorStateNotification> GetDoorStateNotifications()
        {
            return Channel.GetDoorStateNotifications();
        }

        public IEnumerable<DoorReaderStateNotification> GetDoorReaderStateNotifications()
        {
            return Channel.GetDoorReaderStateNotifications();
        }

        public IEnumerable<LockMessageTrackerItem> GetLockMessageTrackerItems()
        {
            return Channel.GetLockMessageTrackerItems();
        }

		public IEnumerable<LockMessageTrackerItem> GetAllLockMessageTrackerItemsForDoor(int doorId)
        {
            return Channel.GetAllLockMessageTrackerItemsForDoor(doorId);
        }

		/// <summary>
		/// Uses the fully qualified Sytaro.Core.Enums.LockMessageType because that namespace is not
		/// imported in this file. Despite the plural in the method name, it returns a single item.
		/// </summary>
		public LockMessageTrackerItem GetLatestLockMessageTrackerItemsForDoor(int doorId, Sytaro.Core.Enums.LockMessageType lockMessageType)
        {
            return Channel.GetLatestLockMessageTrackerItemsForDoor(doorId, lockMessageType);
        }

        public IEnumerable<LockMessageTrackerItem> GetLatestLockMessageTrackerItemsForDoors()
        {
            return Channel.GetLatestLockMessageTrackerItemsForDoors();
        }

        /// <summary>
        /// The Guid is forwarded unchanged, and a single item comes back rather than a sequence.
        /// </summary>
        public LockMessageTrackerItem GetLatestLockMessageTrackerItemsForUuid(Guid messageUuid)
        {
            return Channel.GetLatestLockMessageTrackerItemsForUuid(messageUuid);
        }
    }
}
