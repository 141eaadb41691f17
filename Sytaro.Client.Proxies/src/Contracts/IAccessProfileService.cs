using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Client.Contracts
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
    public interface IAccessProfileService : IServiceContract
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
