using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public interface IClientStateProvider
    {
        /// <summary>
        /// Provides Server State, including lockdown, unlock and background operation state.
        /// </summary>
        ServerStateType LatestDetectedState { get; }

        /// <summary>
        /// Updates the server state.
        /// </summary>
        /// <param name="state"></param>
        void UpdateServerState(ServerStateType state);

        /// <summary>
        /// Gets or sets the selected organization id.
        /// </summary>
        Guid SelectedOrganizationGuid { get; set; }

        /// <summary>
        /// Selects an organization
        /// (life-time scoped object uses this to refresh relevant caches).
        /// </summary>
        /// <param name="org"></param>
        Task<System.Reactive.Unit> SelectOrganization(Organization org);

        /// <summary>
        /// Gets/sets whether or not to enable features required to control
        /// PACS peripherals, such as barriers and lights.
        /// </summary>
        bool EnableAdvancedDoorFeatures { get; set; }

        /// <summary>
        /// These feature switches and limits are all settable through the interface, so any holder
        /// of it can change them.
        /// </summary>
        bool EnableOrganizations { get; set; }
        int MaxOrganizations { get; set; }
        bool EnableAuditPullSchedules { get; set; }
        bool EnableDeviceActions { get; set; }
        bool EnableExtendedUnlockSchedules { get; set; }
        bool EnableWebAPI { get; set; }
        bool EnableRemoteManagement { get; set; }
        bool EnableDigitalId { get; set; }
        bool HasValidLicense { get; set; }
        /// <summary>
        /// The whole collection can be replaced through the setter. Handlers attached to the old
        /// instance's CollectionChanged do not see changes made on a new instance.
        /// </summary>
        ObservableCollection<LicensedFeature> LicensedFeatures { get; set; }
        void ClearAllCache();
        /// <summary>
        /// Yields only Unit. ClearAllCache above is its synchronous counterpart for emptying the
        /// cache.
        /// </summary>
        Task<System.Reactive.Unit> BuildCacheAsync();

        /// <summary>
        /// Updates the server license.
        /// </summary>
        Task<LicenseValidation> UpdateServerLicenseAsync();

        /// <summary>
        /// Updates the server license.
        /// </summary>
        LicenseValidation UpdateServerLicense();

        /// <summary>
        /// Sets the feature switches and limits from a server license: a feature is enabled only
        /// when the license is valid and grants it.
        /// </summary>
        void UpdateWithLicense(LicenseValidation license);
    }
}
