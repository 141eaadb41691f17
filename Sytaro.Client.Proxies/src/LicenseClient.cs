/*
 * Implements ILicenseService by forwarding to Channel from OperatorUserClientBase; both methods
 * return a LicenseValidation as received.
 */
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.ServiceModel;
using Sytaro.Security.Identity;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Sytaro.Client.Proxies
{    
    public class LicenseClient : OperatorUserClientBase<ILicenseService>, ILicenseService
    {
        public LicenseClient(Binding binding, EndpointAddress address, ISecurityTokenProvider securityTokenProvider)
            : base(binding, address, securityTokenProvider)
        {
        }

        public LicenseValidation GetServerLicense()
        {
            return Channel.GetServerLicense();
        }

        /// <summary>
        /// The license file bytes go to Channel whole, with no size, null or content check here.
        /// </summary>
        public LicenseValidation ProcessLicense(byte[] file)
        {
            return Channel.ProcessLicense(file);
        }
    }
}
