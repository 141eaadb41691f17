using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Client.Entities;
using Sytaro.Core;
using Sytaro.Core.Contracts;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface IOrganizationService : IServiceContract
    {
        [OperationContract]
        Organization GetOrganizationByGuid(Guid organizationGuid);

        [OperationContract]
        Organization GetOrganization(Guid organizationGuid);

        [OperationContract]
        IEnumerable<Organization> GetOrganizations();

        [OperationContract]
        IEnumerable<SimpleGuidKeyValuePair> GetOrganizationsAsKeyValuePair();

        [OperationContract]
        void RemoveOrganization(Guid organizationGuid);

        [OperationContract]
        Organization UpdateOrganization(Organization organization);

        [OperationContract]
        Organization GetMasterOrganization();

        [OperationContract]
        IEnumerable<Organization> GetCurrentOperatorsAssignedOrganizations();

        [OperationContract]
        IEnumerable<Organization> GetAssignedOrganizations(int operatorUserId);

        [OperationContract]
        IEnumerable<Organization> GetDirectAssignedOrganizations(int operatorUserId);

        [OperationContract]
        GenericResult AddToOrganization(int operatorUserId, Guid organizationGuid);

        [OperationContract]
        GenericResult RemoveFromOrganization(int operatorUserId, Guid organizationGuid);
    }
}
