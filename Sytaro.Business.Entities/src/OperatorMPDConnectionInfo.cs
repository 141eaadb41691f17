/*
 * Plain connection settings for a controller and an operator MPD: com code, key code, network
 * address and port, plus proxy options for the MPD.
 */
using Sytaro.Core;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;

namespace Sytaro.Business.Entities
{
    public class ControllerConnectionInfo
    {
        public int ControllerId { get; set; }
        public string ComCode { get; set; }
        public string KeyCode { get; set; }
        public string NetworkACSAddress { get; set; }
        public int NetworkControllerPort { get; set; }
    }

    public class OperatorMPDConnectionInfo
    {
		public int OperatorMPDId { get; set; }       
        public string ComCode { get; set; }
        public string KeyCode { get; set; }
        public string NetworkACSAddress { get; set; }
        public int NetworkMPDPort { get; set; }

        public string ProxyInstallationId { get; set; }
        public string ProxyNamingConvention { get; set; }
        public bool ProxyIsDynamic { get; set; }
        /// <summary>
        /// An int array that stays null until assigned, in whatever order the caller stored.
        /// </summary>
        public int[] ProxyPreferredProxies { get; set; }
    }
}
