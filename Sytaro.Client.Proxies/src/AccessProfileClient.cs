/*
 * Implements IAccessProfileService by handing each call's arguments unchanged to Channel, which
 * comes from OperatorUserClientBase, and returning the result exactly as received. Nothing is
 * cached, validated or caught here, so any exception raised by Channel reaches the caller
 * directly. The constructor passes the binding, endpoint address and security token provider
 * straight to the base class.
 */
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.ServiceModel;
using Sytaro.Security.Identity;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Sytaro.Client.Proxies
{
    public class AccessProfileClient : OperatorUserClientBase<IAccessProfileService>, IAccessProfileService
    {
        public AccessProfileClient(Binding binding, EndpointAddress address, ISecurityTokenProvider securityTokenProvider)
            : base(binding, address, securityTokenProvider)
        {
        }

        public IEnumerable<AccessProfile> GetAccessProfiles()
        {
            return Channel.GetAccessProfiles();
        }        

        public IEnumerable<AccessProfile> GetAccessProfilesWithPrivileges()
        {
            return Channel.GetAccessProfilesWithPrivileges();
        }

        public AccessProfile SaveAccessProfile(AccessProfile accessProfile)
        {
            return Channel.SaveAccessProfile(accessProfile);
        }

        public void RemoveAccessProfile(int accessProfileId)
        {
            Channel.RemoveAccessProfile(accessProfileId);
        }

        /// <summary>
        /// Takes and returns the IPrivilegeItem interface rather than a concrete type, so the
        /// object that comes back is whatever Channel produces.
        /// </summary>
        public IPrivilegeItem SavePrivilege(IPrivilegeItem privilege)
        {
            return Channel.SavePrivilege(privilege);
        }

		public void RemoveDoorPrivilege(int privilegeId)
        {
            Channel.RemoveDoorPrivilege(privilegeId);
        }

		public void RemoveDoorGroupPrivilege(int privilegeId)
        {
            Channel.RemoveDoorGroupPrivilege(privilegeId);
        }
    }
}
