using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity ControllerConnectionInfo: the same data members under the
    /// same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class ControllerConnectionInfo : ReactiveObject
    {
        private int _controllerId;
        private string _comCode;
        private string _keyCode;
        private string _networkACSAddress;
        private int _networkControllerPort;

        [DataMember]
        public int ControllerId { get => _controllerId; set => this.RaiseAndSetIfChanged(ref _controllerId, value); }

        [DataMember]
        public string ComCode { get => _comCode; set => this.RaiseAndSetIfChanged(ref _comCode, value); }

        [DataMember]
        public string KeyCode { get => _keyCode; set => this.RaiseAndSetIfChanged(ref _keyCode, value); }

        [DataMember]
        public string NetworkACSAddress { get => _networkACSAddress; set => this.RaiseAndSetIfChanged(ref _networkACSAddress, value); }

        [DataMember]
        public int NetworkControllerPort { get => _networkControllerPort; set => this.RaiseAndSetIfChanged(ref _networkControllerPort, value); }
    }
}
