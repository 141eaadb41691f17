using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity DoorAccessAuditDTO: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class DoorAccessAuditDTO : ReactiveObject
    {
        private int _doorId;
        private string _doorName;
        private int _doorGroupId;
        private string _doorGroupName;
        private int _userId;
        private int _credentialId;
        private string _credentialName;
        private decimal _credentialEncodedId;
        private int _accessProfileId;
        private string _accessProfileName;
        private PrivilegeItemType _privilegeItemType;
        private PrivilegeType _privilegeType;

        [DataMember]
        public int DoorId { get => _doorId; set => this.RaiseAndSetIfChanged(ref _doorId, value); }

        [DataMember]
        public string DoorName { get => _doorName; set => this.RaiseAndSetIfChanged(ref _doorName, value); }

        [DataMember]
        public int DoorGroupId { get => _doorGroupId; set => this.RaiseAndSetIfChanged(ref _doorGroupId, value); }

        [DataMember]
        public string DoorGroupName { get => _doorGroupName; set => this.RaiseAndSetIfChanged(ref _doorGroupName, value); }

        [DataMember]
        public int UserId { get => _userId; set => this.RaiseAndSetIfChanged(ref _userId, value); }

        [DataMember]
        public int CredentialId { get => _credentialId; set => this.RaiseAndSetIfChanged(ref _credentialId, value); }

        [DataMember]
        public string CredentialName { get => _credentialName; set => this.RaiseAndSetIfChanged(ref _credentialName, value); }

        [DataMember]
        public decimal CredentialEncodedId { get => _credentialEncodedId; set => this.RaiseAndSetIfChanged(ref _credentialEncodedId, value); }

        [DataMember]
        public int AccessProfileId { get => _accessProfileId; set => this.RaiseAndSetIfChanged(ref _accessProfileId, value); }

        [DataMember]
        public string AccessProfileName { get => _accessProfileName; set => this.RaiseAndSetIfChanged(ref _accessProfileName, value); }

        [DataMember]
        public PrivilegeItemType PrivilegeItemType { get => _privilegeItemType; set => this.RaiseAndSetIfChanged(ref _privilegeItemType, value); }

        [DataMember]
        public PrivilegeType PrivilegeType { get => _privilegeType; set => this.RaiseAndSetIfChanged(ref _privilegeType, value); }
    }
}
