/*
 * A flat door row used for export. Related objects appear by name or external id, and lists are
 * packed into single strings. It carries the same fields as ImportDoorDTO, plus DoorId and
 * BluetoothAddresses.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using System;

namespace Sytaro.Business.Entities
{
    public class ExportDoorDTO
    {
        public string ExternalId { get; set; }
        /// <summary>
        /// The internal id. It has no counterpart in ImportDoorDTO.
        /// </summary>
        public int DoorId { get; set; }

        public string Name { get; set; }
        public string Notes { get; set; }

        public LockType LockType { get; set; }
        public string LocationName { get; set; }
        public string CalendarName { get; set; }
        public string UnlockTimeScheduleName { get; set; }

        /// <summary>
        /// These flags are nullable, so a row can leave a setting unset instead of forcing false.
        /// </summary>
        public bool? EnableButtonToggle { get; set; }
        public bool? EnableButtonLockdown { get; set; }
        public bool? LockdownRequiresHandle { get; set; }
        public bool? EgressCancelsLockdown { get; set; }
        public bool? DeadboltEnablesLockdown { get; set; }

        /// <summary>
        /// Held as text rather than a DateTime, so its format is up to whoever fills it in.
        /// </summary>
        public string BatteryReplacedDate { get; set; }

        /// <summary>
        /// Group and profile lists are each a single string. The delimiter is not fixed here.
        /// </summary>
        public string DoorGroupList { get; set; }
        public string AccessProfileList { get; set; }

        public string AccessProfileTimeScheduleName { get; set; }
        /// <summary>
        /// The controller is referenced by its external id, not by its internal id.
        /// </summary>
        public string AssignedControllerExternalId { get; set; }

        public Guid OrganizationGuid { get; set; }
        public bool ShareWithChildrenOrgs { get; set; }

        public bool ForceUpdate { get; set; }

        public string BluetoothAddresses { get; set; }

        public string DoorTemplate { get; set; }
    }
}
