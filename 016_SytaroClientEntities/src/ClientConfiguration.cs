using System;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// A server connection profile of the client: where the services and the identity server are.
    /// </summary>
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

        public Guid Guid { get => _guid; set => this.RaiseAndSetIfChanged(ref _guid, value); }

        public string Host { get => _host; set => this.RaiseAndSetIfChanged(ref _host, value); }

        public int ServiceSecurePort { get => _serviceSecurePort; set => this.RaiseAndSetIfChanged(ref _serviceSecurePort, value); }

        public int ServiceUnsecuredPort { get => _serviceUnsecuredPort; set => this.RaiseAndSetIfChanged(ref _serviceUnsecuredPort, value); }

        public string IdentityAuthorityUrl { get => _identityAuthorityUrl; set => this.RaiseAndSetIfChanged(ref _identityAuthorityUrl, value); }

        public string IdentityClientId { get => _identityClientId; set => this.RaiseAndSetIfChanged(ref _identityClientId, value); }

        public string IdentityClientSecret { get => _identityClientSecret; set => this.RaiseAndSetIfChanged(ref _identityClientSecret, value); }

        public bool Active { get => _active; set => this.RaiseAndSetIfChanged(ref _active, value); }

        public bool IsNew { get => _isNew; set => this.RaiseAndSetIfChanged(ref _isNew, value); }

        /// <summary>
        /// Gives the profile an identity of its own.
        /// </summary>
        public void NewGuid() => Guid = Guid.NewGuid();
    }
}
