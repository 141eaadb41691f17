using System;
using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity CredentialAccessAuditDTO: the same data members under the
    /// same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class CredentialAccessAuditDTO : ReactiveObject
    {
        private string _userFirstName;
        private string _userLastName;
        private string _userName;
        private int _userId;
        private string _credentialName;
        private int _credentialId;
        private Decimal _credentialEncodedId;
        private PrivilegeItemType _privilegeItemType;
        private PrivilegeType _privilegeType;

        [DataMember]
        public string UserFirstName { get => _userFirstName; set => this.RaiseAndSetIfChanged(ref _userFirstName, value); }

        [DataMember]
        public string UserLastName { get => _userLastName; set => this.RaiseAndSetIfChanged(ref _userLastName, value); }

        [DataMember]
        public string UserName { get => _userName; set => this.RaiseAndSetIfChanged(ref _userName, value); }

        [DataMember]
        public int UserId { get => _userId; set => this.RaiseAndSetIfChanged(ref _userId, value); }

        [DataMember]
        public string CredentialName { get => _credentialName; set => this.RaiseAndSetIfChanged(ref _credentialName, value); }

        [DataMember]
        public int CredentialId { get => _credentialId; set => this.RaiseAndSetIfChanged(ref _credentialId, value); }

        [DataMember]
        public Decimal CredentialEncodedId { get => _credentialEncodedId; set => this.RaiseAndSetIfChanged(ref _credentialEncodedId, value); }

        [DataMember]
        public PrivilegeItemType PrivilegeItemType { get => _privilegeItemType; set => this.RaiseAndSetIfChanged(ref _privilegeItemType, value); }

        [DataMember]
        public PrivilegeType PrivilegeType { get => _privilegeType; set => this.RaiseAndSetIfChanged(ref _privilegeType, value); }
    }
}
