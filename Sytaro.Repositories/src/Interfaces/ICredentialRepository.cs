/*
 * Declares the Credential data operations on top of IRemovableDataEventRepository<Credential>.
 * Single credentials are looked up by id, by external id or by byte-array crypto values. The first
 * region holds privilege lookups starting from a credential; the second holds reverse lookups from
 * a door or door groups to their privileges and credentials. Batch forms take many credential ids
 * in one call. Many queries have a twin taking a caller-supplied CommonModelContext, but several
 * do not, so only the twinned members can be made to share one context.
 */
using System.Collections.Generic;
using System.Linq;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Data.Contexts;

namespace Sytaro.Repositories.Interfaces
{
    /// <summary>
    /// Interface for access to "Credential" data
    /// </summary>
    public interface ICredentialRepository : IRemovableDataEventRepository<Credential>
    {
        IEnumerable<Credential> GetAllCredentials();
        IEnumerable<Credential> GetAllCredentials(CommonModelContext entityContext);
        IEnumerable<Credential> GetAllCredentialsForControllerProcessing();
        IEnumerable<Credential> GetAllCredentialsForControllerProcessing(CommonModelContext entityContext);
        /// <summary>
        /// Returns a sequence for one user id; GetUserCredentialByName adds a name but still
        /// returns a sequence rather than a single Credential.
        /// </summary>
        IEnumerable<Credential>GetUserCredentials(int userId);
        IEnumerable<Credential> GetUserCredentialByName(int userId, string name);
        IEnumerable<AccessProfile> GetAssignedAccessProfiles(int credentialId);
        /// <summary>
        /// AssignAccessProfile and RemoveAccessProfile take a credential id and an access profile
        /// id and return nothing; the resulting links are read through GetAssignedAccessProfiles.
        /// </summary>
        void AssignAccessProfile(int credentialId, int accessProfileId);
        void RemoveAccessProfile(int credentialId, int accessProfileId);
        /// <summary>
        /// Both crypto lookups take raw byte arrays rather than strings and return a single
        /// Credential.
        /// </summary>
        Credential GetCredentialByCryptoCredentialId(byte[] cryptoCredentialId);
        Credential GetCredentialByCryptoExternallyPrintedNumber(byte[] cryptoExternallyPrintedNumber);
        Credential GetCredentialByExternalId(string externalId);
        Credential GetCredentialGraph(int credentialId);
        IEnumerable<Credential> GetPendingCredentials();

        #region CredentialCredentialsIncludingAssociatedDoorsAndDoorGroups

        /// <summary>
        /// Covers four privilege types: door and door-group privileges held by the credential
        /// itself, and door and door-group privileges on its assigned access profiles.
        /// includeChildren appears only on the first two.
        /// </summary>
        IEnumerable<CredentialDoorPrivilege> GetAssignedCredentialDoorPrivileges(CommonModelContext entityContext, int credentialId, bool includeChildren);
        IEnumerable<CredentialDoorPrivilege> GetAssignedCredentialDoorPrivileges(int credentialId, bool includeChildren);
        IEnumerable<CredentialDoorGroupPrivilege> GetAssignedCredentialDoorGroupPrivileges(CommonModelContext entityContext, int credentialId, bool includeChildren);
        IEnumerable<CredentialDoorGroupPrivilege> GetAssignedCredentialDoorGroupPrivileges(int credentialId, bool includeChildren);
        /// <summary>
        /// Returns only a bool for one credential id, not the matching profiles.
        /// </summary>
        bool CheckForEmergencyResponderAccessProfile(CommonModelContext entityContext, int credentialId);
        bool CheckForEmergencyResponderAccessProfile(int credentialId);
        IEnumerable<AccessProfileDoorPrivilege> GetDoorPrivilegesForAllAssignedAccessProfiles(CommonModelContext entityContext, int credentialId);
        IEnumerable<AccessProfileDoorPrivilege> GetDoorPrivilegesForAllAssignedAccessProfiles(int credentialId);
        IEnumerable<AccessProfileDoorGroupPrivilege> GetDoorGroupPrivilegesForAllAssignedAccessProfiles(CommonModelContext entityContext, int credentialId);
        IEnumerable<AccessProfileDoorGroupPrivilege> GetDoorGroupPrivilegesForAllAssignedAccessProfiles(int credentialId);
        /// <summary>
        /// Has no context-free twin; the returned IQueryable can take further LINQ operators from
        /// the caller before it is enumerated against the passed context.
        /// </summary>
        IQueryable<Credential> GetIQueryable(CommonModelContext entityContext);

        #endregion

        #region DoorCredentialLookups
        
        /// <summary>
        /// Mirrors the region above: these start from one door or door group id and return
        /// privilege records for it.
        /// </summary>
        IEnumerable<CredentialDoorGroupPrivilege> GetAssignedCredentialDoorGroupPrivilegesByDoorGroup(CommonModelContext entityContext, int doorGroupId);
        IEnumerable<CredentialDoorGroupPrivilege> GetAssignedCredentialDoorGroupPrivilegesByDoorGroup(int doorGroupId);
        IEnumerable<CredentialDoorPrivilege> GetAssignedCredentialDoorPrivilegesByDoor(CommonModelContext entityContext, int doorId);
        IEnumerable<CredentialDoorPrivilege> GetAssignedCredentialDoorPrivilegesByDoor(int doorId);
        IEnumerable<AccessProfileDoorPrivilege> GetDoorPrivilegesForAllAssignedAccessProfilesByDoor(int doorId);
        IEnumerable<AccessProfileDoorGroupPrivilege> GetDoorGroupPrivilegesForAllAssignedAccessProfilesByDoor(int doorId);
        /// <summary>
        /// Door forms take a single id and door-group forms take a sequence of ids; the
        /// FromAccessProfiles variants are the access-profile counterparts of the two forms just
        /// above them.
        /// </summary>
        IEnumerable<Credential> GetCredentialsForDoor(int doorId);
        IEnumerable<Credential> GetCredentialsForDoorGroups(IEnumerable<int> doorGroupIds);
        IEnumerable<Credential> GetCredentialsForDoorGroups(CommonModelContext entityContext, IEnumerable<int> doorGroupIds);
        IEnumerable<Credential> GetCredentialsForDoorFromAccessProfiles(int doorId);
        IEnumerable<Credential> GetCredentialsForDoorGroupsFromAccessProfiles(IEnumerable<int> doorGroupIds);
        IEnumerable<Credential> GetCredentialsForDoorGroupsFromAccessProfiles(CommonModelContext entityContext, IEnumerable<int> doorGroupIds);
        
        #endregion

        /// <summary>
        /// Both return ids only, not Credential entities, for one time schedule id or one access
        /// profile id.
        /// </summary>
        IEnumerable<int> GetCredentialIdsWithAssignedTimeSchedule(int timeScheduleId);
        IEnumerable<int> GetCredentialIdsWithAssignedAccessProfile(int accessProfileId);
        /// <summary>
        /// Takes a user id rather than a credential id, and has a context-free twin below.
        /// </summary>
        void RemoveAllUserCredentials(CommonModelContext entityContext, int userId);
        void RemoveAllUserCredentials(int userId);
        IEnumerable<Credential> GetCredentialsWithUser();

        #region Batch methods

        /// <summary>
        /// Each batch method takes a whole sequence of credential ids in one call and returns a
        /// Dictionary with int keys whose values are sequences of one privilege type. They are the
        /// many-id counterparts of the single-credential lookups in the first region.
        /// </summary>
        Dictionary<int, IEnumerable<CredentialDoorPrivilege>> GetAllCredentialDoorPrivilegesBatch(IEnumerable<int> credentialIds);
        Dictionary<int, IEnumerable<CredentialDoorPrivilege>> GetAllCredentialDoorPrivilegesBatch(CommonModelContext entityContext, IEnumerable<int> credentialIds);
        Dictionary<int, IEnumerable<CredentialDoorGroupPrivilege>> GetAllCredentialDoorGroupPrivilegesBatch(IEnumerable<int> credentialIds);
        Dictionary<int, IEnumerable<CredentialDoorGroupPrivilege>> GetAllCredentialDoorGroupPrivilegesBatch(CommonModelContext entityContext, IEnumerable<int> credentialIds);
        Dictionary<int, IEnumerable<AccessProfileDoorPrivilege>> GetAllAccessProfileDoorPrivilegesBatch(IEnumerable<int> credentialIds);
        Dictionary<int, IEnumerable<AccessProfileDoorPrivilege>> GetAllAccessProfileDoorPrivilegesBatch(CommonModelContext entityContext, IEnumerable<int> credentialIds);
        Dictionary<int, IEnumerable<AccessProfileDoorGroupPrivilege>> GetAllAccessProfileDoorGroupPrivilegesBatch(IEnumerable<int> credentialIds);
        Dictionary<int, IEnumerable<AccessProfileDoorGroupPrivilege>> GetAllAccessProfileDoorGroupPrivilegesBatch(CommonModelContext entityContext, IEnumerable<int> credentialIds);
        
        #endregion
    }
}
