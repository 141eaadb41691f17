/*
 * Holds a beacon count and the UTC time of the last beacon.
 */
using System;

namespace Sytaro.Communication.Common.Server.Beacon
{
    public class BeaconMessageTracker
    {
        public int beaconCounter { get; set; } = 0;
        public DateTime lastBeaconTimeUTC { get; set; }
    }
}
