/*
 * Holds the client's shared session state as observable properties: the last server state, the
 * selected organization, license validity, the licensed features list and the feature switches
 * derived from a license. License data comes from an ILicenseProvider, resolved on first use, into
 * HasValidLicense and LicensedFeatures. UpdateWithLicense separately turns a LicenseValidation
 * into the Enable flags and MaxOrganizations. BuildCacheAsync and ClearAllCache reach each data
 * provider through Splat's Locator: the first starts refreshes only for modules the current
 * principal may read, and the second clears all of them regardless of claims. Every setter goes
 * through RaiseAndSetIfChanged, so bound views are notified only when a value actually changes.
 */
using DynamicData;
using NodaTime;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.License;
using Sytaro.LandeLin.Identity;
using Sytaro.Security;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Sytaro.LandeLin.Providers
{
    public class ClientStateProvider : ReactiveObject, IClientStateProvider
    {
        /// <summary>
        /// Resolved from Splat the first time either license update method runs, and reused after
        /// that.
        /// </summary>
        private ILicenseProvider _licenseProvider;
        private ServerStateType _latestDetectedState;
        /// <summary>
        /// Starts on the all-organizations filter value, so nothing is narrowed until an
        /// organization is selected.
        /// </summary>
        private Guid _selectedOrganizationGuid = SytaroConstants.AllOrganizationFilterGuid;
        private bool _enableAdvancedDoorFeatures;
        private bool _enableOrganizations;
        private int _maxOrganizations;
        private bool _enableAuditPullSchedules;
        private bool _enableDeviceActions;
        private bool _enableExtendedUnlockSchedules;
        private bool _enableWebAPI;
        private bool _enableRemoteManagement;
        private bool _enableDigitalId;
        private bool _hasValidLicense;
        /// <summary>
        /// Null until the first license update. After that, the same instance is cleared and
        /// refilled, so existing bindings keep observing it.
        /// </summary>
        private ObservableCollection<LicensedFeature> _licensedFeatures;
        private IServiceFactory _serviceFactory;


        /// <summary>
        /// Changed through UpdateServerState, which writes a console line before setting it.
        /// </summary>
        public ServerStateType LatestDetectedState
        {
            get => _latestDetectedState;
            set => this.RaiseAndSetIfChanged(ref _latestDetectedState, value);
        }

        public Guid SelectedOrganizationGuid
        {
            get => _selectedOrganizationGuid;
            set => this.RaiseAndSetIfChanged(ref _selectedOrganizationGuid, value);
        }

        public bool EnableAdvancedDoorFeatures
        {
            get => _enableAdvancedDoorFeatures;
            set => this.RaiseAndSetIfChanged(ref _enableAdvancedDoorFeatures, value);
        }

        public bool EnableOrganizations
        {
            get => _enableOrganizations;
            set => this.RaiseAndSetIfChanged(ref _enableOrganizations, value);
        }

        /// <summary>
        /// Set by UpdateWithLicense, and falls back to 1 whenever the license lacks a usable
        /// organization count.
        /// </summary>
        public int MaxOrganizations
        {
            get => _maxOrganizations;
            set => this.RaiseAndSetIfChanged(ref _maxOrganizations, value);
        }

        public bool EnableAuditPullSchedules
        {
            get => _enableAuditPullSchedules;
            set => this.RaiseAndSetIfChanged(ref _enableAuditPullSchedules, value);
        }

        public bool EnableDeviceActions
        {
            get => _enableDeviceActions;
            set => this.RaiseAndSetIfChanged(ref _enableDeviceActions, value);
        }

        public bool EnableExtendedUnlockSchedules
        {
            get => _enableExtendedUnlockSchedules;
            set => this.RaiseAndSetIfChanged(ref _enableExtendedUnlockSchedules, value);
        }

        public bool EnableWebAPI
        {
            get => _enableWebAPI;
            set => this.RaiseAndSetIfChanged(ref _enableWebAPI, value);
        }

        public bool EnableRemoteManagement
        {
            get => _enableRemoteManagement;
            set => this.RaiseAndSetIfChanged(ref _enableRemoteManagement, value);
        }

        public bool EnableDigitalId
        {
            get => _enableDigitalId;
            set => this.RaiseAndSetIfChanged(ref _enableDigitalId, value);
        }

        public bool HasValidLicense
        {
            get => _hasValidLicense;
            set => this.RaiseAndSetIfChanged(ref _hasValidLicense, value);
        }

        public ObservableCollection<LicensedFeature> LicensedFeatures
        {
            get => _licensedFeatures;
            set => this.RaiseAndSetIfChanged(ref _licensedFeatures, value);
        }

        /// <summary>
        /// WhenAnyValue emits the current value on subscription, so the initial all-organizations
        /// value is logged once at construction and then again on each later change. The
        /// subscription is never disposed and lasts as long as this instance.
        /// </summary>
        public ClientStateProvider()
        {
            this
                .WhenAnyValue(x => x.SelectedOrganizationGuid)
                .WhereNotNull()
                .Subscribe(x =>
                {
                    this.Log().Info($"The selected org changed to {x} ");
                });
        }

        /// <summary>
        /// Compares against the field first so the console line is written only for a real change.
        /// The setter would suppress the notification on its own anyway.
        /// </summary>
        public void UpdateServerState(ServerStateType state)
        {
            if (state != _latestDetectedState)
            {
                Console.WriteLine("Server state changed to {0}", state.ToString());
                //Update state and the UI
                LatestDetectedState = state;
            }
        }

        /// <summary>
        /// Sets the Guid on a thread-pool thread, so the PropertyChanged notification and the
        /// logging subscription run there rather than on the caller's thread. A null org makes the
        /// returned task fault with a NullReferenceException.
        /// </summary>
        public Task<Unit> SelectOrganization(Organization org)
        {
            return Task.Run(() =>
            {
                SelectedOrganizationGuid = org.OrganizationGuid;
                return Unit.Default;
            });
        }

        /// <summary>
        ///     Rebuild Cache
        /// </summary>
        /// <returns></returns>
        public Task<Unit> BuildCacheAsync()
        {
            // All providers are resolved on the calling thread before the background work starts.
            // Each must be registered with Splat, because the later calls have no null check.
            // SystemScheduleProvider is looked up by its class, so it must be registered under
            // that type.
            var doorProvider = Locator.Current.GetService<IDoorProvider>();
            var userProvider = Locator.Current.GetService<IUserProvider>();
            var operatorRoleProvider = Locator.Current.GetService<IOperatorRoleProvider>();
            var operatorProvider = Locator.Current.GetService<IOperatorProvider>();
            var organizationProvider = Locator.Current.GetService<IOrganizationProvider>();
            var notificationProvider = Locator.Current.GetService<INotificationProvider>();
            var notificationEventProvider = Locator.Current.GetService<INotificationEventProvider>();
            var mobileCredentialProvider = Locator.Current.GetService<IMobileCredentialProvider>();
            var locationProvider = Locator.Current.GetService<ILocationProvider>();
            var doorGroupProvider = Locator.Current.GetService<IDoorGroupProvider>();
            var credentialProvider = Locator.Current.GetService<ICredentialProvider>();
            var auditLogProvider = Locator.Current.GetService<IAuditLogProvider>();
            var timeScheduleProvider = Locator.Current.GetService<ITimeScheduleProvider>();
            var calendarProvider = Locator.Current.GetService<ICalendarProvider>();
            var accessProfileProvider = Locator.Current.GetService<IAccessProfileProvider>();

            var systemScheduleProvider = Locator.Current.GetService<SystemScheduleProvider>();
            var doorTemplateProvider = Locator.Current.GetService<IDoorTemplateProvider>();


            // Each RefreshAsync is started without being awaited, so the returned task finishes
            // once all permitted refreshes have been launched, not when their data has arrived.
            return Task.Run(() =>
            {
                //Org
                organizationProvider.RefreshAsync();

                // Claims are read from the current principal when the task runs, so a principal
                // swapped in after the call is the one that decides.
                if (IdentityManager.Instance.CurrentPrincipal.HasClaim(x => x.Type == SytaroClaimTypes.ModuleClaims.DoorModuleRead.Type))
                {
                    // Door read access also governs the location and door group refreshes further
                    // down.
                    doorProvider.RefreshAsync();
                    doorTemplateProvider.RefreshAsync();
                }

                if (IdentityManager.Instance.CurrentPrincipal.HasClaim(x => x.Type == SytaroClaimTypes.ModuleClaims.UserModuleRead.Type))
                {
                    userProvider.RefreshAsync();
                }

                if (IdentityManager.Instance.CurrentPrincipal.HasClaim(x => x.Type == SytaroClaimTypes.ModuleClaims.OperatorModuleRead.Type))
                {
                    operatorProvider.RefreshAsync();
                }
                if (IdentityManager.Instance.CurrentPrincipal.HasClaim(x => x.Type == SytaroClaimTypes.ModuleClaims.OperatorModuleRead.Type))
                {
                    operatorRoleProvider.RefreshAsync();
                }

                if (IdentityManager.Instance.CurrentPrincipal.HasClaim(x => x.Type == SytaroClaimTypes.ModuleClaims.CredentialModuleRead.Type))
                {
                    mobileCredentialProvider.RefreshAsync();
                    credentialProvider.RefreshAsync();
                }

                // Settings read access covers notifications, notification events and system
                // schedules together.
                if (IdentityManager.Instance.CurrentPrincipal.HasClaim(x => x.Type == SytaroClaimTypes.ModuleClaims.SettingsManagementModuleRead.Type))
                {
                    notificationProvider.RefreshAsync();
                    notificationEventProvider.RefreshAsync();

                    systemScheduleProvider.RefreshAsync();
                }

                if (IdentityManager.Instance.CurrentPrincipal.HasClaim(x => x.Type == SytaroClaimTypes.ModuleClaims.TimeScheduleModuleRead.Type))
                {
                    timeScheduleProvider.RefreshAsync();
                }

                if (IdentityManager.Instance.CurrentPrincipal.HasClaim(x =>
                    x.Type == SytaroClaimTypes.ModuleClaims.CalendarModuleRead.Type))
                {
                    calendarProvider.RefreshAsync();
                }
                if (IdentityManager.Instance.CurrentPrincipal.HasClaim(x =>
                    x.Type == SytaroClaimTypes.ModuleClaims.AccessProfileModuleRead.Type))
                {
                    accessProfileProvider.RefreshAsync();
                }

                if (IdentityManager.Instance.CurrentPrincipal.HasClaim(x =>
                    x.Type == SytaroClaimTypes.ModuleClaims.DoorModuleRead.Type))
                {
                    locationProvider.RefreshAsync();
                }
                if (IdentityManager.Instance.CurrentPrincipal.HasClaim(x =>
                    x.Type == SytaroClaimTypes.ModuleClaims.DoorModuleRead.Type))
                {
                    doorGroupProvider.RefreshAsync();
                }
                if (IdentityManager.Instance.CurrentPrincipal.HasClaim(x =>
                    x.Type == SytaroClaimTypes.ModuleClaims.LogModuleRead.Type))
                {
                    auditLogProvider.RefreshAsync();
                }


                return Unit.Default;
            });
        }

        /// <summary>
        /// Clears each of the seventeen providers regardless of the principal's claims. This is the
        /// counterpart to the claim-filtered BuildCacheAsync. Every service must be registered, or
        /// the matching ClearCache call throws a NullReferenceException.
        /// </summary>
        public void ClearAllCache()
        {
            var doorProvider = Locator.Current.GetService<IDoorProvider>();
            var userProvider = Locator.Current.GetService<IUserProvider>();
            var operatorRoleProvider = Locator.Current.GetService<IOperatorRoleProvider>();
            var operatorProvider = Locator.Current.GetService<IOperatorProvider>();
            var organizationProvider = Locator.Current.GetService<IOrganizationProvider>();
            var notificationProvider = Locator.Current.GetService<INotificationProvider>();
            var notificationEventProvider = Locator.Current.GetService<INotificationEventProvider>();
            var mobileCredentialProvider = Locator.Current.GetService<IMobileCredentialProvider>();
            var locationProvider = Locator.Current.GetService<ILocationProvider>();
            var doorGroupProvider = Locator.Current.GetService<IDoorGroupProvider>();
            var credentialProvider = Locator.Current.GetService<ICredentialProvider>();
            var auditLogProvider = Locator.Current.GetService<IAuditLogProvider>();
            var timeScheduleProvider = Locator.Current.GetService<ITimeScheduleProvider>();
            var calendarProvider = Locator.Current.GetService<ICalendarProvider>();
            var accessProfileProvider = Locator.Current.GetService<IAccessProfileProvider>();
            var systemScheduleProvider = Locator.Current.GetService<SystemScheduleProvider>();
            var doorTemplateProvider = Locator.Current.GetService<IDoorTemplateProvider>();

            doorProvider.ClearCache();
            userProvider.ClearCache();
            operatorProvider.ClearCache();
            operatorRoleProvider.ClearCache();
            organizationProvider.ClearCache();
            notificationProvider.ClearCache();
            notificationEventProvider.ClearCache();
            mobileCredentialProvider.ClearCache();
            locationProvider.ClearCache();
            doorGroupProvider.ClearCache();
            credentialProvider.ClearCache();
            auditLogProvider.ClearCache();
            timeScheduleProvider.ClearCache();
            calendarProvider.ClearCache();
            accessProfileProvider.ClearCache();
            systemScheduleProvider.ClearCache();
            doorTemplateProvider.ClearCache();
        }

        /// <summary>
        /// Fetches the server license and mirrors it into HasValidLicense and LicensedFeatures. The
        /// Enable flags and MaxOrganizations are left untouched here and change only through
        /// UpdateWithLicense. The LicenseValidation is returned as received, including null.
        /// </summary>
        public async Task<LicenseValidation> UpdateServerLicenseAsync()
        {
            if(_licenseProvider == null)
            {
                _licenseProvider = Locator.Current.GetService<ILicenseProvider>();
            }

            var license = await _licenseProvider.GetServerLicenseAsync();
            // A null license and a license whose IsValid is not true both give false.
            this.HasValidLicense = license?.IsValid == true;



            // Creating the collection once and clearing it afterwards keeps the instance that
            // views are bound to. Replacing it would raise a property change instead of collection
            // changes.
            if (this.LicensedFeatures == null)
            {
                this.LicensedFeatures = new ObservableCollection<LicensedFeature>();
            }
            else
            {
                this.LicensedFeatures.Clear();
            }

            if (license?.LicensedFeatures != null)
            {
                // DynamicData's list extension adds each feature of the enumerable, in order.
                this.LicensedFeatures.Add(license.LicensedFeatures);
            }

            

            return license;
        }

        /// <summary>
        /// Blocking counterpart of UpdateServerLicenseAsync with the same steps; it calls
        /// GetServerLicense instead of awaiting.
        /// </summary>
        public LicenseValidation UpdateServerLicense()
        {
            if (_licenseProvider == null)
            {
                _licenseProvider = Locator.Current.GetService<ILicenseProvider>();
            }

            var license = _licenseProvider.GetServerLicense();
            this.HasValidLicense = license?.IsValid == true;
            if (this.LicensedFeatures == null)
            {
                this.LicensedFeatures = new ObservableCollection<LicensedFeature>();
            }
            else
            {
                this.LicensedFeatures.Clear();
            }

            if (license?.LicensedFeatures != null)
            {
                this.LicensedFeatures.Add(license.LicensedFeatures);
            }

            return license;
        }

        /// <summary>
        /// Only a valid license grants features. A switch is on when its feature's value is "true" in
        /// any case, as the server reads its own switches. The organization feature's value is the
        /// number of organizations allowed, one (the master organization) without it, so
        /// organizations are enabled only when more than one is allowed.
        /// </summary>
        public void UpdateWithLicense(LicenseValidation license)
        {
            // An invalid license is treated like one with no features, so every switch ends up off
            // and MaxOrganizations falls back to 1. ToList reads the features once, so the
            // repeated lookups below work on that copy.
            var features = license?.IsValid == true && license.LicensedFeatures != null
                ? license.LicensedFeatures.ToList()
                : new List<LicensedFeature>();

            // Matches the key exactly and the value case-insensitively: "True" or "TRUE" grant the
            // feature, while "1" or "yes" do not. With duplicate keys, any entry set to true
            // grants it.
            bool IsGranted(string key) =>
                features.Any(x => x.Key == key && string.Equals(x.Value, "true", StringComparison.OrdinalIgnoreCase));

            // If several entries share this key, FirstOrDefault picks the first one.
            var organizations = features.FirstOrDefault(x => x.Key == LicenseFeatureKeys.OrganizationModule);
            // Example: value "5" gives 5 with organizations on, while "1", "abc" or no entry give
            // 1 with organizations off. A value of 0 or a negative number parses and is kept,
            // which also leaves organizations off.
            MaxOrganizations = organizations != null && int.TryParse(organizations.Value, out var maxOrganizations) ? maxOrganizations : 1;
            EnableOrganizations = MaxOrganizations > 1;
            EnableAdvancedDoorFeatures = IsGranted(LicenseFeatureKeys.AdvancedDoorFeatures);
            EnableAuditPullSchedules = IsGranted(LicenseFeatureKeys.AuditPullSchedules);
            EnableDeviceActions = IsGranted(LicenseFeatureKeys.DeviceActions);
            EnableExtendedUnlockSchedules = IsGranted(LicenseFeatureKeys.ExtendedUnlockSchedules);
            EnableWebAPI = IsGranted(LicenseFeatureKeys.WebAPI);
            EnableRemoteManagement = IsGranted(LicenseFeatureKeys.RemoteManagement);
            EnableDigitalId = IsGranted(LicenseFeatureKeys.DigitalId);
        }
    }
}
