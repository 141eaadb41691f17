using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using Npgsql;
using ReactiveUI;
using Splat;
using Sytaro.Business.Bootstrapper;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Certificates;
using Sytaro.Certificates.Handlers;
using Sytaro.Core.Common;
using Sytaro.Core.Events;
using Sytaro.Core.ServiceModel;
using Sytaro.Data.Contexts;
using Sytaro.LandeLin;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Identity;
using Sytaro.Security;
using Sytaro.Security.Identity;
using Xunit;
using IdentityServerApp = Sytaro.Security.IdentityServer.App;

namespace Sections.Tests
{
    /// <summary>
    /// The client's sections against the server on this machine. The server: a database of these tests (created
    /// anew), the MEF container of MEFLoader, the audit log handler of the data events, each service hosted as the
    /// server hosts it (its contract's export, the demand behavior) on loopback with the plain binding, each call run
    /// under Caller, as after the secure binding's sign-in; and the identity server. The client: started as its App
    /// does (AppBootstrapper), its WCF clients built over the plain binding without a token (Mono's WCF cannot send
    /// one), and signed in through its login service as an operator in the administrator role.
    /// </summary>
    public sealed class SectionsFixture : IDisposable
    {
        public const string OperatorName = "sectionsadmin";
        public const string OperatorPassword = "Sections-Admin-2024";

        private readonly string _dataFolder = Path.Combine(Path.GetTempPath(), "sections-tests", Guid.NewGuid().ToString("N"));
        private readonly int _port = FreePort();
        private readonly List<ICommunicationObject> _hosts = new List<ICommunicationObject>();
        private readonly HashSet<Type> _hosted = new HashSet<Type>();
        private AppDomain _identityServerDomain;
        private IdentityServerHost _identityServer;

        public SectionsFixture()
        {
            // ReactiveUI's WPF platform services are WPF types, which do not run here.
            PlatformRegistrationManager.SetRegistrationNamespaces(RegistrationNamespace.None);
            // Mono's HttpListener (the in-process server) closes a kept-alive connection after 15 s idle from a timer,
            // under load even as a call comes in on it, and that call is lost ("I/O Exception (Dropped Connection?)");
            // the client keeps idle connections for 100 s, so here it keeps them for a second only.
            ServicePointManager.MaxServicePointIdleTime = 1000;
            // Mono's WCF keeps thread-pool threads blocked in each service host's listener loops, and the fixture
            // hosts some thirty services: with the pool's default minimum, timer callbacks (a controller's pings)
            // and call completions waited tens of seconds for the pool to grow.
            ThreadPool.SetMinThreads(200, 200);
            // The client's caches live under the local application data folder (XDG_DATA_HOME on Mono), the
            // server's files under SYTARO_DATA: folders of this run.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(_dataFolder, "client"));
            Environment.SetEnvironmentVariable("SYTARO_DATA", Path.Combine(_dataFolder, "server"));

            CreateDatabase();
            Thread.CurrentPrincipal = new SytaroClaimsAuthorizationManager.LocalClaimsPrincipal();
            ObjectBase.Container = MEFLoader.Init();
            new CommonModelContext().Dispose();
            DataEventManagerController.RegisterDataEventManager<AuditLog>(new AuditLogEventHandler(ObjectBase.Container.GetExportedValue<AuditLogManager>()));
            using (var context = new CommonModelContext())
            {
                MasterOrganization = context.Organizations.Single(x => x.IsMaster);
            }

            StartIdentityServer();

            Bootstrapper = new AppBootstrapper(Locator.CurrentMutable);
            RegisterServiceClients();
            // The dialogs of the view models that take no dialog manager of their own.
            Locator.CurrentMutable.RegisterConstant(Dialogs, typeof(ICustomDialogManager));

            Principal = Locator.Current.GetService<ILoginService>().AuthenticateUserAsync(OperatorName, OperatorPassword).GetAwaiter().GetResult();
            Caller = Principal;
        }

        public AppBootstrapper Bootstrapper { get; }

        /// <summary>
        /// The client's dialog manager: a test sets its Answer before a dialog opens.
        /// </summary>
        public AnsweringDialogManager Dialogs { get; } = new AnsweringDialogManager();

        public IScreen Shell => Bootstrapper.Shell;

        public Organization MasterOrganization { get; }

        /// <summary>
        /// The operator the client signed in (with its claims as the client's sign-in transformed them).
        /// </summary>
        public ClaimsPrincipal Principal { get; }

        /// <summary>
        /// The principal the services run the next calls under: the signed-in operator, unless a test says otherwise.
        /// </summary>
        public static ClaimsPrincipal Caller { get; set; }

        /// <summary>
        /// The server's own work (a test's setup, as the server's other parts would write it), under the local
        /// principal.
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
        /// A read of the server's as the services run it for the caller (lists filtered by the caller's organizations).
        /// </summary>
        public static T AsCaller<T>(Func<T> work)
        {
            var previous = Thread.CurrentPrincipal;
            Thread.CurrentPrincipal = Caller;
            try
            {
                return work();
            }
            finally
            {
                Thread.CurrentPrincipal = previous;
            }
        }

        public static T Server<T>()
        {
            return ObjectBase.Container.GetExportedValue<T>();
        }

        /// <summary>
        /// Each client contract of Sytaro.Client.Contracts gets its proxy of Sytaro.Client.Proxies over the plain
        /// binding, to the service of the server contract of the same name (hosted on first use), one client a call
        /// as in AppBootstrapper.
        /// </summary>
        private void RegisterServiceClients()
        {
            var proxies = typeof(Sytaro.Client.Proxies.ServiceFactory).Assembly.GetTypes().Where(x => x.IsClass && !x.IsAbstract).ToList();
            var servers = typeof(Sytaro.Business.Contracts.ServiceContracts.IDoorService).Assembly.GetTypes()
                .Where(x => x.IsInterface && x.Namespace == "Sytaro.Business.Contracts.ServiceContracts").ToList();
            var contracts = typeof(Sytaro.Client.Contracts.IDoorService).Assembly.GetTypes()
                .Where(x => x.IsInterface && x.Namespace == "Sytaro.Client.Contracts" && x.Name.EndsWith("Service"));
            foreach (var contract in contracts)
            {
                var server = servers.SingleOrDefault(x => x.Name == contract.Name);
                var constructor = proxies.Where(contract.IsAssignableFrom)
                    .SelectMany(x => x.GetConstructors())
                    .FirstOrDefault(x => x.GetParameters().Length >= 2 && x.GetParameters()[0].ParameterType == typeof(Binding) && x.GetParameters()[1].ParameterType == typeof(EndpointAddress));
                if (server == null || constructor == null)
                    continue;
                Locator.CurrentMutable.Register(() =>
                {
                    var address = Host(server);
                    var arguments = new object[constructor.GetParameters().Length];
                    arguments[0] = ServiceConfigurationHelper.CreateBinding();
                    arguments[1] = new EndpointAddress(address);
                    var client = (ICommunicationObject)constructor.Invoke(arguments);
                    OpenApart(client);
                    return client;
                }, contract);
            }
        }

        /// <summary>
        /// The service of the server contract, hosted once as ServiceHostFactory.CreateServiceHost does (the route
        /// is the contract's name without its I).
        /// </summary>
        private Uri Host(Type contract)
        {
            var address = new Uri($"http://127.0.0.1:{_port}/{contract.Name.Substring(1)}");
            lock (_hosted)
            {
                if (_hosted.Add(contract))
                {
                    var instance = ObjectBase.Container.GetExports(contract, null, null).First().Value;
                    var behavior = (ServiceBehaviorAttribute)Attribute.GetCustomAttribute(instance.GetType(), typeof(ServiceBehaviorAttribute));
                    var host = behavior != null && behavior.InstanceContextMode == InstanceContextMode.Single
                        ? new ServiceHost(instance)
                        : new ServiceHost(instance.GetType());
                    host.Description.Behaviors.Add(new DeclarativeDemandBehavior());
                    host.Description.Behaviors.Add(new CallerPrincipalBehavior());
                    host.AddServiceEndpoint(contract, ServiceConfigurationHelper.CreateBinding(), address);
                    OpenApart(host);
                    _hosts.Add(host);
                }
            }
            return address;
        }

        /// <summary>
        /// Mono's WCF leaves an ambient transaction (of the WS binding's transaction flow) on the thread that opens a
        /// service host or a client, so the database work of that thread would never be committed: they are opened
        /// on a thread of their own.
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

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            ControllerDeviceFixture.Stop();
            foreach (var host in Enumerable.Reverse(_hosts))
            {
                host.Abort();
            }
            _identityServer.Stop();
            AppDomain.Unload(_identityServerDomain);
            try
            {
                Directory.Delete(_dataFolder, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// The identity context makes the database with its tables and seed (the common model then migrates into
        /// it), with the tests' operator in the administrator role.
        /// </summary>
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

            using (var context = new SytaroIdentityDbContext())
            {
                var users = new OperatorUserManager(new OperatorUserStore(context));
                var user = new OperatorUser { UserName = OperatorName };
                var created = users.Create(user, OperatorPassword);
                Assert.True(created.Succeeded, string.Join(", ", created.Errors));
                var added = users.AddToRole(user.Id, SytaroConstants.AdminRole);
                Assert.True(added.Succeeded, string.Join(", ", added.Errors));
            }
        }

        /// <summary>
        /// The identity server on https, with the server certificate bound to its port as the server binds it, in an
        /// application domain of its own (as in a process of its own: Mono's WCF leaves an ambient transaction on
        /// the threads that open a host or serve a call, a thread static, so per domain).
        /// </summary>
        private void StartIdentityServer()
        {
            var authority = new Uri(ConfigurationManager.AppSettings["IdentityAuthorityUrl"]);
            var certificate = CertificateManager.GetOrCreateServerCertificate(authority.Host, new RootSignedCertificate());
            NetworkConfiguration.EnsureCertificateBinding(authority, new Guid("f8181093-640a-4b67-8dfc-129202675d42"), certificate.Thumbprint);
            _identityServerDomain = AppDomain.CreateDomain("IdentityServer", null, AppDomain.CurrentDomain.SetupInformation);
            _identityServer = (IdentityServerHost)_identityServerDomain.CreateInstanceAndUnwrap(typeof(IdentityServerHost).Assembly.FullName, typeof(IdentityServerHost).FullName);
            _identityServer.Start(authority.ToString(), "sections-tests-scope-secret", ConfigurationManager.AppSettings["IdentityClientSecret"]);
        }

        public sealed class IdentityServerHost : MarshalByRefObject
        {
            private readonly IdentityServerApp _app = new IdentityServerApp();

            public void Start(string url, string scopeSecret, string clientSecret) => _app.Start(url, scopeSecret, clientSecret);

            public void Stop() => _app.Stop();

            public override object InitializeLifetimeService() => null;
        }

        private sealed class RootSignedCertificate : IGetServerCertificateHandler
        {
            public bool ShouldUseExistingCertificate(X509Certificate2 certificate) => true;

            public bool ShouldUseRootAuthority() => true;
        }
    }

    [CollectionDefinition("Sections")]
    public class SectionsCollection : ICollectionFixture<SectionsFixture>
    {
    }
}
