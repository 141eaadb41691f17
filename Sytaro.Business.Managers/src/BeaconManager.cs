/*
 * Serves beacon operations as a per-call WCF service. Each method first demands a claim permission
 * on the "beacons" resource, then passes straight through to the beacon communication manager.
 * Listing pending beacons needs the "read" operation; the two address-allow calls need "update".
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Security.Permissions;
using System.ServiceModel;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Communication.Common.Server.Beacon;
using Sytaro.Communication.Logging;
using Sytaro.Core.Common;
using Sytaro.Security;

namespace Sytaro.Business.Managers
{
    [Export(typeof(IBeaconService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = false)]
    public class BeaconManager : ManagerBase, IBeaconService
    {
        [Import]
        private IBeaconCommunicationManager _beaconCommunicationManager;

        public BeaconManager()
        {

        }
        /// <summary>
        /// Lets a caller supply the communication manager directly instead of relying on the MEF
        /// import.
        /// </summary>
        public BeaconManager(IBeaconCommunicationManager beaconManager)
        {
            _beaconCommunicationManager = beaconManager;
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "beacons", Operation = "read")]
        public IEnumerable<BeaconInfo> GetPendingBeaconInfos()
        {
            return _beaconCommunicationManager.GetPendingBeaconInfos();
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "beacons", Operation = "update")]
        public void AllowResponseForAddress(string address)
        {
            _beaconCommunicationManager.AllowResponseForAddress(address);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "beacons", Operation = "update")]
        public void AllowSendIdentifyForAddress(string address)
        {
            _beaconCommunicationManager.AllowSendIdentifyForAddress(address);
        }
    }
}
