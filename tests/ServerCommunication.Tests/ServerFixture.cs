using System;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using ControllerDevice;
using Npgsql;
using Sytaro.Business.Bootstrapper;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Certificates;
using Sytaro.Certificates.Handlers;
using Sytaro.Communication.Server;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.Events;
using Sytaro.Data.Contexts;
using Sytaro.Security;
using Sytaro.Security.Identity;
using SytaroCloudServer;
using Xunit;

namespace ServerCommunication.Tests
{
    /// <summary>
    /// The server's communication brought up as the program does: a database of these tests
    /// (created anew), the MEF container of MEFLoader with the settings of app.config, the audit log
    /// handler, then ServerCommuncationManager composed and started on free ports; the cloud
    /// stand-in serves the MPD proxy the settings name. A controller stand-in is trusted by an
    /// operator, as from the pending list, and drives an online door.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public ServerFixture()
        {
            Environment.SetEnvironmentVariable("SYTARO_DATA", Path.Combine(Path.GetTempPath(), "server-communication-tests", Guid.NewGuid().ToString("N")));
            CreateDatabase();
            UseLocalPrincipal();

            var container = MEFLoader.Init();
            ObjectBase.Container = container;
            new CommonModelContext().Dispose();
            var auditLogManager = container.GetExportedValue<AuditLogManager>();
            DataEventManagerController.RegisterDataEventManager<AuditLog>(new AuditLogEventHandler(auditLogManager));

            using (var context = new CommonModelContext())
            {
                MasterOrganization = context.Organizations.Single(x => x.IsMaster);
                LocationId = context.Locations.First().LocationId;
                CalendarId = context.Calendars.First(x => x.IsDefault).CalendarId;
                var schedules = context.TimeSchedules.Include(x => x.TimeIntervals).Where(x => x.IsDefault).ToList();
                AlwaysScheduleId = schedules.Single(x => x.TimeIntervals.Any(i => i.Duration == 1440)).TimeScheduleId;
                NeverScheduleId = schedules.Single(x => x.TimeIntervals.Any(i => i.Duration == 0)).TimeScheduleId;
            }

            // The proxy address the settings name (ProxyNamingConvention) is this stand-in's.
            Cloud = new CloudServer(new Uri(ConfigurationManager.AppSettings["ProxyNamingConvention"]).GetLeftPart(UriPartial.Authority) + "/", TimeSpan.FromHours(1));
            Cloud.Start();

            // A first start makes the controller certificate only after the beacon server that needs it; the tests
            // start as a later start does, with the certificate in the store.
            if (CertificateManager.GetServerCertificate(ServerCommuncationManager.CONTROLLER_CERTIFICATE_NAME) == null)
                CertificateManager.GetOrCreateServerCertificate(ServerCommuncationManager.CONTROLLER_CERTIFICATE_NAME, new InteractiveGetServerCertificateHandler());

            Server = ServerCommuncationManager.Instance;
            AttributedModelServices.ComposeParts(container, Server);
            Server.MPDPort = FreePort();
            Server.ControllerPort = FreePort();
            Server.ControllerBeaconPort = FreePort();
            Server.Start();
            WaitForListener(Server.ControllerPort);
            WaitForListener(Server.MPDPort);
        }

        public ServerCommuncationManager Server { get; }

        public CloudServer Cloud { get; }

        public string ControllerAddress => "tcp://127.0.0.1:" + Server.ControllerPort;

        public Organization MasterOrganization { get; }

        public int LocationId { get; }

        public int CalendarId { get; }

        public int AlwaysScheduleId { get; }

        public int NeverScheduleId { get; }

        public static void UseLocalPrincipal()
        {
            Thread.CurrentPrincipal = new SytaroClaimsAuthorizationManager.LocalClaimsPrincipal();
        }

        /// <summary>
        /// A new controller stand-in that the server trusts, connected and pinging, driving the
        /// given online door (a new one when none is given).
        /// </summary>
        public (DoorController Controller, Door Door) ConnectedController(string name, Door door = null)
        {
            var device = new DoorController(ControllerAddress, Guid.NewGuid(), new RSACryptoServiceProvider(2048));
            device.Start();
            Assert.False(device.Connect());

            // An operator takes the controller from the pending list and trusts it.
            var controllers = new ControllerManager();
            var pending = WaitFor(() => controllers.GetPendingControllers().SingleOrDefault(x => x.ControllerGuid == device.ControllerGuid));
            pending.Name = name;
            pending.IsTrusted = true;
            var controller = controllers.UpdateController(pending);
            door = door ?? NewOnlineDoor(name + " door");
            controllers.AssignDoorsToController(new[] { door.DoorId }, controller.ControllerId, DoorType.Online);

            Assert.True(device.Connect());
            device.SetVersions("1.9.4", "1.0");
            device.StartPinging();
            device.RequestSync();
            return (device, door);
        }

        public Door NewOnlineDoor(string name)
        {
            return new DoorManager().UpdateDoor(new Door
            {
                Name = name,
                DoorType = DoorType.Online,
                LocationId = LocationId,
                CalendarId = CalendarId,
                UnlockTimeScheduleId = NeverScheduleId,
                ToggleEnableTimeScheduleId = AlwaysScheduleId,
                CardOnlyTimeScheduleId = NeverScheduleId,
                OrganizationId = MasterOrganization.OrganizationId,
                OrganizationGuid = MasterOrganization.OrganizationGuid
            });
        }

        public User NewUser(string userName)
        {
            return new User
            {
                UserName = userName,
                FirstName = "First " + userName,
                LastName = "Last",
                Email = userName + "@example.test",
                OrganizationId = MasterOrganization.OrganizationId,
                OrganizationGuid = MasterOrganization.OrganizationGuid
            };
        }

        /// <summary>
        /// Waits (up to 60 s) for work the server does in the background to show.
        /// </summary>
        public static T WaitFor<T>(Func<T> probe) where T : class
        {
            var until = DateTime.UtcNow.AddSeconds(60);
            while (true)
            {
                T value = null;
                try { value = probe(); }
                catch (InvalidOperationException) { } // the server's live caches may change while the test reads them
                if (value != null || DateTime.UtcNow > until)
                    return value;
                Thread.Sleep(200);
            }
        }

        public static bool WaitFor(Func<bool> probe)
        {
            return WaitFor(() => probe() ? "" : null) != null;
        }

        public void Dispose()
        {
            Server.Stop();
            Cloud.Dispose();
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void WaitForListener(int port)
        {
            Assert.True(WaitFor(() =>
            {
                try
                {
                    using (var client = new TcpClient())
                    {
                        client.Connect(IPAddress.Loopback, port);
                        return true;
                    }
                }
                catch (SocketException)
                {
                    return false;
                }
            }), "Nothing listens on port " + port);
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

    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
