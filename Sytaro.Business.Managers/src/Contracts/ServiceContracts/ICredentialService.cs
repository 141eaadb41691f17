using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums.AdvancedFilter;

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
    public interface ICredentialService
    {
        [OperationContract]
        IEnumerable<CredentialDTO> GetUserCredentials(int userId);

        [OperationContract]
        IEnumerable<CredentialDTO> GetUserCredentialsInternal(int userId);

        [OperationContract]
        IEnumerable<Credential> GetUserCredentialByName(int userId, string name);

        [OperationContract]
        Credential GetCredential(int credentialId);

        [OperationContract]
        Credential GetCredentialInternal(int credentialId);

        [OperationContract]
        Credential GetCredentialGraph(int credentialId);

        [OperationContract]
        Credential GetCredentialByExternalId(string externalId);

        [OperationContract]
        Credential GetCredentialByCryptoCredentialId(byte[] cryptoCredentialId);

        [OperationContract]
        Credential GetCredentialByCryptoExternallyPrintedNumber(byte[] cryptoExternallyPrintedNumber);

        [OperationContract]
        IEnumerable<Credential> GetCredentials();

        [OperationContract]
        IEnumerable<Credential> GetPendingCredentials();

        [OperationContract]
        IEnumerable<CredentialDTO> GetAllCredentials();

        [OperationContract]
        IEnumerable<CredentialDTO> GetCredentialsUsingFilters(AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> filterGroup);

        [OperationContract]
        Credential UpdateCredential(Credential credential);

        [OperationContract]
        Credential UpdateCredentialInternal(Credential credential);

        [OperationContract]
        Credential AssignCryptoCredentialId(int credentialId, byte[] cryptoCredentialId, byte[] cryptoExternallyPrintedNumber);

        [OperationContract]
        void UpdateCredentialRevalidationDate(int credentialId, DateTime newRevalidationDate);

        [OperationContract]
        void SetCredentialHasChanges(int credentialId, bool hasChanges, bool useSilentUpdate);

        [OperationContract]
        void SetBlacklistOnUserCredentials(int userId, bool blacklist);

        [OperationContract]
        Credential BlacklistCredential(int credentialId);

        [OperationContract]
        void RemoveCredential(int credentialId);

        [OperationContract]
        void DeactivateAllUserCredentials(int userId);

        [OperationContract]
        void ReactivateAllUserCredentials(int userId);

        [OperationContract]
        IEnumerable<AccessProfile> GetAssignedAccessProfiles(int credentialId);

        [OperationContract]
        void AssignAccessProfile(int credentialId, int accessProfileId);

        [OperationContract]
        void RemoveAccessProfile(int credentialId, int accessProfileId);

        [OperationContract]
        IEnumerable<CredentialDoorPrivilege> GetAssignedCredentialDoorPrivileges(int credentialId, bool includeChildren);

        [OperationContract]
        IEnumerable<CredentialDoorGroupPrivilege> GetAssignedCredentialDoorGroupPrivileges(int credentialId, bool includeChildren);

        [OperationContract]
        IEnumerable<IPrivilegeItem> GetDirectPrivileges(int credentialId);

        [OperationContract]
        IEnumerable<int> GetDirectPrivilegeDoorIds(int credentialId);

        [OperationContract]
        IEnumerable<IPrivilegeItem> GetDirectPrivilegesForDoor(int doorId);

        [OperationContract]
        IEnumerable<IPrivilegeItem> GetAllPrivileges(int credentialId);

        [OperationContract]
        IEnumerable<IPrivilegeItem> GetAllPrivilegesInternal(int credentialId);

        [OperationContract]
        IEnumerable<IPrivilegeItem> GetAllPrivilegesForDoor(int doorId);

        [OperationContract]
        IEnumerable<int> GetAllPrivilegeDoorIds(int credentialId);

        [OperationContract]
        IEnumerable<Credential> GetAllInferredCredentialsForDoor(int doorId);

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
        IEnumerable<CredentialAccessAuditDTO> GetAllCredentialsForDoor(int doorId);

        [OperationContract]
        IEnumerable<CredentialAccessAuditDTO> GetAllCredentialsForDoorGroup(int doorGroupId);

        [OperationContract]
        IEnumerable<int> GetAllActiveBlacklistedCredentialIdsForDoor(int doorId);

        [OperationContract]
        IEnumerable<DoorAccessAuditDTO> GetAllDoorAccessForUser(int userId);

        [OperationContract]
        void CredentialWrittenToCard(int credentialId);

        [OperationContract]
        void CredentialWipedFromCard(int credentialId);

        [OperationContract]
        IEnumerable<int> GetCredentialIdsWithAssignedTimeSchedule(int timeScheduleId);

        [OperationContract]
        IEnumerable<int> GetCredentialIdsWithAssignedAccessProfile(int accessProfileId);

        [OperationContract]
        bool SetAdminForSwitchTechCredential(int credentialId, bool enable);
    }
}
