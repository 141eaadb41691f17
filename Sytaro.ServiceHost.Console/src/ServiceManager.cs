/*
 * Starts and stops the WCF hosts of the server in two stages. StartServices first builds and opens
 * the unsecured server status host, then raises StartupServiceStarted. Only if that returns true,
 * or has no handler, does it build and open the application hosts and raise
 * ApplicationServicesStarted. Hosts come from the ServiceHostFactory and are kept with a display
 * name in two lists, which StopServices walks in reverse stage order. A host that could not be
 * built is kept as null and skipped by both start and stop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Core.Common;
using Serilog;

namespace Sytaro.ServiceHost
{
    public class ServiceManager
    {
        ServiceHostFactory _serviceHostFactory;
        /// <summary>
        /// Each entry pairs a log description with its host; list order is the order of starting.
        /// </summary>
        List<Tuple<string, System.ServiceModel.ServiceHost>> _startupServices;
        List<Tuple<string, System.ServiceModel.ServiceHost>> _applicationServices;

        /// <summary>
        /// With several handlers attached, a multicast Func returns only the last handler's result,
        /// and that alone decides whether the second stage runs.
        /// </summary>
        public event Func<bool> StartupServiceStarted;
        public event Action ApplicationServicesStarted;

        public ServiceManager(ServiceHostFactory serviceHostFactory)
        {
            _serviceHostFactory = serviceHostFactory;
            _applicationServices = new List<Tuple<string, System.ServiceModel.ServiceHost>>();
            _startupServices = new List<Tuple<string, System.ServiceModel.ServiceHost>>();
        }

        public void StartServices()
        {
            LoadStartupServices();
            foreach (var service in _startupServices)
            {
                StartService(service);
            }

            // When the handler returns false, the application hosts are neither built nor opened,
            // and ApplicationServicesStarted is not raised.
            if (!RaiseEvent(StartupServiceStarted))
            {
                return;
            }

            // Application hosts are built only here, after the startup stage passed, so their
            // exports are resolved at this point rather than in the constructor.
            LoadApplicationServices();
            foreach (var service in _applicationServices)
            {
                StartService(service);
            }

            RaiseEvent(ApplicationServicesStarted);
        }

        /// <summary>
        /// Application hosts close before the startup hosts they followed. A list that was never
        /// filled leaves its loop empty, so stopping after a declined start closes only the status
        /// host.
        /// </summary>
        public void StopServices()
        {
            foreach (var service in _applicationServices)
            {
                StopService(service);
            }

            foreach (var service in _startupServices)
            {
                StopService(service);
            }
        }

        protected virtual void LoadStartupServices()
        {
            // Loading is skipped once the list has entries, so a second StartServices reopens the
            // same host objects rather than building new ones.
            if (_startupServices.Any()) return;
            // The status host is the only startup service and is built with the plain HTTP binding
            // and no identity configuration.
            _startupServices.Add(Tuple.Create("Server Status Manager", _serviceHostFactory.CreateServiceHost<IServerStatusService>("ServerStatusService")));
        }

        protected virtual void LoadApplicationServices()
        {
            if (_applicationServices.Any()) return;

            // Each call resolves an export and builds its host immediately; a failed build adds a
            // null entry rather than stopping the list.
            _applicationServices.Add(Tuple.Create("Door Manager", _serviceHostFactory.CreateSecureServiceHost<IDoorService>("DoorService")));
            _applicationServices.Add(Tuple.Create("User Manager", _serviceHostFactory.CreateSecureServiceHost<IUserService>("UserService")));
            _applicationServices.Add(Tuple.Create("User Group Manager", _serviceHostFactory.CreateSecureServiceHost<IUserGroupService>("UserGroupService")));

            _applicationServices.Add(Tuple.Create("Operator Manager", _serviceHostFactory.CreateSecureServiceHost<IOperatorService>("OperatorService")));
            _applicationServices.Add(Tuple.Create("Operator MPD Manager", _serviceHostFactory.CreateSecureServiceHost<IOperatorMPDService>("OperatorMPDService")));

            _applicationServices.Add(Tuple.Create("Controller Manager", _serviceHostFactory.CreateSecureServiceHost<IControllerService>("ControllerService")));

            _applicationServices.Add(Tuple.Create("Operator MPD Communication Manager", _serviceHostFactory.CreateSecureServiceHost<IOperatorMPDCommunicationService>("OperatorMPDCommunicationService")));
            _applicationServices.Add(Tuple.Create("Firmware Manager", _serviceHostFactory.CreateSecureServiceHost<IFirmwareService>("FirmwareService")));

            _applicationServices.Add(Tuple.Create("Authentication Manager", _serviceHostFactory.CreateSecureServiceHost<IAuthenticationService>("AuthenticationService")));

            _applicationServices.Add(Tuple.Create("Door Group Manager", _serviceHostFactory.CreateSecureServiceHost<IDoorGroupService>("DoorGroupService")));
            _applicationServices.Add(Tuple.Create("Time Schedule Manager", _serviceHostFactory.CreateSecureServiceHost<ITimeScheduleService>("TimeScheduleService")));
            _applicationServices.Add(Tuple.Create("Calendar Manager", _serviceHostFactory.CreateSecureServiceHost<ICalendarService>("CalendarService")));
            _applicationServices.Add(Tuple.Create("Credential Manager", _serviceHostFactory.CreateSecureServiceHost<ICredentialService>("CredentialService")));
            _applicationServices.Add(Tuple.Create("Access Profile Manager", _serviceHostFactory.CreateSecureServiceHost<IAccessProfileService>("AccessProfileService")));
            _applicationServices.Add(Tuple.Create("Application Configuration Manager", _serviceHostFactory.CreateSecureServiceHost<IApplicationConfigurationService>("ApplicationConfigurationService")));
            _applicationServices.Add(Tuple.Create("Event Log Manager", _serviceHostFactory.CreateSecureServiceHost<IAuditLogService>("AuditLogService")));

            _applicationServices.Add(Tuple.Create("Location Manager", _serviceHostFactory.CreateSecureServiceHost<ILocationService>("LocationService")));
            _applicationServices.Add(Tuple.Create("Beacon Manager", _serviceHostFactory.CreateSecureServiceHost<IBeaconService>("BeaconService")));
            _applicationServices.Add(Tuple.Create("Card Manager", _serviceHostFactory.CreateSecureServiceHost<ICardService>("CardService")));
            _applicationServices.Add(Tuple.Create("License Manager", _serviceHostFactory.CreateSecureServiceHost<ILicenseService>("LicenseService")));

            // Routes do not always follow the contract name: IDoorStateService listens at
            // "DoorState", ISytaroCloudService at "MobileCredential" and INotificationService at
            // "Notification".
            _applicationServices.Add(Tuple.Create("Door State Manager", _serviceHostFactory.CreateSecureServiceHost<IDoorStateService>("DoorState")));
            _applicationServices.Add(Tuple.Create("Mobile Credential Manager", _serviceHostFactory.CreateSecureServiceHost<ISytaroCloudService>("MobileCredential")));

            #region Video Integration
            _applicationServices.Add(Tuple.Create("Video Integration Manager", _serviceHostFactory.CreateSecureServiceHost<IVideoIntegrationService>("VideoIntegrationService")));
            #endregion

            #region Organization Service
            _applicationServices.Add(Tuple.Create("Organization Manager", _serviceHostFactory.CreateSecureServiceHost<IOrganizationService>("OrganizationService")));
            #endregion

            #region Notification Service
            _applicationServices.Add(Tuple.Create("Notification Manager", _serviceHostFactory.CreateSecureServiceHost<INotificationService>("Notification")));
            #endregion

            #region Password Policy
            // Unlike its neighbours, the password policy host is built with the plain HTTP binding
            // and no identity configuration.
            _applicationServices.Add(Tuple.Create("Password Policy Manager", _serviceHostFactory.CreateServiceHost<IPasswordPolicyService>("PasswordPolicyService")));
            _applicationServices.Add(Tuple.Create("System Schedule Manager", _serviceHostFactory.CreateSecureServiceHost<ISystemScheduleService>("SystemScheduleService")));
            #endregion

            #region Assistance Button
            _applicationServices.Add(Tuple.Create("Assistance Button Manager", _serviceHostFactory.CreateSecureServiceHost<IAssistanceButtonService>("AssistanceButtonService")));
            #endregion
        }

        /// <summary>
        /// No handler counts as true, so startup continues when nobody subscribes.
        /// </summary>
        protected virtual bool RaiseEvent(Func<bool> eventDelegate)
        {
            if (eventDelegate != null)
            {
                return eventDelegate();
            }
            return true;
        }

        /// <summary>
        /// Same as above without a result; a handler's exception propagates to StartServices.
        /// </summary>
        protected virtual void RaiseEvent(Action eventDelegate)
        {
            if (eventDelegate != null)
            {
                eventDelegate();
            }
        }

        /// <summary>
        /// Static and uses only the tuple passed in, so both stages start their hosts the same way.
        /// </summary>
        private static void StartService(Tuple<string, System.ServiceModel.ServiceHost> serviceInfo)
        {

            var description = serviceInfo.Item1;
            var host = serviceInfo.Item2;

            // The factory has logged why a host could not be made (no export, or a binding or
            // credentials the runtime lacks); the other services still start.
            if (host == null)
            {
                Log.Warning("Skipped {description} service.", description);
                return;
            }

            // Open failures are logged and swallowed so the remaining services still start. The
            // host is opened on a thread of its own: under Mono opening a host leaves a
            // TransactionScope on the opening thread, whose later database writes would never commit.
            var opener = new Thread(() =>
            {
                try
                {
                    // Open binds the endpoint addresses; a port already held by another listener
                    // surfaces in the first catch.
                    host.Open();
                }
                catch (AddressAlreadyInUseException e)
                {
                    Log.Error(e, $"Error creating service. ");
                }
                catch (Exception e)
                {
                    Log.Error(e, $"Error opening service");
                }
            });
            // Join blocks until the thread ends, so hosts still open one after another and each
            // open finishes or fails before the next begins.
            opener.Start();
            opener.Join();

            // Endpoint details go to the debug level, four lines for each endpoint the factory
            // added.
            Log.Information("Started {description} service.", description);
            foreach (var endpoint in host.Description.Endpoints)
            {
                Log.Debug("\tListening on endpoint:");
                Log.Debug("\tAddress: {0}", endpoint.Address.Uri.ToString());
                Log.Debug("\tBinding: {0}", endpoint.Binding.Name);
                Log.Debug("\tContract: {0}", endpoint.Contract.ConfigurationName);
            }
        }

        private static void StopService(Tuple<string, System.ServiceModel.ServiceHost> serviceInfo)
        {
            var description = serviceInfo.Item1;
            var host = serviceInfo.Item2;
            // Entries the factory could not build hold null and are skipped here as in
            // StartService.
            if (host == null) return;

            // A faulted host cannot be closed, so it is aborted to let the remaining hosts in the
            // loop close.
            if (host.State == CommunicationState.Faulted) host.Abort(); else host.Close();
            Log.Information("Stopped {description} service.", description);
        }
    }
}
