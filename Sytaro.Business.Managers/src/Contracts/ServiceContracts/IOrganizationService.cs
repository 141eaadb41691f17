using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Business.Entities;
using Sytaro.Core;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface IOrganizationService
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
        Dictionary<Guid, string> GetOrgNameCache();

        [OperationContract]
        void RemoveOrganization(Guid organizationGuid);

        [OperationContract(Name = "RemoveOrganizationWithFullDelete")]
        void RemoveOrganization(Guid organizationGuid, bool fullDelete);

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
        List<Guid> GetAssignedOrganizationGuids(int operatorId);

        [OperationContract]
        GenericResult AddToOrganization(int operatorUserId, Guid organizationGuid);

        [OperationContract]
        GenericResult RemoveFromOrganization(int operatorUserId, Guid organizationGuid);
    }
}
