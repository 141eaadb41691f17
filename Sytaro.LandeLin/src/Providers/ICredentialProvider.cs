/*
 * Declares credential access in which the dynamic-data cache holds CredentialDTO items, while
 * single-item reads return the full Credential, found by id or by encrypted card identifiers.
 * Further calls manage access profiles, door and door-group privileges, card write and wipe
 * reporting, card update building, blacklisting, saved advanced filters and filter result sets.
 */
using DynamicData;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    /// <summary>
    /// Provides a way to access <see cref="Credential"/> data.
    /// </summary>
    public interface ICredentialProvider :
        IDynamicDataProvider<CredentialDTO>,
        IDisposable
    {
        Credential GetCredential(int credentialId);

        Task<Credential> GetCredentialAsync(int credentialId);

        Task<Credential> GetCredentialGraphAsync(int credentialId);

        /// <summary>
        /// The lookups by cryptoCredentialId and by cryptoExternallyPrintedNumber take raw byte
        /// arrays, the same pair that AssignCryptoCredentialId accepts for a credential id.
        /// </summary>
        Credential GetCredentialByCryptoCredentialId(byte[] cryptoCredentialId);

        Task<Credential> GetCredentialByCryptoCredentialIdAsync(byte[] cryptoCredentialId);

        Credential GetCredentialByCryptoExternallyPrintedNumber(byte[] cryptoExternallyPrintedNumber);

        Task<Credential> GetCredentialByCryptoExternallyPrintedNumberAsync(byte[] cryptoExternallyPrintedNumber);

        void AssignAccessProfileToCredential(int credentialId, int accessProfileId);

        IEnumerable<AccessProfile> GetAssignedAccessProfiles(int credentialId);
        Task<IEnumerable<AccessProfile>> GetAssignedAccessProfilesAsync(int credentialId);
        IEnumerable<CredentialDTO> GetCredentialList(int userId);
        Task<IEnumerable<CredentialDTO>> GetCredentialListAsync(int userId);
        void RemoveAccessProfileFromCredential(int credentialId, int accessProfileId);
        Task RemoveAccessProfileFromCredentialAsync(int credentialId, int accessProfileId);
        void RemoveCredential(int credentialId);
        Task<GenericSaveEventArgs> SaveCredentialAsync(Credential credential);
        GenericSaveEventArgs SaveCredential(Credential credential);
        /// <summary>
        /// Takes both encrypted identifiers in one call and returns a Credential, so the caller has
        /// the resulting object without a separate read.
        /// </summary>
        Credential AssignCryptoCredentialId(int credentialId,
            byte[] cryptoCredentialId,
            byte[] cryptoExternallyPrintedNumber);

        Task<IEnumerable<IPrivilegeItem>> GetDirectPrivilegesAsync(int credentialId);
        Task<IEnumerable<DoorAccessAuditDTO>> GetAllDoorAccessForUserAsync(int userId);
        IEnumerable<DoorAccessAuditDTO> GetAllDoorAccessForUser(int userId);
        IEnumerable<IPrivilegeItem> GetAllPrivileges(int credentialId);
        Task<IEnumerable<IPrivilegeItem>> GetAllPrivilegesAsync(int credentialId);
        Task<int> GetPrivilegeUsageCountAsync(int credentialId);
        Task<IEnumerable<CredentialAccessAuditDTO>> GetAllCredentialsForDoorAsync(int doorId);
        /// <summary>
        /// Door and door-group privileges are added through one IPrivilegeItem call but removed by
        /// privilege id through two separate calls, one for each privilege kind.
        /// </summary>
        Task<GenericSaveEventArgs> SavePrivilegeAsync(IPrivilegeItem addedPrivilage);
        Task RemoveCredentialDoorGroupPrivilegeFromCredentialAsync(int privilegeId);
        Task RemoveCredentialDoorPrivilegeFromCredentialAsync(int privilegeId);
        /// <summary>
        /// Card write and wipe are reported by credential id only, and neither call returns data.
        /// </summary>
        Task CredentialWrittenToCardAsync(int credentialId);
        Task CredentialWipedFromCardAsync(int credentialId);
        [Obsolete]
        Task<Models.Card.Card> BuildCardAsync(int credentialId);
        /// <summary>
        /// BuildCardAsync above is marked Obsolete; this call takes the same credential id but
        /// returns CardUpdates instead of a Card model.
        /// </summary>
        Task<CardUpdates> BuildCardUpdatesAsync(int credentialId);
        Task<Credential> BlacklistCredentialAsync(int credentialId);

        IObservable<List<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>> GetSavedAdvancedCredentialFiltersAsync();
        Task<IEnumerable<CredentialDTO>> GetCredentialsUsingFiltersAsync(AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> parentFilterGroup);
        Task<IEnumerable<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>> SaveAdvancedCredentialFilterAsync(AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> filterGroup);
        Task RemoveSavedAdvancedUserFilter(AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> itemAsFilterGroup);
        /// <summary>
        /// Synchronous mapping from a full Credential to the CredentialDTO form that the cache
        /// holds.
        /// </summary>
        CredentialDTO MapCredentialToDTO(Credential credential);
        Task<bool> SetAdminForSwitchTechCredentialAsync(int credentialId);
        Task<bool> RemoveAdminForSwitchTechCredentialAsync(int credentialId);
        /// <summary>
        /// Filter results are passed in as bare ids; ClearFilterResults is the counterpart and
        /// takes no arguments.
        /// </summary>
        void SetFilterResults(IEnumerable<int> ids);
        void ClearFilterResults();
        /// <summary>
        /// Resolves a batch of ids in one call and returns names keyed by credential id.
        /// </summary>
        Task<Dictionary<int, string>> GetCredentialNamesAsync(IEnumerable<int> credentialIds);
    }
}
