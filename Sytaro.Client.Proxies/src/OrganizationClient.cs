/*
 * Implements IOrganizationService by forwarding every call to Channel from OperatorUserClientBase
 * and returning its result unchanged. Organizations are keyed by Guid and operators by integer id.
 * Changes to assignments report back through a GenericResult instead of returning nothing.
 */
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.ServiceModel;
using Sytaro.Security.Identity;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Sytaro.Client.Proxies
{
    public class OrganizationClient : OperatorUserClientBase<IOrganizationService>, IOrganizationService
    {
        public OrganizationClient(Binding binding, EndpointAddress address, ISecurityTokenProvider tokenProvider)
            : base(binding, address, tokenProvider)
        {
        }

        /// <summary>
        /// GetOrganizationByGuid and GetOrganization take the same Guid argument, and each forwards
        /// directly to the Channel operation of the same name; this class treats them identically
        /// apart from which operation it invokes.
        /// </summary>
        public Organization GetOrganizationByGuid(Guid organizationGuid)
        {
            return Channel.GetOrganizationByGuid(organizationGuid);
        }

        public Organization GetOrganization(Guid organizationGuid)
        {
            return Channel.GetOrganization(organizationGuid);
        }

        public IEnumerable<Organization> GetOrganizations()
        {
            return Channel.GetOrganizations();
        }

        public IEnumerable<SimpleGuidKeyValuePair> GetOrganizationsAsKeyValuePair()
        {
            return Channel.GetOrganizationsAsKeyValuePair();
        }

        public void RemoveOrganization(Guid organizationGuid)
        {
            Channel.RemoveOrganization(organizationGuid);
        }

        public Organization UpdateOrganization(Organization organization)
        {
            return Channel.UpdateOrganization(organization);
        }

        public Organization GetMasterOrganization()
        {
            return Channel.GetMasterOrganization();
        }

        /// <summary>
        /// Takes no operator id, unlike GetAssignedOrganizations, so which operator is meant is not
        /// decided in this class.
        /// </summary>
        public IEnumerable<Organization> GetCurrentOperatorsAssignedOrganizations()
        {
            return Channel.GetCurrentOperatorsAssignedOrganizations();
        }

        public IEnumerable<Organization> GetAssignedOrganizations(int operatorUserId)
        {
            return Channel.GetAssignedOrganizations(operatorUserId);
        }

        public IEnumerable<Organization> GetDirectAssignedOrganizations(int operatorUserId)
        {
            return Channel.GetDirectAssignedOrganizations(operatorUserId);
        }

        /// <summary>
        /// The GenericResult from Channel is returned without being checked, so a failed assignment
        /// shows up only in that result or as an exception.
        /// </summary>
        public GenericResult AddToOrganization(int operatorUserId, Guid organizationGuid)
        {
            return Channel.AddToOrganization(operatorUserId, organizationGuid);
        }

        public GenericResult RemoveFromOrganization(int operatorUserId, Guid organizationGuid)
        {
            return Channel.RemoveFromOrganization(operatorUserId, organizationGuid);
        }
    }

}
