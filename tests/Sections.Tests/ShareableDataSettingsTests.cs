using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using ControllerDevice;
using Splat;
using Sytaro.Business.Bootstrapper;
using Sytaro.Business.Managers;
using Sytaro.Certificates;
using Sytaro.Certificates.Handlers;
using Sytaro.Client.Entities;
using Sytaro.Communication.Server;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.LandeLin.Providers;
using Sytaro.Repositories.Interfaces;
using Xunit;
using ServerController = Sytaro.Business.Entities.Controller;
using ServerControllerIO = Sytaro.Business.Entities.ControllerIO;

namespace Sections.Tests
{
    /// <summary>
    /// The cloud settings' shareable data tab keeps its settings in the server's configuration, lists the server's
    /// controllers with their online state, and shares the server's logs as a package in the server's
    /// ShareableDataPath folder. Mono cannot create the tab (its ShareNowStatusForeground is a WPF Brush, and Mono
    /// has no PresentationCore): the test calls the tab's provider as its commands do (GetSettingsCommand,
    /// GetCatalogCommand, SaveCommand, ShareNowCommand with no items chosen).
    /// </summary>
    [Collection("Sections")]
    public class ShareableDataSettingsTests : IClassFixture<ShareableDataSettingsTests.ControllerCommunication>
    {
        private readonly SectionsFixture _fixture;

        public ShareableDataSettingsTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task ShareableData_IsSavedListedAndSharedThroughTheServer()
        {
            var provider = Locator.Current.GetService<IShareableDataSettingsProvider>();
            Assert.False((await provider.GetShareableDataSettingsAsync()).SharingEnabled);
            var refused = await provider.ShareShareableDataNowAsync(new List<string>());
            Assert.False(refused.Success);
            Assert.Equal("Sharing is disabled.", refused.Message);

            var saved = await provider.UpdateShareableDataSettingsAsync(new ShareableDataSettings { SharingEnabled = true, ServerLogsEnabled = true });
            Assert.True(saved.SharingEnabled && saved.ServerLogsEnabled && !saved.ControllerLogsEnabled);
            var loaded = await provider.GetShareableDataSettingsAsync();
            Assert.True(loaded.SharingEnabled && loaded.ServerLogsEnabled && !loaded.ControllerLogsEnabled);

            AddController("Archive controller");
            List<ShareableDataCatalogItem> catalog = null;
            await Eventually.True(() => (catalog = provider.GetShareableDataCatalogAsync().Result).Any(x => x.Name == ControllerCommunication.ControllerName && x.IsOnline),
                "the connected controller is listed online");
            Assert.False(catalog.Single(x => x.Name == "Archive controller").IsOnline);

            // A log file of the server, where its logger writes them (ServerLogPath, rolled daily).
            var settings = SectionsFixture.Server<SytaroConfigurationLoader>();
            Directory.CreateDirectory(Path.GetDirectoryName(settings.ServerLogPath));
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(settings.ServerLogPath), "ServerLog20240131.log"), "Sytaro server started");

            var shared = await provider.ShareShareableDataNowAsync(new List<string>());
            Assert.True(shared.Success, shared.Message);
            var name = shared.Message.Split(':')[0];
            using (var package = new ZipArchive(File.OpenRead(Path.Combine(settings.ShareableDataPath, name))))
            using (var log = new StreamReader(package.GetEntry("Server/ServerLog20240131.log").Open()))
            {
                Assert.Equal("Sytaro server started", log.ReadToEnd());
            }
        }

        private void AddController(string name)
        {
            SectionsFixture.AsServer(() => SectionsFixture.Server<IDataRepositoryFactory>()
                .GetRepository<IControllerRepository>()
                .Add(new ServerController
                {
                    Name = name,
                    ControllerGuid = Guid.NewGuid(),
                    ControllerIO = new ServerControllerIO(),
                    OrganizationId = _fixture.MasterOrganization.OrganizationId,
                    OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid
                }));
        }

        /// <summary>
        /// The server's controller communication started in process as the server starts it (on free ports), and a
        /// controller stand-in that an operator trusted from the pending list, connected and pinging.
        /// </summary>
        public sealed class ControllerCommunication : IDisposable
        {
            public const string ControllerName = "Lobby controller";

            private readonly ServerCommuncationManager _server = ServerCommuncationManager.Instance;
            private readonly DoorController _controller;

            public ControllerCommunication()
            {
                if (CertificateManager.GetServerCertificate(ServerCommuncationManager.CONTROLLER_CERTIFICATE_NAME) == null)
                    CertificateManager.GetOrCreateServerCertificate(ServerCommuncationManager.CONTROLLER_CERTIFICATE_NAME, new InteractiveGetServerCertificateHandler());
                AttributedModelServices.ComposeParts(ObjectBase.Container, _server);
                _server.MPDPort = FreePort();
                _server.ControllerPort = FreePort();
                _server.ControllerBeaconPort = FreePort();
                SectionsFixture.AsServer(() =>
                {
                    _server.Start();
                    return _server;
                });

                _controller = new DoorController("tcp://127.0.0.1:" + _server.ControllerPort, Guid.NewGuid(), new RSACryptoServiceProvider(2048));
                _controller.Start();
                Assert.False(_controller.Connect());
                SectionsFixture.AsServer(() =>
                {
                    var controllers = new ControllerManager();
                    ServerController pending = null;
                    SpinWait.SpinUntil(() => (pending = controllers.GetPendingControllers().SingleOrDefault(x => x.ControllerGuid == _controller.ControllerGuid)) != null, TimeSpan.FromSeconds(30));
                    pending.Name = ControllerName;
                    pending.IsTrusted = true;
                    return controllers.UpdateController(pending);
                });
                Assert.True(_controller.Connect());
                _controller.StartPinging();
            }

            public void Dispose()
            {
                _controller.Dispose();
                _server.Stop();
            }

            private static int FreePort()
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                var port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                return port;
            }
        }
    }
}
