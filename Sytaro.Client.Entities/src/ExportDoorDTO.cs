using System;
using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity ExportDoorDTO: the same data members under the same names,
    /// so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class ExportDoorDTO : ReactiveObject
    {
        private string _externalId;
        private int _doorId;
        private string _name;
        private string _notes;
        private LockType _lockType;
        private string _locationName;
        private string _calendarName;
        private string _unlockTimeScheduleName;
        private bool? _enableButtonToggle;
        private bool? _enableButtonLockdown;
        private bool? _lockdownRequiresHandle;
        private bool? _egressCancelsLockdown;
        private bool? _deadboltEnablesLockdown;
        private string _batteryReplacedDate;
        private string _doorGroupList;
        private string _accessProfileList;
        private string _accessProfileTimeScheduleName;
        private string _assignedControllerExternalId;
        private Guid _organizationGuid;
        private bool _shareWithChildrenOrgs;
        private bool _forceUpdate;
        private string _bluetoothAddresses;
        private string _doorTemplate;

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        [DataMember]
        public int DoorId { get => _doorId; set => this.RaiseAndSetIfChanged(ref _doorId, value); }

        [DataMember]
        public string Name { get => _name; set => this.RaiseAndSetIfChanged(ref _name, value); }

        [DataMember]
        public string Notes { get => _notes; set => this.RaiseAndSetIfChanged(ref _notes, value); }

        [DataMember]
        public LockType LockType { get => _lockType; set => this.RaiseAndSetIfChanged(ref _lockType, value); }

        [DataMember]
        public string LocationName { get => _locationName; set => this.RaiseAndSetIfChanged(ref _locationName, value); }

        [DataMember]
        public string CalendarName { get => _calendarName; set => this.RaiseAndSetIfChanged(ref _calendarName, value); }

        [DataMember]
        public string UnlockTimeScheduleName { get => _unlockTimeScheduleName; set => this.RaiseAndSetIfChanged(ref _unlockTimeScheduleName, value); }

        [DataMember]
        public bool? EnableButtonToggle { get => _enableButtonToggle; set => this.RaiseAndSetIfChanged(ref _enableButtonToggle, value); }

        [DataMember]
        public bool? EnableButtonLockdown { get => _enableButtonLockdown; set => this.RaiseAndSetIfChanged(ref _enableButtonLockdown, value); }

        [DataMember]
        public bool? LockdownRequiresHandle { get => _lockdownRequiresHandle; set => this.RaiseAndSetIfChanged(ref _lockdownRequiresHandle, value); }

        [DataMember]
        public bool? EgressCancelsLockdown { get => _egressCancelsLockdown; set => this.RaiseAndSetIfChanged(ref _egressCancelsLockdown, value); }

        [DataMember]
        public bool? DeadboltEnablesLockdown { get => _deadboltEnablesLockdown; set => this.RaiseAndSetIfChanged(ref _deadboltEnablesLockdown, value); }

        [DataMember]
        public string BatteryReplacedDate { get => _batteryReplacedDate; set => this.RaiseAndSetIfChanged(ref _batteryReplacedDate, value); }

        [DataMember]
        public string DoorGroupList { get => _doorGroupList; set => this.RaiseAndSetIfChanged(ref _doorGroupList, value); }

        [DataMember]
        public string AccessProfileList { get => _accessProfileList; set => this.RaiseAndSetIfChanged(ref _accessProfileList, value); }

        [DataMember]
        public string AccessProfileTimeScheduleName { get => _accessProfileTimeScheduleName; set => this.RaiseAndSetIfChanged(ref _accessProfileTimeScheduleName, value); }

        [DataMember]
        public string AssignedControllerExternalId { get => _assignedControllerExternalId; set => this.RaiseAndSetIfChanged(ref _assignedControllerExternalId, value); }

        [DataMember]
        public Guid OrganizationGuid { get => _organizationGuid; set => this.RaiseAndSetIfChanged(ref _organizationGuid, value); }

        [DataMember]
        public bool ShareWithChildrenOrgs { get => _shareWithChildrenOrgs; set => this.RaiseAndSetIfChanged(ref _shareWithChildrenOrgs, value); }

        [DataMember]
        public bool ForceUpdate { get => _forceUpdate; set => this.RaiseAndSetIfChanged(ref _forceUpdate, value); }

        [DataMember]
        public string BluetoothAddresses { get => _bluetoothAddresses; set => this.RaiseAndSetIfChanged(ref _bluetoothAddresses, value); }

        [DataMember]
        public string DoorTemplate { get => _doorTemplate; set => this.RaiseAndSetIfChanged(ref _doorTemplate, value); }
    }
}
