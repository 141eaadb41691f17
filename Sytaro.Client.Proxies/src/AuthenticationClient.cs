/*
 * Implements IAuthenticationService with a single method that passes the user name and password
 * unchanged to Channel from OperatorUserClientBase and returns its OperatorUser, with no checks or
 * transformation of the credentials here.
 */
using Sytaro.Client.Contracts;
using Sytaro.Core.Contracts;
using Sytaro.Core.ServiceModel;
using Sytaro.Security.Identity;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Sytaro.Client.Proxies
{    
    public class AuthenticationClient : OperatorUserClientBase<IAuthenticationService>, IAuthenticationService
    {
        public AuthenticationClient(Binding binding, EndpointAddress address, Sytaro.Core.ServiceModel.ISecurityTokenProvider securityTokenProvider)
            : base(binding, address, securityTokenProvider)
        {
        }

        /// <summary>
        /// Authenticate with the web service using user given username and password.
        /// </summary>
        public OperatorUser Authenticate(string userName, string password)
        {
            // Whatever Channel produces for rejected credentials, whether null or an exception,
            // reaches the caller unaltered.
            return Channel.Authenticate(userName, password);
        }
    }
}
