using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// A controller that heard a door's Bluetooth address, with the signal strength it heard.
    /// </summary>
    [DataContract]
    public class ControllerBleScanInfo : ReactiveObject
    {
        private int _controllerId;
        private int _rssiPercentage;

        [DataMember]
        public int ControllerId { get => _controllerId; set => this.RaiseAndSetIfChanged(ref _controllerId, value); }

        [DataMember]
        public int RssiPercentage { get => _rssiPercentage; set => this.RaiseAndSetIfChanged(ref _rssiPercentage, value); }
    }
}
