/*
 * Implements IBeaconService by forwarding its four calls to Channel from OperatorUserClientBase;
 * two return BeaconInfo sequences and two send a single address string and return nothing.
 */
using Sytaro.Client.Contracts;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.ServiceModel;
using Sytaro.Security.Identity;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Sytaro.Client.Proxies
{
    public class BeaconClient : OperatorUserClientBase<IBeaconService>, IBeaconService
    {
        public BeaconClient(Binding binding, EndpointAddress address, ISecurityTokenProvider securityTokenProvider)
            : base(binding, address, securityTokenProvider)
        {
        }

        public IEnumerable<BeaconInfo> GetPendingBeaconInfos()
        {
            return Channel.GetPendingBeaconInfos();
        }

        public IEnumerable<BeaconInfo> GetReBeaconInfos()
        {
            return Channel.GetReBeaconInfos();
        }

        /// <summary>
        /// The address string is forwarded without trimming, a format check or a null check, since
        /// none of these is done here.
        /// </summary>
        public void AllowResponseForAddress( string address)
        {
            Channel.AllowResponseForAddress(address);
        }

        public void AllowSendIdentifyForAddress( string address)
        {
            Channel.AllowSendIdentifyForAddress(address);
        }
    }
}
