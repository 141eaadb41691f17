using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity AccessProfileDoorPrivilege: the same data members under the
    /// same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class AccessProfileDoorPrivilege : ReactiveEntityBase, IPrivilegeItem
    {
        private int _accessProfileDoorPrivilegeId;
        private int _accessProfileId;
        private AccessProfile _accessProfile;
        private string _externalId;
        private string _externalData;
        private int _encodedId;
        private int _doorId;
        private Door _door;
        private int _timeScheduleId;
        private TimeSchedule _timeSchedule;
        private bool _firstPersonIn;
        private bool _passThrough;
        private bool _toggle;
        private bool _lockdown;

        [DataMember]
        public int AccessProfileDoorPrivilegeId { get => _accessProfileDoorPrivilegeId; set => this.RaiseAndSetIfChanged(ref _accessProfileDoorPrivilegeId, value); }

        [DataMember]
        public int AccessProfileId { get => _accessProfileId; set => this.RaiseAndSetIfChanged(ref _accessProfileId, value); }

        [DataMember]
        public AccessProfile AccessProfile { get => _accessProfile; set => this.RaiseAndSetIfChanged(ref _accessProfile, value); }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        [DataMember]
        public string ExternalData { get => _externalData; set => this.RaiseAndSetIfChanged(ref _externalData, value); }

        [DataMember]
        public int EncodedId { get => _encodedId; set => this.RaiseAndSetIfChanged(ref _encodedId, value); }

        [DataMember]
        public int DoorId { get => _doorId; set => this.RaiseAndSetIfChanged(ref _doorId, value); }

        [DataMember]
        public Door Door { get => _door; set => this.RaiseAndSetIfChanged(ref _door, value); }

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
        public int EntityId { get => AccessProfileDoorPrivilegeId; set => AccessProfileDoorPrivilegeId = value; }

        [DataMember]
        public int ParentId { get => AccessProfileId; set => AccessProfileId = value; }

        [DataMember]
        public int PrivilegeId { get => AccessProfileDoorPrivilegeId; set => AccessProfileDoorPrivilegeId = value; }

        [DataMember]
        public int ItemId { get => DoorId; set => DoorId = value; }

        public string ItemName { get { return Door == null ? string.Empty : Door.Name; } }

        public string ItemExternalId { get { return Door == null ? string.Empty : Door.ExternalId; } }

        public string TimeScheduleName { get { return TimeSchedule == null ? string.Empty : TimeSchedule.Name; } }

        public PrivilegeItemType ItemType { get { return PrivilegeItemType.Door; } }

        public PrivilegeType PrivilegeType { get { return PrivilegeType.AccessProfile; } }
    }
}
