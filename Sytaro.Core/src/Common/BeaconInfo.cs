/*
 * Mutable holder for a beacon's type, address and port, status, response and identify flags, and
 * MAC address; it has no logic.
 */
using Sytaro.Core.Enums;

namespace Sytaro.Core.Common
{
    public class BeaconInfo
    {
        public BeaconType BeaconType { get; set; }
        public string Address { get; set; }
        public int Port { get; set; }
        public BeaconStatus BeaconStatus { get; set; }
        public bool AllowResponse { get; set; }
        public bool SendIdentify { get; set; }
        public string MACAddress { get; set; }
    }
}
