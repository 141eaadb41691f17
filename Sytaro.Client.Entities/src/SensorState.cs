using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity SensorState: the same data members under the same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class SensorState : ReactiveObject
    {
        private bool _dPS;
        private bool _rEX;
        private bool _enclosure;
        private bool _alert;
        private int _alertCode;

        [DataMember]
        public bool DPS { get => _dPS; set => this.RaiseAndSetIfChanged(ref _dPS, value); }

        [DataMember]
        public bool REX { get => _rEX; set => this.RaiseAndSetIfChanged(ref _rEX, value); }

        [DataMember]
        public bool Enclosure { get => _enclosure; set => this.RaiseAndSetIfChanged(ref _enclosure, value); }

        [DataMember]
        public bool Alert { get => _alert; set => this.RaiseAndSetIfChanged(ref _alert, value); }

        [DataMember]
        public int AlertCode { get => _alertCode; set => this.RaiseAndSetIfChanged(ref _alertCode, value); }
    }
}
