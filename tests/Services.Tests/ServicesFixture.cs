using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Claims;
using System.ServiceModel;
using System.Threading;
using Npgsql;
using Sytaro.Business.Bootstrapper;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Core.Common;
using Sytaro.Core.Events;
using Sytaro.Core.ServiceModel;
using Sytaro.Data.Contexts;
using Sytaro.Security;
using Sytaro.Security.Identity;
using Xunit;

namespace Services.Tests
{
    /// <summary>
    /// The server's services brought up as the program does: a database of these tests (created
    /// anew), the MEF container of MEFLoader over the Sytaro assemblies in the program folder, the
    /// audit log handler registered for the data events, and each service hosted as the service
    /// host factory hosts it (the contract's export, a host of its type, the demand behavior) on
    /// loopback with the plain binding. CallerPrincipalBehavior gives each call the principal of
    /// Caller, as the secure binding's claims authentication would.
    /// </summary>
    public sealed class ServicesFixture : IDisposable
    {
        private readonly int _port;
        private readonly List<ICommunicationObject> _opened = new List<ICommunicationObject>();
        private readonly Dictionary<Type, object> _clients = new Dictionary<Type, object>();

        public ServicesFixture()
        {
            Environment.SetEnvironmentVariable("SYTARO_DATA", Path.Combine(Path.GetTempPath(), "services-tests", Guid.NewGuid().ToString("N")));

            CreateDatabase();
            Thread.CurrentPrincipal = new SytaroClaimsAuthorizationManager.LocalClaimsPrincipal();

            ObjectBase.Container = MEFLoader.Init();
            new CommonModelContext().Dispose();

            var auditLogManager = ObjectBase.Container.GetExportedValue<AuditLogManager>();
            DataEventManagerController.RegisterDataEventManager<AuditLog>(new AuditLogEventHandler(auditLogManager));

            using (var context = new CommonModelContext())
            {
                MasterOrganization = context.Organizations.Single(x => x.IsMaster);
            }

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
        }

        public Organization MasterOrganization { get; }

        /// <summary>
        /// The principal the service runs the next calls under.
        /// </summary>
        public static ClaimsPrincipal Caller { get; set; }

        /// <summary>
        /// An operator signed in through the identity server, as the claims authentication
        /// manager builds it: each module claim with the operator's organisation, and the claims
        /// that it brings with it.
        /// </summary>
        public ClaimsPrincipal Operator(params Claim[] moduleClaims)
        {
            var claims = new List<Claim> { new Claim(ClaimTypes.Name, "1") };
            foreach (var moduleClaim in moduleClaims)
            {
                var claim = ClaimHelper.AddProperty_OrganizationGuids(new Claim(moduleClaim.Type, moduleClaim.Value), MasterOrganization.OrganizationGuid);
                claims.Add(claim);
                claims.AddRange(SytaroClaimTypes.ClaimDependencies.GetDependantClaimsForOrganization(claim));
            }
            return new ClaimsPrincipal(new ClaimsIdentity(claims, "Bearer"));
        }

        /// <summary>
        /// Runs the setup of a test as the program runs its own work.
        /// </summary>
        public static T AsServer<T>(Func<T> work)
        {
            var previous = Thread.CurrentPrincipal;
            Thread.CurrentPrincipal = new SytaroClaimsAuthorizationManager.LocalClaimsPrincipal();
            try
            {
                return work();
            }
            finally
            {
                Thread.CurrentPrincipal = previous;
            }
        }

        /// <summary>
        /// A client of the contract's service, hosted once as ServiceHostFactory.CreateServiceHost
        /// does (the route is the contract's name without its I).
        /// </summary>
        public T Client<T>()
        {
            lock (_clients)
            {
                if (!_clients.TryGetValue(typeof(T), out var client))
                {
                    var address = new Uri($"http://127.0.0.1:{_port}/{typeof(T).Name.Substring(1)}");
                    var instance = ObjectBase.Container.GetExport<T>().Value;
                    var behavior = (ServiceBehaviorAttribute)Attribute.GetCustomAttribute(instance.GetType(), typeof(ServiceBehaviorAttribute));
                    var host = behavior != null && behavior.InstanceContextMode == InstanceContextMode.Single
                        ? new ServiceHost(instance)
                        : new ServiceHost(instance.GetType());
                    host.Description.Behaviors.Add(new DeclarativeDemandBehavior());
                    host.Description.Behaviors.Add(new CallerPrincipalBehavior());
                    host.AddServiceEndpoint(typeof(T), ServiceConfigurationHelper.CreateBinding(), address);
                    var factory = new ChannelFactory<T>(ServiceConfigurationHelper.CreateBinding(), new EndpointAddress(address));
                    _opened.Add(host);
                    _opened.Add(factory);
                    OpenOnAThreadOfTheirOwn(host, factory);
                    client = factory.CreateChannel();
                    _clients[typeof(T)] = client;
                }
                return (T)client;
            }
        }

        /// <summary>
        /// On Mono, opening a listener or channel factory of the WS-HTTP bindings leaves an
        /// ambient transaction (of their transaction flow element) on the opening thread until they
        /// close; the tests' own database work on that thread would be enlisted in it and never
        /// committed.
        /// </summary>
        private static void OpenOnAThreadOfTheirOwn(params ICommunicationObject[] objects)
        {
            Exception failure = null;
            var opener = new Thread(() =>
            {
                try
                {
                    foreach (var communicationObject in objects)
                    {
                        communicationObject.Open();
                    }
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });
            opener.Start();
            opener.Join();
            if (failure != null)
            {
                throw failure;
            }
        }

        public void Dispose()
        {
            foreach (var opened in Enumerable.Reverse(_opened))
            {
                opened.Abort();
            }
        }

        private static void CreateDatabase()
        {
            var connectionString = new NpgsqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["CommonModelContext"].ConnectionString);
            var database = connectionString.Database;
            connectionString.Database = "postgres";
            using (var connection = new NpgsqlConnection(connectionString.ConnectionString))
            using (var command = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{database}\" WITH (FORCE)", connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }

            // The identity context makes the database with its tables and seed; the common model
            // then migrates into it.
            new SytaroIdentityDbContext().Dispose();
        }
    }

    [CollectionDefinition("Services")]
    public class ServicesCollection : ICollectionFixture<ServicesFixture>
    {
    }
}
