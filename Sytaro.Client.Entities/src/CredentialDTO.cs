using System;
using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity CredentialDTO: the same data members under the same names,
    /// so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class CredentialDTO : ReactiveObject
    {
        private int _credentialId;
        private byte[] _cryptoCredentialId;
        private byte[] _cryptoExternallyPrintedNumber;
        private string _name;
        private string _cryptoExternallyPrintedNumberString;
        private bool _blacklist;
        private bool _enableMobileCredential;
        private DateTime _expirationDate;
        private DateTime _activationDate;
        private DateTime _revalidationDate;
        private DateTime _createdDate;
        private DateTime _modifiedDate;
        private CredentialStatus _credentialStatus;
        private string _userFirstName;
        private string _userLastName;
        private string _userName;
        private string _email;
        private bool _blocked;
        private int _userId;
        private string _externalId;
        private string _externalData;
        private bool _mobileCredential;
        private System.Guid _parentUserOrganizationGuid;
        private string _parentUserOrganizationName;
        private bool _parentUserShareWithChildrenOrgs;

        [DataMember]
        public int CredentialId { get => _credentialId; set => this.RaiseAndSetIfChanged(ref _credentialId, value); }

        [DataMember]
        public byte[] CryptoCredentialId { get => _cryptoCredentialId; set => this.RaiseAndSetIfChanged(ref _cryptoCredentialId, value); }

        [DataMember]
        public byte[] CryptoExternallyPrintedNumber { get => _cryptoExternallyPrintedNumber; set => this.RaiseAndSetIfChanged(ref _cryptoExternallyPrintedNumber, value); }

        [DataMember]
        public string Name { get => _name; set => this.RaiseAndSetIfChanged(ref _name, value); }

        [DataMember]
        public string CryptoExternallyPrintedNumberString { get => _cryptoExternallyPrintedNumberString; set => this.RaiseAndSetIfChanged(ref _cryptoExternallyPrintedNumberString, value); }

        [DataMember]
        public bool Blacklist { get => _blacklist; set => this.RaiseAndSetIfChanged(ref _blacklist, value); }

        [DataMember]
        public bool EnableMobileCredential { get => _enableMobileCredential; set => this.RaiseAndSetIfChanged(ref _enableMobileCredential, value); }

        [DataMember]
        public DateTime ExpirationDate { get => _expirationDate; set => this.RaiseAndSetIfChanged(ref _expirationDate, value); }

        [DataMember]
        public DateTime ActivationDate { get => _activationDate; set => this.RaiseAndSetIfChanged(ref _activationDate, value); }

        [DataMember]
        public DateTime RevalidationDate { get => _revalidationDate; set => this.RaiseAndSetIfChanged(ref _revalidationDate, value); }

        [DataMember]
        public DateTime CreatedDate { get => _createdDate; set => this.RaiseAndSetIfChanged(ref _createdDate, value); }

        [DataMember]
        public DateTime ModifiedDate { get => _modifiedDate; set => this.RaiseAndSetIfChanged(ref _modifiedDate, value); }

        [DataMember]
        public CredentialStatus CredentialStatus { get => _credentialStatus; set => this.RaiseAndSetIfChanged(ref _credentialStatus, value); }

        [DataMember]
        public string UserFirstName { get => _userFirstName; set => this.RaiseAndSetIfChanged(ref _userFirstName, value); }

        [DataMember]
        public string UserLastName { get => _userLastName; set => this.RaiseAndSetIfChanged(ref _userLastName, value); }

        [DataMember]
        public string UserName { get => _userName; set => this.RaiseAndSetIfChanged(ref _userName, value); }

        [DataMember]
        public string Email { get => _email; set => this.RaiseAndSetIfChanged(ref _email, value); }

        [DataMember]
        public bool Blocked { get => _blocked; set => this.RaiseAndSetIfChanged(ref _blocked, value); }

        [DataMember]
        public int UserId { get => _userId; set => this.RaiseAndSetIfChanged(ref _userId, value); }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        [DataMember]
        public string ExternalData { get => _externalData; set => this.RaiseAndSetIfChanged(ref _externalData, value); }

        [DataMember]
        public bool MobileCredential { get => _mobileCredential; set => this.RaiseAndSetIfChanged(ref _mobileCredential, value); }

        [DataMember]
        public System.Guid ParentUserOrganizationGuid { get => _parentUserOrganizationGuid; set => this.RaiseAndSetIfChanged(ref _parentUserOrganizationGuid, value); }

        [DataMember]
        public string ParentUserOrganizationName { get => _parentUserOrganizationName; set => this.RaiseAndSetIfChanged(ref _parentUserOrganizationName, value); }

        [DataMember]
        public bool ParentUserShareWithChildrenOrgs { get => _parentUserShareWithChildrenOrgs; set => this.RaiseAndSetIfChanged(ref _parentUserShareWithChildrenOrgs, value); }


        private bool _includeInResults = true;
        /// <summary>
        /// Client only: shown by the current search filter. Every entity starts included, also one
        /// read from the server.
        /// </summary>
        public bool IncludeInResults { get => _includeInResults; set => this.RaiseAndSetIfChanged(ref _includeInResults, value); }

        [OnDeserializing]
        private void OnDeserializing(StreamingContext context) => _includeInResults = true;

        private bool _isSelected;
        /// <summary>
        /// Client only: ticked in a list.
        /// </summary>
        public bool IsSelected { get => _isSelected; set => this.RaiseAndSetIfChanged(ref _isSelected, value); }
    }
}
