/*
 * Extends the int-keyed MobileCredentialUserDTO provider with reading and updating settings,
 * reading status, listing and saving credential users, and starting or cancelling a
 * rebuild-and-sync run.
 */
using Sytaro.Client.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public interface IMobileCredentialProvider : IDynamicDataProvider<MobileCredentialUserDTO>
    {
        /// <summary>
        /// Both calls return a bare Task, so callers learn only whether the call completed or
        /// failed, not a result.
        /// </summary>
        Task RebuildAndSyncAsync();
        Task CancelSyncAsync();
        Task<MobileCredentialSettings> UpdateSettingsCommandAsync(MobileCredentialSettings settings);
        Task<MobileCredentialSettings> GetMobileCredentialSettingsAsync();
        Task<MobileCredentialStatus> GetMobileCredentialStatusAsync();
        Task<IEnumerable<MobileCredentialUserDTO>> GetAllCredentialUsersAsync();
        Task<MobileCredentialUserDTO> SaveMobileCredentialUserDtoAsync(MobileCredentialUserDTO mcu);
    }
}
