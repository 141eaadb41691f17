using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using Npgsql;
using ReactiveUI;
using Splat;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Managers;
using Sytaro.Certificates;
using Sytaro.Certificates.Handlers;
using Sytaro.Core.ServiceModel;
using Sytaro.LandeLin;
using Sytaro.Security.Identity;
using Xunit;
using IdentityServerApp = Sytaro.Security.IdentityServer.App;

namespace ClientStart.Tests
{
    /// <summary>
    /// The client started as its App does, on a first start (empty caches), against the server's pieces on this
    /// machine: the identity server (010) over a database of these tests, holding the seeded Administrator and an
    /// operator with no role (a role's claims come from the operator service, through a WCF channel with the
    /// operator's token, which Mono's WCF cannot open), and the server status service (015) hosted the way the server
    /// hosts it.
    /// </summary>
    public sealed class ClientFixture : IDisposable
    {
        public const string OperatorName = "deskoperator";
        public const string OperatorPassword = "Desk-Operator-2024";

        private AppDomain _identityServerDomain;
        private IdentityServerHost _identityServer;
        private readonly string _dataFolder = Path.Combine(Path.GetTempPath(), "client-start-tests", Guid.NewGuid().ToString("N"));
        private ServiceHost _statusHost;

        public ClientFixture()
        {
            // ReactiveUI's WPF platform services are WPF types, which do not run here.
            PlatformRegistrationManager.SetRegistrationNamespaces(RegistrationNamespace.None);

            // The client's caches (connection profiles, saved settings and login) live under the local application
            // data folder, which Mono takes from XDG_DATA_HOME: a folder of this run.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _dataFolder);

            CreateIdentityDatabase();
            StartIdentityServer();
            OpenStatusService();

            Bootstrapper = new AppBootstrapper(Locator.CurrentMutable);
        }

        public AppBootstrapper Bootstrapper { get; }

        private static Uri StatusAddress => new UriBuilder("http", ConfigurationManager.AppSettings["ServiceHost"],
            int.Parse(ConfigurationManager.AppSettings["ServiceUnsecuredPort"]), Constants.ServiceRoutes.ServerStatus).Uri;

        /// <summary>
        /// The server status service as the server's ServiceHostFactory.CreateServiceHost hosts it: the open binding on
        /// the unsecured port.
        /// </summary>
        public void OpenStatusService()
        {
            _statusHost = new ServiceHost(typeof(ServerStatusManager));
            _statusHost.AddServiceEndpoint(typeof(IServerStatusService), ServiceConfigurationHelper.CreateBinding(), StatusAddress);
            _statusHost.Open();
        }

        public void CloseStatusService()
        {
            _statusHost.Close();
        }

        public void Dispose()
        {
            _statusHost.Abort();
            _identityServer.Stop();
            AppDomain.Unload(_identityServerDomain);
            Directory.Delete(_dataFolder, true);
        }

        private static void CreateIdentityDatabase()
        {
            var connectionString = new NpgsqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["SytaroIdentityDbContext"].ConnectionString);
            var database = connectionString.Database;
            connectionString.Database = "postgres";
            using (var connection = new NpgsqlConnection(connectionString.ConnectionString))
            using (var command = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{database}\" WITH (FORCE)", connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }

            // The first context creates the database and seeds it (master organization, roles, Administrator).
            using (var context = new SytaroIdentityDbContext())
            {
                var result = new OperatorUserManager(new OperatorUserStore(context)).Create(new OperatorUser { UserName = OperatorName }, OperatorPassword);
                Assert.True(result.Succeeded, string.Join(", ", result.Errors));
            }
        }

        /// <summary>
        /// The identity server on https, with the server certificate bound to its port as the server binds it. The
        /// certificate is signed by the Sytaro root in the machine's root store, which the client trusts (as after
        /// importing the root of its configuration file).
        /// </summary>
        private void StartIdentityServer()
        {
            var authority = new Uri(ConfigurationManager.AppSettings["IdentityAuthorityUrl"]);
            var certificate = CertificateManager.GetOrCreateServerCertificate(authority.Host, new RootSignedCertificate());
            NetworkConfiguration.EnsureCertificateBinding(authority, new Guid("f8181093-640a-4b67-8dfc-129202675d42"), certificate.Thumbprint);
            _identityServerDomain = AppDomain.CreateDomain("IdentityServer", null, AppDomain.CurrentDomain.SetupInformation);
            _identityServer = (IdentityServerHost)_identityServerDomain.CreateInstanceAndUnwrap(typeof(IdentityServerHost).Assembly.FullName, typeof(IdentityServerHost).FullName);
            _identityServer.Start(authority.ToString(), "client-start-tests-scope-secret", ConfigurationManager.AppSettings["IdentityClientSecret"]);
        }

        /// <summary>
        /// The identity server in an application domain of its own, as in a process of its own: Mono's WCF leaves an
        /// ambient transaction on the threads that open a service host or serve a call (a thread static, so per
        /// domain), on which the identity server's database connections would then fail.
        /// </summary>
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

    [CollectionDefinition("Client")]
    public class ClientCollection : ICollectionFixture<ClientFixture>
    {
    }
}
