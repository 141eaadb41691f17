using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// An offline door a controller hears over Bluetooth, with the signal strength it heard.
    /// </summary>
    [DataContract]
    public class OfflineDoorRssiInfo
    {
        [DataMember]
        public int DoorId { get; set; }

        [DataMember]
        public string DoorName { get; set; }

        /// <summary>
        /// The signal strength the controller last heard the door with; null when it does not hear it.
        /// </summary>
        [DataMember]
        public int? RssiPercentage { get; set; }
    }
}
