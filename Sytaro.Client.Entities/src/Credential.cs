using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity Credential: the same data members under the same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class Credential : CustomFieldsReactiveObject
    {
        private int _credentialId;
        private byte[] _cryptoCredentialId;
        private byte[] _cryptoExternallyPrintedNumber;
        private decimal _encodedId;
        private string _stampedId;
        private string _externalId;
        private string _name;
        private string _notes;
        private bool _blacklist;
        private DateTime _expirationDate;
        private DateTime _activationDate;
        private DateTime _revalidationDate;
        private DateTime _createdDateTime;
        private DateTime _modifiedDateTime;
        private CredentialStatus _credentialStatus;
        private bool _deleteFlag;
        private int _mPDId;
        private bool _enableMobileCredential;
        private int _userId;
        private User _user;
        private ICollection<CredentialDoorPrivilege> _assignedCredentialDoorPrivileges;
        private ICollection<CredentialDoorGroupPrivilege> _assignedCredentialDoorGroupPrivileges;
        private ICollection<AccessProfile> _assignedAccessProfiles;
        private bool _hasChanges;
        private DateTime _cardLastWrittenDate;
        private ExternalCredential _externalCredential;

        [DataMember]
        public int CredentialId { get => _credentialId; set => this.RaiseAndSetIfChanged(ref _credentialId, value); }

        [DataMember]
        public byte[] CryptoCredentialId { get => _cryptoCredentialId; set => this.RaiseAndSetIfChanged(ref _cryptoCredentialId, value); }

        [DataMember]
        public byte[] CryptoExternallyPrintedNumber { get => _cryptoExternallyPrintedNumber; set => this.RaiseAndSetIfChanged(ref _cryptoExternallyPrintedNumber, value); }

        [DataMember]
        public decimal EncodedId { get => _encodedId; set => this.RaiseAndSetIfChanged(ref _encodedId, value); }

        [DataMember]
        public string StampedId { get => _stampedId; set => this.RaiseAndSetIfChanged(ref _stampedId, value); }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        /// <summary>
        /// ExternalData stands in CustomFieldsReactiveObject; this member carries it in the
        /// server's member order.
        /// </summary>
        [DataMember(Name = nameof(ExternalData))]
        private string ExternalDataMember { get => ExternalData; set => ExternalData = value; }

        [DataMember]
        public string Name { get => _name; set => this.RaiseAndSetIfChanged(ref _name, value); }

        [DataMember]
        public string Notes { get => _notes; set => this.RaiseAndSetIfChanged(ref _notes, value); }

        [DataMember]
        public bool Blacklist { get => _blacklist; set => this.RaiseAndSetIfChanged(ref _blacklist, value); }

        [DataMember]
        public DateTime ExpirationDate { get => _expirationDate; set => this.RaiseAndSetIfChanged(ref _expirationDate, value); }

        [DataMember]
        public DateTime ActivationDate { get => _activationDate; set => this.RaiseAndSetIfChanged(ref _activationDate, value); }

        [DataMember]
        public DateTime RevalidationDate { get => _revalidationDate; set => this.RaiseAndSetIfChanged(ref _revalidationDate, value); }

        [DataMember]
        public DateTime CreatedDateTime { get => _createdDateTime; set => this.RaiseAndSetIfChanged(ref _createdDateTime, value); }

        [DataMember]
        public DateTime ModifiedDateTime { get => _modifiedDateTime; set => this.RaiseAndSetIfChanged(ref _modifiedDateTime, value); }

        [DataMember]
        public CredentialStatus CredentialStatus { get => _credentialStatus; set => this.RaiseAndSetIfChanged(ref _credentialStatus, value); }

        [DataMember]
        public int EntityId { get => CredentialId; set => CredentialId = value; }

        [DataMember]
        public bool DeleteFlag { get => _deleteFlag; set => this.RaiseAndSetIfChanged(ref _deleteFlag, value); }

        [DataMember]
        public int MPDId { get => _mPDId; set => this.RaiseAndSetIfChanged(ref _mPDId, value); }

        [DataMember]
        public bool EnableMobileCredential { get => _enableMobileCredential; set => this.RaiseAndSetIfChanged(ref _enableMobileCredential, value); }

        [DataMember]
        public int UserId { get => _userId; set => this.RaiseAndSetIfChanged(ref _userId, value); }

        [DataMember]
        public User User { get => _user; set => this.RaiseAndSetIfChanged(ref _user, value); }

        [DataMember]
        public ICollection<CredentialDoorPrivilege> AssignedCredentialDoorPrivileges { get => _assignedCredentialDoorPrivileges; set => this.RaiseAndSetIfChanged(ref _assignedCredentialDoorPrivileges, value); }

        [DataMember]
        public ICollection<CredentialDoorGroupPrivilege> AssignedCredentialDoorGroupPrivileges { get => _assignedCredentialDoorGroupPrivileges; set => this.RaiseAndSetIfChanged(ref _assignedCredentialDoorGroupPrivileges, value); }

        [DataMember]
        public ICollection<AccessProfile> AssignedAccessProfiles { get => _assignedAccessProfiles; set => this.RaiseAndSetIfChanged(ref _assignedAccessProfiles, value); }

        [DataMember]
        public bool HasChanges { get => _hasChanges; set => this.RaiseAndSetIfChanged(ref _hasChanges, value); }

        [DataMember]
        public DateTime CardLastWrittenDate { get => _cardLastWrittenDate; set => this.RaiseAndSetIfChanged(ref _cardLastWrittenDate, value); }

        [DataMember]
        public ExternalCredential ExternalCredential { get => _externalCredential; set => this.RaiseAndSetIfChanged(ref _externalCredential, value); }


        private bool _isNew = true;

        /// <summary>
        /// A new credential with the server's starting values: active from midnight UTC today,
        /// expiring and due for revalidation now, no privileges yet.
        /// </summary>
        public Credential()
        {
            AssignedCredentialDoorPrivileges = new List<CredentialDoorPrivilege>();
            AssignedCredentialDoorGroupPrivileges = new List<CredentialDoorGroupPrivilege>();
            AssignedAccessProfiles = new List<AccessProfile>();

            var utc = DateTime.UtcNow;
            RevalidationDate = utc;
            ActivationDate = new DateTime(utc.Year, utc.Month, utc.Day, 0, 0, 0, DateTimeKind.Utc);
            ExpirationDate = utc;
            CreatedDateTime = utc;
            ModifiedDateTime = utc;
            CredentialStatus = CredentialStatus.Other;
            HasChanges = true;
        }

        /// <summary>
        /// A new credential of the given user.
        /// </summary>
        public Credential(int userId) : this()
        {
            UserId = userId;
        }
        /// <summary>
        /// Client only. True for an entity made here; DataContractSerializer skips the initializer,
        /// so one read from the server is not new.
        /// </summary>
        public bool IsNew { get => _isNew; set => this.RaiseAndSetIfChanged(ref _isNew, value); }
    }
}
