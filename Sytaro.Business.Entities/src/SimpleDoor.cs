using Sytaro.Core.Enums;
using System;
using System.Linq;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// A class that contains the properties visible from the Door Admin.
    /// It's usually used for linking to the Trigger/Actions Admin.
    /// </summary>
    public class SimpleDoor
    {
        // Properties with Set
        public int DoorId { get; set; }

        /// <summary>
        /// This is a flat projection with no Entity Framework attributes, so its properties map to
        /// no table directly.
        /// </summary>
        public string ExternalId { get; set; }

        public string Name { get; set; }

        public string LocationName { get; set; }

        public string OrganizationName { get; set; }

        public Guid OrganizationGuid { get; set; }

        public bool ShareWithChildrenOrgs { get; set; }

        /// <summary>
        /// The value is null when no update time is known, unlike CreatedDateTime, which always
        /// holds a value.
        /// </summary>
        public DateTime? LastUpdateDateTime { get; set; }

        public DateTime CreatedDateTime { get; set; }

        public DoorType DoorType { get; set; }

        public LockType LockType { get; set; }

        public string BatteryPowerRemaining { get; set; }

        public bool HasUpdates { get; set; }

        /// <summary>
        /// The value is null when the door is not bound to a controller.
        /// </summary>
        public int? ControllerId { get; set; }

        public bool IsDPSEnabled { get; set; }

        /// <summary>
        /// This is a single string, so any list of addresses must be parsed by the caller.
        /// </summary>
        public string BluetoothAddresses { get; set; }
    }
}
