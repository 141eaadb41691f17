using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums.AdvancedFilter;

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
    public interface ICredentialService : IServiceContract
    {
        [OperationContract]
        void AssignAccessProfile(int credentialId, int accessProfileId);

        [OperationContract]
        void RemoveAccessProfile(int credentialId, int accessProfileId);

        [OperationContract]
        void DeactivateAllUserCredentials(int userId);

        [OperationContract]
        IEnumerable<AccessProfile> GetAssignedAccessProfiles(int credentialId);

        [OperationContract]
        IEnumerable<IPrivilegeItem> GetDirectPrivileges(int credentialId);

        [OperationContract]
        Credential GetCredential(int credentialId);

        [OperationContract]
        Credential GetCredentialByCryptoCredentialId(byte[] cryptoCredentialId);

        [OperationContract]
        Credential GetCredentialByCryptoExternallyPrintedNumber(byte[] cryptoExternallyPrintedNumber);

        [OperationContract]
        Credential GetCredentialGraph(int credentialId);

        [OperationContract]
        IEnumerable<CredentialDTO> GetUserCredentials(int userId);

        [OperationContract]
        void RemoveCredential(int credentialId);

        [OperationContract]
        Credential UpdateCredential(Credential credential);

        [OperationContract]
        Credential AssignCryptoCredentialId(int credentialId, byte[] cryptoCredentialId, byte[] cryptoExternallyPrintedNumber);

        [OperationContract]
        IEnumerable<IPrivilegeItem> GetAllPrivileges(int credentialId);

        [OperationContract]
        IEnumerable<CredentialAccessAuditDTO> GetAllCredentialsForDoor(int doorId);

        [OperationContract]
        IEnumerable<DoorAccessAuditDTO> GetAllDoorAccessForUser(int userId);

        [OperationContract]
        IPrivilegeItem SavePrivilege(IPrivilegeItem privilege);

        [OperationContract]
        CredentialDoorPrivilege UpdateCredentialDoorPrivilege(CredentialDoorPrivilege doorPrivilage);

        [OperationContract]
        CredentialDoorGroupPrivilege UpdateCredentialDoorGroupPrivilege(CredentialDoorGroupPrivilege doorGroupPrivilage);

        [OperationContract]
        void RemoveDoorGroupPrivilege(int privilegeId);

        [OperationContract]
        void RemoveDoorPrivilege(int privilegeId);

        [OperationContract]
        void CredentialWrittenToCard(int credentialId);

        [OperationContract]
        void CredentialWipedFromCard(int credentialId);

        [OperationContract]
        Credential BlacklistCredential(int credentialId);

        [OperationContract]
        IEnumerable<CredentialDTO> GetAllCredentials();

        [OperationContract]
        IEnumerable<CredentialDTO> GetCredentialsUsingFilters(AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> filterGroup);

        [OperationContract]
        bool SetAdminForSwitchTechCredential(int credentialId, bool enable);
    }
}
