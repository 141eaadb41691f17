using System;
using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity ExportUserDTO: the same data members under the same names,
    /// so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class ExportUserDTO : ReactiveObject
    {
        private string _externalId;
        private int _userId;
        private string _firstName;
        private string _lastName;
        private string _middleName;
        private string _userName;
        private string _email;
        private string _pinCode;
        private bool _extendedOpening;
        private string _notes;
        private Guid _organizationGuid;
        private bool _shareWithChildrenOrgs;
        private int _credentialId;
        private string _credentialName;
        private string _credentialExternalId;
        private DateTime _credentialActivationDateTime;
        private DateTime _credentialExpirationDateTime;
        private bool _enableMobileCredential;
        private string _accessProfileList;
        private bool _replaceAccessProfiles;
        private string _credentialPrintedNumber;
        private CredentialStatus _credentialStatus;
        private bool _blockListCredential;
        private bool _removeUser;
        private bool _forceUpdate;

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        [DataMember]
        public int UserId { get => _userId; set => this.RaiseAndSetIfChanged(ref _userId, value); }

        [DataMember]
        public string FirstName { get => _firstName; set => this.RaiseAndSetIfChanged(ref _firstName, value); }

        [DataMember]
        public string LastName { get => _lastName; set => this.RaiseAndSetIfChanged(ref _lastName, value); }

        [DataMember]
        public string MiddleName { get => _middleName; set => this.RaiseAndSetIfChanged(ref _middleName, value); }

        [DataMember]
        public string UserName { get => _userName; set => this.RaiseAndSetIfChanged(ref _userName, value); }

        [DataMember]
        public string Email { get => _email; set => this.RaiseAndSetIfChanged(ref _email, value); }

        [DataMember]
        public string PinCode { get => _pinCode; set => this.RaiseAndSetIfChanged(ref _pinCode, value); }

        [DataMember]
        public bool ExtendedOpening { get => _extendedOpening; set => this.RaiseAndSetIfChanged(ref _extendedOpening, value); }

        [DataMember]
        public string Notes { get => _notes; set => this.RaiseAndSetIfChanged(ref _notes, value); }

        [DataMember]
        public Guid OrganizationGuid { get => _organizationGuid; set => this.RaiseAndSetIfChanged(ref _organizationGuid, value); }

        [DataMember]
        public bool ShareWithChildrenOrgs { get => _shareWithChildrenOrgs; set => this.RaiseAndSetIfChanged(ref _shareWithChildrenOrgs, value); }

        [DataMember]
        public int CredentialId { get => _credentialId; set => this.RaiseAndSetIfChanged(ref _credentialId, value); }

        [DataMember]
        public string CredentialName { get => _credentialName; set => this.RaiseAndSetIfChanged(ref _credentialName, value); }

        [DataMember]
        public string CredentialExternalId { get => _credentialExternalId; set => this.RaiseAndSetIfChanged(ref _credentialExternalId, value); }

        [DataMember]
        public DateTime CredentialActivationDateTime { get => _credentialActivationDateTime; set => this.RaiseAndSetIfChanged(ref _credentialActivationDateTime, value); }

        [DataMember]
        public DateTime CredentialExpirationDateTime { get => _credentialExpirationDateTime; set => this.RaiseAndSetIfChanged(ref _credentialExpirationDateTime, value); }

        [DataMember]
        public bool EnableMobileCredential { get => _enableMobileCredential; set => this.RaiseAndSetIfChanged(ref _enableMobileCredential, value); }

        [DataMember]
        public string AccessProfileList { get => _accessProfileList; set => this.RaiseAndSetIfChanged(ref _accessProfileList, value); }

        [DataMember]
        public bool ReplaceAccessProfiles { get => _replaceAccessProfiles; set => this.RaiseAndSetIfChanged(ref _replaceAccessProfiles, value); }

        [DataMember]
        public string CredentialPrintedNumber { get => _credentialPrintedNumber; set => this.RaiseAndSetIfChanged(ref _credentialPrintedNumber, value); }

        [DataMember]
        public CredentialStatus CredentialStatus { get => _credentialStatus; set => this.RaiseAndSetIfChanged(ref _credentialStatus, value); }

        [DataMember]
        public bool BlockListCredential { get => _blockListCredential; set => this.RaiseAndSetIfChanged(ref _blockListCredential, value); }

        [DataMember]
        public bool RemoveUser { get => _removeUser; set => this.RaiseAndSetIfChanged(ref _removeUser, value); }

        [DataMember]
        public bool ForceUpdate { get => _forceUpdate; set => this.RaiseAndSetIfChanged(ref _forceUpdate, value); }
    }
}
