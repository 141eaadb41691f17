using Sytaro.Communication.MibeVik.Models;
using Sytaro.Core.Enums;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sytaro.Communication.MibeVik
{
    public enum PingResponse
    {
        SUCCESS,
        UNREACHABLE_HOST,
        INVALID_CREDENTIALS
    }

    public interface ISytaroCloudApiService
    {
        /// <summary>
        /// Controls whether the live notification connection may be opened.
        /// </summary>
        void SetAllowNotificationConnect(bool allow);
        /// <summary>
        /// Receives both the old and new configuration, so an implementation can react to what
        /// changed.
        /// </summary>
        Task UpdateSettingsAsync(ISytaroCloudConfiguration oldConfig, ISytaroCloudConfiguration newConfig);
        Task<PingResponse> PingAsync();
        Task ConfigureAsync(AcsViewModelWrite acsViewModelWrite);
        /// <summary>
        /// Returns the credential ids reserved for this system. Using an id not in this set can
        /// cause CREDENTIAL_ID_NOT_RESERVED_BY_ACS.
        /// </summary>
        Task<AcsCredentialReservationsViewModel> GetCredentialIdsAsync();
        Task<bool> SetDoorsAsync(List<AcsDoorViewModel> doors);
        /// <summary>
        /// Full replacement of the user set. Returns the credentials the cloud rejected.
        /// </summary>
        Task<List<BadCredentialViewModel>> SetUsersAsync(List<AcsUserViewModel> users);
        /// <summary>
        /// Incremental counterpart of SetUsersAsync. Returns rejected credentials in the same way.
        /// </summary>
        Task<List<BadCredentialViewModel>> PatchUsersAsync(AcsUsersPatchViewModel usersPatch);
        Task<AcsLockDataTotalViewModel> GetLockDataTotalAsync();
        /// <summary>
        /// Fetches at most count entries, 50 by default.
        /// </summary>
        Task<AcsLockDataListViewModel> GetLockDatasAsync(int count = 50);
        /// <summary>
        /// Deletes entries up to and including the given id, then returns the remaining total.
        /// Process a page first, then delete through its last id.
        /// </summary>
        Task<AcsLockDataTotalViewModel> DeleteLockDataBeforeAndIncludingIdAsync(string lockDataId);
        Task<bool> SendUserNotification(AcsUserNotificationViewModel acsUserNotificationViewModel);
        /// <summary>
        /// Stream of live notifications. PENDING_LOCK_DATA signals that GetLockDatasAsync has new
        /// data.
        /// </summary>
        IObservable<AcsNotification> GetNotificationObservable();
        /// <summary>
        /// Registers with the Switch Tech provider, or confirms an existing registration, before
        /// any external calls are made.
        /// </summary>
        Task<ResultDetails> EnsureSwitchTechRegistrationAsync();
        Task<ResultDetails> SetExternalDoorsAsync(IEnumerable<AcsDoorViewModel> acsDoors);
        Task<List<AcsExternalCredentialViewModel>> GetExternalCredentials(ExternalSystemType systemType);
        Task<AcsExternalCredentialViewModel> GetExternalCredential(ExternalSystemType systemType, int credentialId);

        /// <summary>
        /// Notify the SytaroCloud that certain credentials have been updated.
        /// Also signals the SytaroCloud that the ACS has completed its initial sync against the switch tech reservation gateway.
        /// If this is not done properly, subsequent SetExternalAccessDataAsync calls will fail and prevent other operations
        /// from being executed.
        /// </summary>
        /// <param name="externalCredentials">(Possibly empty) array of credentials</param>
        /// <returns></returns>
        Task<ResultDetails> SetExternalCredentials(IEnumerable<AcsExternalCredentialViewModel> externalCredentials);

        Task<ResultDetails> SetExternalAccessDataAsync(AcsAccessDataViewModel accessData);
        Task<IEnumerable<AcsExternalDeviceMetadataViewModel>> GetActiveDeviceMetadataList(ExternalSystemType systemType);
        /// <summary>
        /// lastKnownGetDateUnix is a Unix time, so only events after that point are returned.
        /// </summary>
        Task<ExternalEventsContainer> GetLatestExternalEvents(ExternalSystemType systemType, ulong lastKnownGetDateUnix);
        Task<ResultDetails> SetExternalBlocklist(IEnumerable<AcsExternalBlockListViewModel> blocklist);
    }
}
