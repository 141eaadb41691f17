using System;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity MobileCredentialDTO: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class MobileCredentialDTO : ReactiveObject
    {
        private int _credentialId;
        private int _userId;
        private string _name;
        private bool _blacklist;
        private bool _enableMobileCredential;
        private DateTime _expirationDate;
        private DateTime _activationDate;
        private DateTime _createdDate;
        private DateTime _modifiedDate;

        [DataMember]
        public int CredentialId { get => _credentialId; set => this.RaiseAndSetIfChanged(ref _credentialId, value); }

        [DataMember]
        public int UserId { get => _userId; set => this.RaiseAndSetIfChanged(ref _userId, value); }

        [DataMember]
        public string Name { get => _name; set => this.RaiseAndSetIfChanged(ref _name, value); }

        [DataMember]
        public bool Blacklist { get => _blacklist; set => this.RaiseAndSetIfChanged(ref _blacklist, value); }

        [DataMember]
        public bool EnableMobileCredential { get => _enableMobileCredential; set => this.RaiseAndSetIfChanged(ref _enableMobileCredential, value); }

        [DataMember]
        public DateTime ExpirationDate { get => _expirationDate; set => this.RaiseAndSetIfChanged(ref _expirationDate, value); }

        [DataMember]
        public DateTime ActivationDate { get => _activationDate; set => this.RaiseAndSetIfChanged(ref _activationDate, value); }

        [DataMember]
        public DateTime CreatedDate { get => _createdDate; set => this.RaiseAndSetIfChanged(ref _createdDate, value); }

        [DataMember]
        public DateTime ModifiedDate { get => _modifiedDate; set => this.RaiseAndSetIfChanged(ref _modifiedDate, value); }
    }
}
