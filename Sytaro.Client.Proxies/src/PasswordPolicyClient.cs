/*
 * Implements IPasswordPolicyService by forwarding its read and save calls to Channel from
 * OperatorUserClientBase, passing PasswordPolicySettings through unchanged.
 */
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.ServiceModel;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Sytaro.Client.Proxies
{    
    public class PasswordPolicyClient : OperatorUserClientBase<IPasswordPolicyService>, IPasswordPolicyService
    {
        public PasswordPolicyClient(Binding binding, EndpointAddress address, ISecurityTokenProvider securityTokenProvider)
            : base(binding, address, securityTokenProvider)
        {
        }

        public PasswordPolicySettings GetPasswordPolicy()
        {
            return Channel.GetPasswordPolicy();
        }

        /// <summary>
        /// The save reports its outcome as the bool from Channel, and this method adds no check of
        /// its own.
        /// </summary>
        public bool SavePasswordPolicy(PasswordPolicySettings settings)
        {
            return Channel.SavePasswordPolicy(settings);
        }
    }
}
