using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Splat;
using Sytaro.Business.Bootstrapper;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Providers;
using Xunit;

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
    public class ShareableDataSettingsTests : IClassFixture<ControllerDeviceFixture>
    {
        private readonly SectionsFixture _fixture;
        private readonly ControllerDeviceFixture _controller;

        public ShareableDataSettingsTests(SectionsFixture fixture, ControllerDeviceFixture controller)
        {
            _fixture = fixture;
            _controller = controller;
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

            ControllersSectionTests.AddController(_fixture, "Unplugged controller");
            List<ShareableDataCatalogItem> catalog = null;
            await Eventually.True(() => (catalog = provider.GetShareableDataCatalogAsync().Result).Any(x => x.Name == _controller.Controller.Name && x.IsOnline),
                "the connected controller is listed online");
            Assert.False(catalog.Single(x => x.Name == "Unplugged controller").IsOnline);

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
    }
}
