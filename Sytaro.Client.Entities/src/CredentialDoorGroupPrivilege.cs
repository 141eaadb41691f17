using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity CredentialDoorGroupPrivilege: the same data members under
    /// the same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class CredentialDoorGroupPrivilege : ReactiveEntityBase, IPrivilegeItem
    {
        private int _credentialDoorGroupPrivilegeId;
        private string _externalId;
        private string _externalData;
        private int _doorGroupId;
        private DoorGroup _doorGroup;
        private int _credentialId;
        private Credential _credential;
        private int _timeScheduleId;
        private TimeSchedule _timeSchedule;
        private bool _firstPersonIn;
        private bool _passThrough;
        private bool _toggle;
        private bool _lockdown;

        [DataMember]
        public int CredentialDoorGroupPrivilegeId { get => _credentialDoorGroupPrivilegeId; set => this.RaiseAndSetIfChanged(ref _credentialDoorGroupPrivilegeId, value); }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        [DataMember]
        public string ExternalData { get => _externalData; set => this.RaiseAndSetIfChanged(ref _externalData, value); }

        [DataMember]
        public int DoorGroupId { get => _doorGroupId; set => this.RaiseAndSetIfChanged(ref _doorGroupId, value); }

        [DataMember]
        public DoorGroup DoorGroup { get => _doorGroup; set => this.RaiseAndSetIfChanged(ref _doorGroup, value); }

        [DataMember]
        public int CredentialId { get => _credentialId; set => this.RaiseAndSetIfChanged(ref _credentialId, value); }

        [DataMember]
        public Credential Credential { get => _credential; set => this.RaiseAndSetIfChanged(ref _credential, value); }

        [DataMember]
        public int TimeScheduleId { get => _timeScheduleId; set => this.RaiseAndSetIfChanged(ref _timeScheduleId, value); }

        [DataMember]
        public TimeSchedule TimeSchedule { get => _timeSchedule; set => this.RaiseAndSetIfChanged(ref _timeSchedule, value); }

        [DataMember]
        public bool FirstPersonIn { get => _firstPersonIn; set => this.RaiseAndSetIfChanged(ref _firstPersonIn, value); }

        [DataMember]
        public bool PassThrough { get => _passThrough; set => this.RaiseAndSetIfChanged(ref _passThrough, value); }

        [DataMember]
        public bool Toggle { get => _toggle; set => this.RaiseAndSetIfChanged(ref _toggle, value); }

        [DataMember]
        public bool Lockdown { get => _lockdown; set => this.RaiseAndSetIfChanged(ref _lockdown, value); }

        [DataMember]
        public int EntityId { get => CredentialDoorGroupPrivilegeId; set => CredentialDoorGroupPrivilegeId = value; }

        [DataMember]
        public int ParentId { get => CredentialId; set => CredentialId = value; }

        [DataMember]
        public int PrivilegeId { get => CredentialDoorGroupPrivilegeId; set => CredentialDoorGroupPrivilegeId = value; }

        [DataMember]
        public int ItemId { get => DoorGroupId; set => DoorGroupId = value; }

        public string ItemName { get { return DoorGroup == null ? string.Empty : DoorGroup.DoorGroupName; } }

        public string ItemExternalId { get { return DoorGroup == null ? string.Empty : DoorGroup.ExternalId; } }

        public string TimeScheduleName { get { return TimeSchedule == null ? string.Empty : TimeSchedule.Name; } }

        public PrivilegeItemType ItemType { get { return PrivilegeItemType.DoorGroup; } }

        public PrivilegeType PrivilegeType { get { return PrivilegeType.Direct; } }
    }
}
