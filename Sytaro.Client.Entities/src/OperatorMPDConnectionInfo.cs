using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity OperatorMPDConnectionInfo: the same data members under the
    /// same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class OperatorMPDConnectionInfo : ReactiveObject
    {
        private int _operatorMPDId;
        private string _comCode;
        private string _keyCode;
        private string _networkACSAddress;
        private int _networkMPDPort;
        private string _proxyInstallationId;
        private string _proxyNamingConvention;
        private bool _proxyIsDynamic;
        private int[] _proxyPreferredProxies;

        [DataMember]
        public int OperatorMPDId { get => _operatorMPDId; set => this.RaiseAndSetIfChanged(ref _operatorMPDId, value); }

        [DataMember]
        public string ComCode { get => _comCode; set => this.RaiseAndSetIfChanged(ref _comCode, value); }

        [DataMember]
        public string KeyCode { get => _keyCode; set => this.RaiseAndSetIfChanged(ref _keyCode, value); }

        [DataMember]
        public string NetworkACSAddress { get => _networkACSAddress; set => this.RaiseAndSetIfChanged(ref _networkACSAddress, value); }

        [DataMember]
        public int NetworkMPDPort { get => _networkMPDPort; set => this.RaiseAndSetIfChanged(ref _networkMPDPort, value); }

        [DataMember]
        public string ProxyInstallationId { get => _proxyInstallationId; set => this.RaiseAndSetIfChanged(ref _proxyInstallationId, value); }

        [DataMember]
        public string ProxyNamingConvention { get => _proxyNamingConvention; set => this.RaiseAndSetIfChanged(ref _proxyNamingConvention, value); }

        [DataMember]
        public bool ProxyIsDynamic { get => _proxyIsDynamic; set => this.RaiseAndSetIfChanged(ref _proxyIsDynamic, value); }

        [DataMember]
        public int[] ProxyPreferredProxies { get => _proxyPreferredProxies; set => this.RaiseAndSetIfChanged(ref _proxyPreferredProxies, value); }
    }
}
