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
using Sytaro.Core.Common;
using Sytaro.Core.ServiceModel;
using Sytaro.Data.Contexts;
using Sytaro.Security;
using Sytaro.Security.Identity;
using Xunit;

namespace CloudAndGroups.Tests
{
    /// <summary>
    /// The server brought up as the program does: a database of these tests (created anew), the
    /// MEF container of MEFLoader over the Sytaro assemblies in the test folder, and each service
    /// hosted from its contract's export, with the demand behavior, on loopback with the plain
    /// binding. Each call runs under Caller, as after the secure binding's sign-in.
    /// </summary>
    public sealed class GroupsFixture : IDisposable
    {
        private readonly int _port;
        private readonly List<ICommunicationObject> _opened = new List<ICommunicationObject>();
        private readonly HashSet<Type> _hosted = new HashSet<Type>();

        public GroupsFixture()
        {
            Environment.SetEnvironmentVariable("SYTARO_DATA", Path.Combine(Path.GetTempPath(), "groups-tests", Guid.NewGuid().ToString("N")));

            CreateDatabase();
            Thread.CurrentPrincipal = new SytaroClaimsAuthorizationManager.LocalClaimsPrincipal();
            ObjectBase.Container = MEFLoader.Init();
            new CommonModelContext().Dispose();

            using (var context = new CommonModelContext())
            {
                MasterOrganization = context.Organizations.Single(x => x.IsMaster);
            }

            _port = FreePort();
        }

        public Organization MasterOrganization { get; }

        /// <summary>
        /// The principal the services run the next calls under.
        /// </summary>
        public static ClaimsPrincipal Caller { get; set; }

        /// <summary>
        /// An operator signed in through the identity server: each module claim with the master
        /// organisation, and the claims it brings with it.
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
        /// The server's own work (as the program's start does), under the local principal.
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

        public static T Service<T>()
        {
            return ObjectBase.Container.GetExportedValue<T>();
        }

        /// <summary>
        /// A channel of contract TChannel (the server's or the client's) to the service of the
        /// server contract TService, hosted once at the contract's name without its I.
        /// </summary>
        public TChannel Client<TService, TChannel>()
        {
            var address = new Uri($"http://127.0.0.1:{_port}/{typeof(TService).Name.Substring(1)}");
            lock (_hosted)
            {
                if (!_hosted.Contains(typeof(TService)))
                {
                    var instance = ObjectBase.Container.GetExport<TService>().Value;
                    var behavior = (ServiceBehaviorAttribute)Attribute.GetCustomAttribute(instance.GetType(), typeof(ServiceBehaviorAttribute));
                    var host = behavior != null && behavior.InstanceContextMode == InstanceContextMode.Single
                        ? new ServiceHost(instance)
                        : new ServiceHost(instance.GetType());
                    host.Description.Behaviors.Add(new DeclarativeDemandBehavior());
                    host.Description.Behaviors.Add(new CallerPrincipalBehavior());
                    host.AddServiceEndpoint(typeof(TService), ServiceConfigurationHelper.CreateBinding(), address);
                    OpenApart(host);
                    _opened.Add(host);
                    _hosted.Add(typeof(TService));
                }

                var factory = new ChannelFactory<TChannel>(ServiceConfigurationHelper.CreateBinding(), new EndpointAddress(address));
                OpenApart(factory);
                _opened.Add(factory);
                return factory.CreateChannel();
            }
        }

        /// <summary>
        /// A loopback port that is free now.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Mono's transaction flow channel listener and factory (of the WS binding) open a
        /// TransactionScope on the opening thread and leave it there, so the database work of that
        /// thread would never be committed; they are opened on a thread of their own.
        /// </summary>
        private static void OpenApart(ICommunicationObject communicationObject)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    communicationObject.Open();
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            thread.Start();
            thread.Join();
            if (error != null)
                throw error;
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

    [CollectionDefinition("Groups")]
    public class GroupsCollection : ICollectionFixture<GroupsFixture>
    {
    }
}
