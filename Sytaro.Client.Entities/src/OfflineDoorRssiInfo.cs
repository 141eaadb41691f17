using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// An offline door a controller hears over Bluetooth.
    /// </summary>
    [DataContract]
    public class OfflineDoorRssiInfo : ReactiveObject
    {
        private int _doorId;
        private string _doorName;
        private int? _rssiPercentage;

        [DataMember]
        public int DoorId { get => _doorId; set => this.RaiseAndSetIfChanged(ref _doorId, value); }

        [DataMember]
        public string DoorName { get => _doorName; set => this.RaiseAndSetIfChanged(ref _doorName, value); }

        /// <summary>
        /// The signal strength the controller last heard the door with; null when it does not hear it.
        /// </summary>
        [DataMember]
        public int? RssiPercentage { get => _rssiPercentage; set => this.RaiseAndSetIfChanged(ref _rssiPercentage, value); }
    }
}
