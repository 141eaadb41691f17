using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity ExternalCredential: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class ExternalCredential : ReactiveObject
    {
        private int _credentialId;
        private ExternalStatus _externalStatus;
        private ExternalCredentialType _externalCredentialType;
        private ExternalKeyRole _externalKeyRole;
        private string _externalRegistrationToken = string.Empty;

        [DataMember]
        public int CredentialId { get => _credentialId; set => this.RaiseAndSetIfChanged(ref _credentialId, value); }

        [DataMember]
        public ExternalStatus ExternalStatus { get => _externalStatus; set => this.RaiseAndSetIfChanged(ref _externalStatus, value); }

        [DataMember]
        public ExternalCredentialType ExternalCredentialType { get => _externalCredentialType; set => this.RaiseAndSetIfChanged(ref _externalCredentialType, value); }

        [DataMember]
        public ExternalKeyRole ExternalKeyRole { get => _externalKeyRole; set => this.RaiseAndSetIfChanged(ref _externalKeyRole, value); }

        [DataMember]
        public string ExternalRegistrationToken { get => _externalRegistrationToken; set => this.RaiseAndSetIfChanged(ref _externalRegistrationToken, value); }
    }
}
