using System;
using System.Linq;
using System.Security.Claims;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Akavache;
using ReactiveUI;
using Splat;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using Sytaro.Core.Contracts;
using Sytaro.Core.ServiceModel;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support.NavigationEnums;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin
{
    /// <summary>
    /// Registers the client with Splat: the WCF clients of the server's services, built for the
    /// active connection profile, the providers, the shell as the application's screen, the
    /// login, dialog and token services, the view models that are resolved by type and the views.
    /// </summary>
    public class AppBootstrapper
    {
        /// <summary>
        /// The folder of the client's caches (connection profiles, dashboard tiles, saved login).
        /// </summary>
        public const string ApplicationName = "QuaviViaClient";

        public AppBootstrapper(IMutableDependencyResolver resolver)
        {
            BlobCache.ApplicationName = ApplicationName;

            resolver.RegisterConstant(new ServiceFactory(), typeof(IServiceFactory));

            var clientConfigurationProvider = new ClientConfigurationProvider();
            // On the first start no profile is saved yet: the one in the application settings
            // becomes the active one.
            if (clientConfigurationProvider.ActiveConfiguration == null)
            {
                clientConfigurationProvider.SaveClientConfiguration(clientConfigurationProvider.GetClientConfigurationFromAppConfig().First()).Wait();
            }
            resolver.RegisterConstant(clientConfigurationProvider, typeof(IClientConfigurationProvider));

            RegisterServiceClients(resolver, clientConfigurationProvider.ActiveConfiguration);

            resolver.RegisterConstant(new TokenEventManager(), typeof(ITokenEventManager));
            resolver.RegisterLazySingleton(() => new ClientStateProvider(), typeof(IClientStateProvider));
            resolver.RegisterLazySingleton(() => new ServerStatusProvider(), typeof(IServerStatusProvider));
            resolver.RegisterLazySingleton(() => new LicenseProvider(), typeof(ILicenseProvider));
            resolver.RegisterLazySingleton(() => new DashboardTileReferenceProvider(), typeof(DashboardTileReferenceProvider));
            resolver.RegisterLazySingleton(() => new OrganizationProvider(), typeof(IOrganizationProvider));
            resolver.RegisterLazySingleton(() => new DoorProvider(), typeof(IDoorProvider));
            resolver.RegisterLazySingleton(() => new DoorStateProvider(), typeof(IDoorStateProvider));
            resolver.RegisterLazySingleton(() => new DoorTemplateProvider(), typeof(IDoorTemplateProvider));
            resolver.RegisterLazySingleton(() => new DoorGroupProvider(), typeof(IDoorGroupProvider));
            resolver.RegisterLazySingleton(() => new LocationProvider(), typeof(ILocationProvider));
            resolver.RegisterLazySingleton(() => new UserProvider(Locator.Current.GetService<IServiceFactory>()), typeof(IUserProvider));
            resolver.RegisterLazySingleton(() => new UserGroupProvider(), typeof(IUserGroupProvider));
            resolver.RegisterLazySingleton(() => new CredentialProvider(), typeof(ICredentialProvider));
            resolver.RegisterLazySingleton(() => new MobileCredentialProvider(), typeof(IMobileCredentialProvider));
            resolver.RegisterLazySingleton(() => new USBDeviceManager(), typeof(IUSBDeviceManager));
            resolver.RegisterLazySingleton(() => new AccessProfileProvider(Locator.Current.GetService<IServiceFactory>()), typeof(IAccessProfileProvider));
            resolver.RegisterLazySingleton(() => new TimeScheduleProvider(), typeof(ITimeScheduleProvider));
            resolver.RegisterLazySingleton(() => new CalendarProvider(), typeof(ICalendarProvider));
            resolver.RegisterLazySingleton(() => new ControllerProvider(), typeof(IControllerProvider));
            resolver.RegisterLazySingleton(() => new FirmwareProvider(), typeof(IFirmwareProvider));
            resolver.RegisterLazySingleton(() => new OperatorProvider(), typeof(IOperatorProvider));
            resolver.RegisterLazySingleton(() => new OperatorRoleProvider(), typeof(IOperatorRoleProvider));
            resolver.RegisterLazySingleton(() => new OperatorMPDProvider(), typeof(IOperatorMPDProvider));
            resolver.RegisterLazySingleton(() => new PasswordPolicyProvider(), typeof(IPasswordPolicyProvider));
            resolver.RegisterLazySingleton(() => new SettingsProvider(), typeof(ISettingsProvider));
            resolver.RegisterLazySingleton(() => new ShareableDataSettingsProvider(), typeof(IShareableDataSettingsProvider));
            resolver.RegisterLazySingleton(() => new AuditLogProvider(), typeof(IAuditLogProvider));
            resolver.RegisterLazySingleton(() => new NotificationProvider(Locator.Current.GetService<IServiceFactory>()), typeof(INotificationProvider));
            resolver.RegisterLazySingleton(() => new NotificationEventProvider(), typeof(INotificationEventProvider));
            resolver.RegisterLazySingleton(() => new AssistanceButtonProvider(), typeof(IAssistanceButtonProvider));
            resolver.RegisterLazySingleton(() => new VideoIntegrationProvider(), typeof(IVideoIntegrationProvider));
            resolver.RegisterLazySingleton(() => new SystemScheduleProvider(), typeof(SystemScheduleProvider));
            resolver.RegisterLazySingleton(() => new BeaconProvider(), typeof(IBeaconProvider));

            Shell = new ShellViewModel();
            resolver.RegisterConstant(Shell, typeof(ShellViewModel));
            resolver.RegisterConstant(Shell, typeof(IScreen));

            resolver.RegisterConstant(new CustomDialogManager(), typeof(ICustomDialogManager));
            // Registers the signed-in principal and its IPermissionService at each sign-in.
            resolver.RegisterConstant(new IdentityServerLoginService(resolver, Shell), typeof(ILoginService));

            resolver.Register(() => new ClientConfigurationViewModel(Shell), typeof(IClientConfigurationViewModel));
            // The dashboard the login opens, for the principal the login registered.
            resolver.Register(() => new DashboardViewModel(Shell, Locator.Current.GetService<ClaimsPrincipal>()), typeof(IDashboardViewModel));

            // The sections of the dashboard, each under its section's name (ShellViewModel.NavigateToSection).
            RegisterSection(resolver, NavigateSectionReference.Doors, () => new ManageDoorsDynamicViewModel(Shell));
            RegisterSection(resolver, NavigateSectionReference.DoorGroups, () => new ManageDoorGroupsViewModel(Shell));
            RegisterSection(resolver, NavigateSectionReference.Calendars, () => new ManageCalendarsViewModel(Shell));
            RegisterSection(resolver, NavigateSectionReference.AccessProfiles, () => new ManageAccessProfilesViewModel(Shell));
            RegisterSection(resolver, NavigateSectionReference.Controllers, () => new ManageControllersDynamicViewModel(Shell));
            RegisterSection(resolver, NavigateSectionReference.Firmware, () => new ManageFirmwaresViewModel(Shell));
            RegisterSection(resolver, NavigateSectionReference.MPDs, () => new ManageOperatorMPDsDynamicViewModel(Shell));
            RegisterSection(resolver, NavigateSectionReference.Organizations, () => new ManageOrganizationViewModel(Shell));
            RegisterSection(resolver, NavigateSectionReference.Settings, () => new EditSettingsViewModel(Shell));
            RegisterSection(resolver, NavigateSectionReference.TimeSchedules, () => new ManageTimeSchedulesViewModel(Shell));
            RegisterSection(resolver, NavigateSectionReference.Operators, () => new ManageOperatorsViewModel(Shell));
            RegisterSection(resolver, NavigateSectionReference.OperatorRoles, () => new ManageOperatorRolesViewModel(Shell));
            RegisterSection(resolver, NavigateSectionReference.Notifications, () => new ManageNotificationsDynamicViewModel(Shell));
            RegisterSection(resolver, NavigateSectionReference.AssistanceButtons, () => new ManageAssistanceButtonsViewModel(Shell));
            RegisterSection(resolver, NavigateSectionReference.SystemSchedules, () => new ManageSystemSchedulesViewModel(Shell));
            RegisterSection(resolver, NavigateSectionReference.Users, () => new ManageUsersDynamicViewModel(Shell));
            RegisterSection(resolver, NavigateSectionReference.UserGroups, () => new ManageUserGroupsViewModel(Shell));
            RegisterSection(resolver, NavigateSectionReference.Credentials, () => new ManageCredentialsDynamicViewModel(Shell));
            RegisterSection(resolver, NavigateSectionReference.MobileCredentials, () => new ManageMobileCredentialsDynamicViewModel(Shell));
            RegisterSection(resolver, NavigateSectionReference.CloudSettings, () => new CloudSettingsViewModel(Shell));
            RegisterSection(resolver, NavigateSectionReference.Logs, () => new ManageLogsViewModel(Shell));
        }

        /// <summary>
        /// The application's screen.
        /// </summary>
        public ShellViewModel Shell { get; }

        /// <summary>
        /// Every view of this assembly for the view model it shows: the views are views for a
        /// view model's interface (or class), which is what the view locator looks up.
        /// </summary>
        public static void RegisterViews(IMutableDependencyResolver resolver)
        {
            foreach (var type in typeof(AppBootstrapper).Assembly.GetTypes().Where(t => !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null))
            {
                foreach (var viewFor in type.GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IViewFor<>)))
                {
                    resolver.Register(() => Activator.CreateInstance(type), viewFor);
                }
            }
        }

        private static void RegisterSection(IMutableDependencyResolver resolver, NavigateSectionReference section, Func<IRoutableViewModel> viewModel)
        {
            resolver.Register(viewModel, typeof(IRoutableViewModel), section.ToString());
        }

        /// <summary>
        /// One client a call (the providers close it after use). The status and password policy
        /// services are open on the unsecured port with the plain binding and read no token; every
        /// other service is on the secure port and gets the signed-in operator's token.
        /// </summary>
        private static void RegisterServiceClients(IMutableDependencyResolver resolver, ClientConfiguration configuration)
        {
            var tokenProvider = new SecurityTokenProvider();

            EndpointAddress Secure(string route) => new EndpointAddress(new UriBuilder("https", configuration.Host, configuration.ServiceSecurePort, route).Uri);
            EndpointAddress Unsecured(string route) => new EndpointAddress(new UriBuilder("http", configuration.Host, configuration.ServiceUnsecuredPort, route).Uri);
            Binding SecureBinding() => ServiceConfigurationHelper.CreateSecureBinding();
            Binding PlainBinding() => ServiceConfigurationHelper.CreateBinding();

            resolver.Register(() => new ServerStatusClient(PlainBinding(), Unsecured(Constants.ServiceRoutes.ServerStatus)), typeof(IServerStatusService));
            resolver.Register(() => new PasswordPolicyClient(PlainBinding(), Unsecured(Constants.ServiceRoutes.PasswordPolicy), null), typeof(IPasswordPolicyService));

            resolver.Register(() => new AccessProfileClient(SecureBinding(), Secure(Constants.ServiceRoutes.AccessProfile), tokenProvider), typeof(IAccessProfileService));
            resolver.Register(() => new ApplicationConfigurationClient(SecureBinding(), Secure(Constants.ServiceRoutes.ApplicationConfiguration), tokenProvider), typeof(IApplicationConfigurationService));
            resolver.Register(() => new AssistanceButtonClient(SecureBinding(), Secure(Constants.ServiceRoutes.AssistanceButton), tokenProvider), typeof(IAssistanceButtonService));
            resolver.Register(() => new AuditLogClient(SecureBinding(), Secure(Constants.ServiceRoutes.AuditLog), tokenProvider), typeof(IAuditLogService));
            resolver.Register(() => new AuthenticationClient(SecureBinding(), Secure(Constants.ServiceRoutes.Authentication), tokenProvider), typeof(IAuthenticationService));
            resolver.Register(() => new BeaconClient(SecureBinding(), Secure(Constants.ServiceRoutes.Beacon), tokenProvider), typeof(IBeaconService));
            resolver.Register(() => new CalendarClient(SecureBinding(), Secure(Constants.ServiceRoutes.Calendar), tokenProvider), typeof(ICalendarService));
            resolver.Register(() => new CardClient(SecureBinding(), Secure(Constants.ServiceRoutes.Card), tokenProvider), typeof(ICardService));
            resolver.Register(() => new ControllerClient(SecureBinding(), Secure(Constants.ServiceRoutes.Controller), tokenProvider), typeof(IControllerService));
            resolver.Register(() => new CredentialClient(SecureBinding(), Secure(Constants.ServiceRoutes.Credential), tokenProvider), typeof(ICredentialService));
            resolver.Register(() => new DoorClient(SecureBinding(), Secure(Constants.ServiceRoutes.Door), tokenProvider), typeof(IDoorService));
            resolver.Register(() => new DoorGroupClient(SecureBinding(), Secure(Constants.ServiceRoutes.DoorGroup), tokenProvider), typeof(IDoorGroupService));
            resolver.Register(() => new DoorStateClient(SecureBinding(), Secure(Constants.ServiceRoutes.DoorState), tokenProvider), typeof(IDoorStateService));
            resolver.Register(() => new FirmwareClient(SecureBinding(), Secure(Constants.ServiceRoutes.Firmware), tokenProvider), typeof(IFirmwareService));
            resolver.Register(() => new LicenseClient(SecureBinding(), Secure(Constants.ServiceRoutes.License), tokenProvider), typeof(ILicenseService));
            resolver.Register(() => new LocationClient(SecureBinding(), Secure(Constants.ServiceRoutes.Location), tokenProvider), typeof(ILocationService));
            resolver.Register(() => new MobileCredentialClient(SecureBinding(), Secure(Constants.ServiceRoutes.MobileCredential), tokenProvider), typeof(ISytaroCloudService));
            resolver.Register(() => new NotificationClient(SecureBinding(), Secure(Constants.ServiceRoutes.Notification), tokenProvider), typeof(INotificationService));
            resolver.Register(() => new OperatorClient(SecureBinding(), Secure(Constants.ServiceRoutes.Operator), tokenProvider), typeof(IOperatorService));
            resolver.Register(() => new OperatorMPDClient(SecureBinding(), Secure(Constants.ServiceRoutes.OperatorMPD), tokenProvider), typeof(IOperatorMPDService));
            resolver.Register(() => new OperatorMPDCommunicationClient(SecureBinding(), Secure(Constants.ServiceRoutes.OperatorMPDCommunication), tokenProvider), typeof(IOperatorMPDCommunicationService));
            resolver.Register(() => new OrganizationClient(SecureBinding(), Secure(Constants.ServiceRoutes.Organization), tokenProvider), typeof(IOrganizationService));
            resolver.Register(() => new SystemScheduleClient(SecureBinding(), Secure(Constants.ServiceRoutes.SystemSchedule), tokenProvider), typeof(ISystemScheduleService));
            resolver.Register(() => new TimeScheduleClient(SecureBinding(), Secure(Constants.ServiceRoutes.TimeSchedule), tokenProvider), typeof(ITimeScheduleService));
            resolver.Register(() => new UserClient(SecureBinding(), Secure(Constants.ServiceRoutes.User), tokenProvider), typeof(IUserService));
            resolver.Register(() => new UserGroupClient(SecureBinding(), Secure(Constants.ServiceRoutes.UserGroup), tokenProvider), typeof(IUserGroupService));
            resolver.Register(() => new VideoIntegrationClient(SecureBinding(), Secure(Constants.ServiceRoutes.VideoIntegration), tokenProvider), typeof(IVideoIntegrationService));
        }
    }
}
