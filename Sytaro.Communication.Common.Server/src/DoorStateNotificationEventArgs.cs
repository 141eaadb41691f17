/*
 * Reports a door's state change on a controller. Besides the base class's Guid and address, it
 * holds the door id, the state-change command and a battery state.
 */
using System;
using Sytaro.Core.Enums;
using Models.AcsController;
using Models.AcsMpd;

namespace Sytaro.Communication.Common.Server
{
    public class DoorStateNotificationEventArgs : ControllerConnectionEventArgs
    {
        protected int doorId;
        protected DoorStateChangeCommand _doorStateChange;
        protected DoorBatteryState _doorBatteryState;

        /// <summary>
        /// doorBatteryState defaults to DoorBatteryState.Normal, so callers that report only a
        /// state change can leave it out.
        /// </summary>
        public DoorStateNotificationEventArgs(
            Guid controllerGuid,
            HostPort addressPort,
            int doorId,
            DoorStateChangeCommand doorStateChange,
            DoorBatteryState doorBatteryState = DoorBatteryState.Normal)
            : base(controllerGuid, addressPort)
        {
            this.doorId = doorId;
            this._doorStateChange = doorStateChange;
            this._doorBatteryState = doorBatteryState;
        }

        public int DoorId
        {
            get { return doorId; }
        }

        public DoorStateChangeCommand DoorStateChange
        {
            get { return _doorStateChange; }
        }

        /// <summary>
        /// Returns the value given to the constructor, which is Normal when the caller omitted it.
        /// </summary>
        public DoorBatteryState DoorBatteryState
        {
            get { return _doorBatteryState; }
        }
    }
}
