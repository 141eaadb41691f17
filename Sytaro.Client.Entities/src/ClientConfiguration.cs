using System;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// A server connection profile of the client: where the services and the identity server are.
    /// </summary>
    [DataContract]
    public class ClientConfiguration : ReactiveObject
    {
        private Guid _guid;
        private string _host;
        private int _serviceSecurePort;
        private int _serviceUnsecuredPort;
        private string _identityAuthorityUrl;
        private string _identityClientId;
        private string _identityClientSecret;
        private bool _active;
        private bool _isNew;

        [DataMember]
        public Guid Guid { get => _guid; set => this.RaiseAndSetIfChanged(ref _guid, value); }

        [DataMember]
        public string Host { get => _host; set => this.RaiseAndSetIfChanged(ref _host, value); }

        [DataMember]
        public int ServiceSecurePort { get => _serviceSecurePort; set => this.RaiseAndSetIfChanged(ref _serviceSecurePort, value); }

        [DataMember]
        public int ServiceUnsecuredPort { get => _serviceUnsecuredPort; set => this.RaiseAndSetIfChanged(ref _serviceUnsecuredPort, value); }

        [DataMember]
        public string IdentityAuthorityUrl { get => _identityAuthorityUrl; set => this.RaiseAndSetIfChanged(ref _identityAuthorityUrl, value); }

        [DataMember]
        public string IdentityClientId { get => _identityClientId; set => this.RaiseAndSetIfChanged(ref _identityClientId, value); }

        [DataMember]
        public string IdentityClientSecret { get => _identityClientSecret; set => this.RaiseAndSetIfChanged(ref _identityClientSecret, value); }

        [DataMember]
        public bool Active { get => _active; set => this.RaiseAndSetIfChanged(ref _active, value); }

        public bool IsNew { get => _isNew; set => this.RaiseAndSetIfChanged(ref _isNew, value); }

        /// <summary>
        /// Gives the profile an identity of its own.
        /// </summary>
        public void NewGuid() => Guid = Guid.NewGuid();
    }
}
