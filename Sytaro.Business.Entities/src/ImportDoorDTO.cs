/*
 * A flat inbound door row. Related records are named by text or external id, and lists are packed
 * into strings. It has no DoorId, so ExternalId and Name are the only door identifiers it carries.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using System;

namespace Sytaro.Business.Entities
{
    public class ImportDoorDTO
    {
        public string ExternalId { get; set; }
        public string Name { get; set; }
        public string Notes { get; set; }

        public LockType LockType { get; set; }
        public string LocationName { get; set; }
        public string CalendarName { get; set; }
        public string UnlockTimeScheduleName { get; set; }

        /// <summary>
        /// Nullable, so an import can leave a setting unset instead of sending false.
        /// </summary>
        public bool? EnableButtonToggle { get; set; }
        public bool? EnableButtonLockdown { get; set; }
        public bool? LockdownRequiresHandle { get; set; }
        public bool? EgressCancelsLockdown { get; set; }
        public bool? DeadboltEnablesLockdown { get; set; }

        /// <summary>
        /// Text, not a DateTime, so it has to be parsed wherever it is used.
        /// </summary>
        public string BatteryReplacedDate { get; set; }
         
        /// <summary>
        /// Group and profile lists are each a single string. The delimiter is not fixed here.
        /// </summary>
        public string DoorGroupList { get; set; }
        public string AccessProfileList { get; set; } 

        public string AccessProfileTimeScheduleName { get; set; }
        /// <summary>
        /// Refers to the controller by its external id.
        /// </summary>
        public string AssignedControllerExternalId { get; set; }

        public Guid OrganizationGuid { get; set; }
        public bool ShareWithChildrenOrgs { get; set; }

        public bool ForceUpdate { get; set; }

        public string DoorTemplate { get; set; }
    }
}
