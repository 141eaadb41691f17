/*
 * Contract the beacon server uses to ask whether it may respond to or identify a controller, to
 * open either permission for an address, and to subscribe to beacon changes.
 */
using Google.Protobuf;
using Sytaro.Communication.Common.Server.Cache;
using Sytaro.Core.Common;
using System;
using System.Collections.Generic;

namespace Sytaro.Communication.Common.Server.Beacon
{
    public interface IBeaconCommunicationManager
    {
        bool CanSendResponseTo(BeaconInfo beaconInfo);

        bool CanSendIdentifyTo(BeaconInfo beaconInfo, bool clear = true);

        IEnumerable<BeaconInfo> GetPendingBeaconInfos();

        /// <summary>
        /// BeaconServer's constructor passes a callback here that sends an identify message when
        /// CanSendIdentifyTo agrees.
        /// </summary>
        IDisposable Watch(Action<BeaconInfo> onChange);

        void AllowResponseForAddress(string address);

        void AllowSendIdentifyForAddress(string address);
    }
}
