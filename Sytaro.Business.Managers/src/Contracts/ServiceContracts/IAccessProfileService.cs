using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Business.Entities;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    /// <summary>
    /// The IPrivilegeItem values cross as one of these types.
    /// </summary>
    [ServiceContract]
    [ServiceKnownType(typeof(AccessProfileDoorPrivilege))]
    [ServiceKnownType(typeof(AccessProfileDoorGroupPrivilege))]
    [ServiceKnownType(typeof(CredentialDoorPrivilege))]
    [ServiceKnownType(typeof(CredentialDoorGroupPrivilege))]
    [ServiceKnownType(typeof(PrivilegeItem))]
    public interface IAccessProfileService
    {
        [OperationContract]
        IEnumerable<AccessProfile> GetAccessProfiles();

        [OperationContract]
        IEnumerable<AccessProfile> GetAccessProfilesWithPrivileges();

        [OperationContract]
        AccessProfile SaveAccessProfile(AccessProfile accessProfile);

        [OperationContract]
        void RemoveAccessProfile(int accessProfileId);

        [OperationContract]
        IPrivilegeItem SavePrivilege(IPrivilegeItem privilege);

        [OperationContract]
        void RemoveDoorPrivilege(int privilegeId);

        [OperationContract]
        void RemoveDoorGroupPrivilege(int privilegeId);
    }
}
