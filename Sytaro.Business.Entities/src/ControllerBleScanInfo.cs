using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// A controller that heard a door's Bluetooth address, with the signal strength it heard.
    /// </summary>
    [DataContract]
    public class ControllerBleScanInfo
    {
        [DataMember]
        public int ControllerId { get; set; }

        [DataMember]
        public int RssiPercentage { get; set; }
    }
}
