/*
 * Builds WCF service hosts for contracts exported from the shared composition container, each at a
 * URL made from the configured host, a port and a route. Secure hosts use HTTPS, a secure binding
 * and an identity configuration whose only token handler is SytaroSecurityTokenHandler, with a
 * claims authentication manager built on the operator manager and a principal set for every call.
 * Plain hosts use HTTP and the ordinary binding. Both kinds start from GetServiceHostFromInstance,
 * which adds the DeclarativeDemandBehavior. The generic secure overload logs failures and returns
 * null instead of throwing.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IdentityModel.Configuration;
using System.IdentityModel.Tokens;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using Sytaro.Business.Managers;
using Sytaro.Communication.Logging;
using Sytaro.Core.Common;
using Sytaro.Core.ServiceModel;
using Sytaro.Security;

namespace Sytaro.ServiceHost
{
    using ServiceHost = System.ServiceModel.ServiceHost;

    public class ServiceHostFactory : ILoggable
    {
        readonly string _host;
        /// <summary>
        /// Ports stay as strings until a host is built. The secure path parses them with int.Parse
        /// and logs any failure, while the plain path puts the text into a URI, where an invalid
        /// value throws to the caller.
        /// </summary>
        readonly string _unsecuredPort;
        readonly string _securePort;
        readonly string _identityAuthorityUrl;
        readonly string _identityScope;
        readonly string _identityScopeSecret;

        [Import]
        OperatorManager _operatorManager;

        public ServiceHostFactory(string host, string securePort, string unsecuredPort, string identityAuthorityUrl, string identityScope, string identityScopeSecret)
        {
            _host = host;
            _securePort = securePort;
            _unsecuredPort = unsecuredPort;
            _identityAuthorityUrl = identityAuthorityUrl;
            _identityScope = identityScope;
            _identityScopeSecret = identityScopeSecret;

            // Field imports are set by composition only after the constructor has run, so here the
            // field is still null and the value is read from the shared container instead. If
            // nothing is exported it stays null, which CreateIdentityConfiguration later rejects.
            if (_operatorManager == null)
            {
                _operatorManager = ObjectBase.Container.GetExportedValueOrDefault<OperatorManager>();
            }
        }

        public ServiceHost CreateSecureServiceHost<T>(string route)
        {
            return CreateSecureServiceHost<T>(_host, _securePort, route);
        }

        public ServiceHost CreateServiceHost<T>(string route)
        {
            return CreateServiceHost<T>(_host, _unsecuredPort, route);
        }

        private static void LogExports<T>(CompositionContainer container)
        {
            Console.WriteLine("Exports for : " + typeof(T).Name);
            var exports = container.GetExports<T>();

            foreach (var export in exports)
            {
                if (export.Value != null)
                {
                    Console.WriteLine("     Type: " + export.Value.GetType().FullName);
                }
                else
                {
                    Console.WriteLine("     ERROR  : export Value is empty ");
                }
            }
        }

        public ServiceHost CreateSecureServiceHost<T>(string host, string port, string route)
        {
            try
            {
                var contractType = typeof(T);
                // The lazy value is read at once; GetExport throws unless the container holds
                // exactly one export of T, and that failure is caught below like any other.
                var lazy = new Lazy<T>(() => ObjectBase.Container.GetExport<T>().Value);
                var instance = lazy.Value;

                var builder = new UriBuilder
                {
                    Scheme = "https",
                    Host = host,
                    Port = int.Parse(port),
                    Path = route
                };

                var address = builder.Uri;

                return CreateSecureServiceHost(contractType, instance, address);
            }
            catch (Exception e)
            {
                // Any failure, including a missing export, a bad port or a missing operator
                // manager, becomes a fatal log entry and a null result, which ServiceManager skips
                // when starting.
                this.Log(new LogEntry(LoggingEventType.Fatal, "Error creating service", e));
            }

            return null;
        }

        public ServiceHost CreateSecureServiceHost(Type contractType, object instance, Uri endpointAddress)
        {
            ServiceHost serviceHost = GetServiceHostFromInstance(instance);

            serviceHost.Credentials.IdentityConfiguration = CreateIdentityConfiguration();
            serviceHost.Credentials.UseIdentityConfiguration = true;

            ServiceAuthorizationBehavior serviceAuthorizationBehavior = serviceHost.Description.Behaviors.Find<ServiceAuthorizationBehavior>();
            // Always has WCF place the caller's claims principal on the thread for each call.
            serviceAuthorizationBehavior.PrincipalPermissionMode = PrincipalPermissionMode.Always;

            serviceHost.AddServiceEndpoint(contractType, ServiceConfigurationHelper.CreateSecureBinding(), endpointAddress);
            return serviceHost;
        }

        private ServiceHost GetServiceHostFromInstance(object instance)
        {
            ServiceHost serviceHost = null;
            // Only a type marked InstanceContextMode.Single is hosted with the exported instance
            // itself. With any other mode or no attribute, the host is built from the type, so WCF
            // creates its own instances and the exported object supplies only its type.
            var serviceBehaviorAttribute = (ServiceBehaviorAttribute)Attribute.GetCustomAttribute(instance.GetType(), typeof(ServiceBehaviorAttribute));
            if (serviceBehaviorAttribute != null)
            {
                if (serviceBehaviorAttribute.InstanceContextMode == InstanceContextMode.Single)
                {
                    serviceHost = new ServiceHost(instance);
                }
            }

            if (serviceHost == null)
            {
                serviceHost = new ServiceHost(instance.GetType());
            }

            // Runs the services' [ClaimPermission(SecurityAction.Demand, ...)] attributes before each
            // call, where the runtime does not (Mono).
            serviceHost.Description.Behaviors.Add(new DeclarativeDemandBehavior());
            return serviceHost;
        }

        public ServiceHost CreateServiceHost<T>(string host, string port, string route)
        {
            var lazy = ObjectBase.Container.GetExport<T>();
            var contractType = typeof(T);
            var instance = lazy.Value;
            var address = new Uri(String.Format("http://{0}:{1}/{2}", host, port, route));

            return CreateServiceHost(contractType, instance, address);
        }

        public ServiceHost CreateServiceHost(Type contractType, object instance, Uri endpointAddress)
        {
            ServiceHost serviceHost = GetServiceHostFromInstance(instance);
            // Plain hosts get neither the identity configuration nor the principal mode set on
            // secure hosts.
            serviceHost.AddServiceEndpoint(contractType, ServiceConfigurationHelper.CreateBinding(), endpointAddress);
            return serviceHost;
        }

        private IdentityConfiguration CreateIdentityConfiguration()
        {
            // A new IdentityConfiguration is created and passed back to the ServiceHost, which applies it during the service configuration process.
            var identityConfiguration = new IdentityConfiguration();

            // Clearing removes the default handlers so only SytaroSecurityTokenHandler validates
            // incoming tokens.
            identityConfiguration.SecurityTokenHandlers.Clear();
            identityConfiguration.SecurityTokenHandlers.Add(new SytaroSecurityTokenHandler(_identityAuthorityUrl, _identityScope, _identityScopeSecret));
            identityConfiguration.ClaimsAuthorizationManager = new SytaroClaimsAuthorizationManager();

            // The check runs after the handler and authorization manager are built, so a missing
            // operator manager throws even though those parts succeeded; reached through the
            // generic secure overload, this is logged and yields a null host.
            if (_operatorManager == null)
            {
                throw new Exception("CreateIdentityConfiguration: OperatorManager is null. Check MEF import ");
            }

            identityConfiguration.ClaimsAuthenticationManager = new Sytaro.Security.Identity.SytaroClaimsAuthenticationManager(_operatorManager);

            return identityConfiguration;
        }
    }
}
