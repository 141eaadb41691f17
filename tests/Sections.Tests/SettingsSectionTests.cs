using System;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using Splat;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Core.Contracts;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.ViewModels;
using Xunit;

namespace Sections.Tests
{
    /// <summary>
    /// The settings section: its audit log tab shows the server's configuration and saves a change.
    /// </summary>
    [Collection("Sections")]
    public class SettingsSectionTests
    {
        private readonly SectionsFixture _fixture;

        public SettingsSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task AuditLogTab_SavesTheConfiguration()
        {
            // The tab as the settings screen builds it (the screen itself holds the digital ID tab,
            // whose logo is a WPF image, which does not load here).
            var tab = new EditAuditLogSettingsViewModel(_fixture.Shell, hasManagementPermissions: true);
            tab.SaveConfirmation.RegisterHandler(interaction => interaction.SetOutput(true));

            await tab.GetApplicationSettings.Execute();
            var recordLockEvents = ServerConfiguration().RecordLockEvents;
            Assert.Equal(recordLockEvents, tab.Configuration.RecordLockEvents);

            tab.Configuration.RecordLockEvents = !recordLockEvents;
            await tab.SaveCommand.Execute();

            Assert.Equal(!recordLockEvents, ServerConfiguration().RecordLockEvents);
        }

        [Fact]
        public async Task AuditLogTab_ShowsAFailedSaveInTheStatusLine()
        {
            _fixture.Bootstrapper.Shell.StatusUpdate = null;
            var tab = new EditAuditLogSettingsViewModel(_fixture.Shell, hasManagementPermissions: true);
            tab.SaveConfirmation.RegisterHandler(interaction => interaction.SetOutput(true));

            // Save pressed before the configuration has loaded: the server refuses it.
            var result = await tab.SaveCommand.Execute();

            Assert.Null(result.SavedObject);
            await Eventually.True(() => _fixture.Bootstrapper.Shell.StatusUpdate == Sytaro.Core.Properties.Resources.ResourceManager.GetString("Settings_SaveError"), "the failure is shown in the status line");
        }

        [Fact]
        public async Task AuditLogTab_ShowsASaveThatThrowsInTheStatusLine()
        {
            _fixture.Bootstrapper.Shell.StatusUpdate = null;
            // A provider whose calls fail, as when the server cannot be reached.
            var provider = (ISettingsProvider)new FailingProvider(typeof(ISettingsProvider)).GetTransparentProxy();
            var tab = new EditAuditLogSettingsViewModel(_fixture.Shell, provider, hasManagementPermissions: true);

            await Assert.ThrowsAsync<TimeoutException>(async () => await tab.SaveCommand.Execute());

            await Eventually.True(() => _fixture.Bootstrapper.Shell.StatusUpdate == Sytaro.Core.Properties.Resources.ResourceManager.GetString("Settings_SaveError"), "the failure is shown in the status line");
        }

        [Fact]
        public async Task CredentialDefaultsTab_ShowsAFailedSaveInTheStatusLine()
        {
            _fixture.Bootstrapper.Shell.StatusUpdate = null;
            var tab = new EditCredentialDefaultSettingsViewModel(_fixture.Shell, FailingServerSettingsProvider(), hasManagementPermissions: true);
            tab.SaveConfirmation.RegisterHandler(interaction => interaction.SetOutput(true));
            tab.Configuration = await Locator.Current.GetService<ISettingsProvider>().GetApplicationConfigurationAsync();

            var result = await tab.SaveCommand.Execute();

            Assert.Null(result.SavedObject);
            await Eventually.True(() => _fixture.Bootstrapper.Shell.StatusUpdate == Sytaro.Core.Properties.Resources.ResourceManager.GetString("Settings_SaveError"), "the failure is shown in the status line");
        }

        [Fact]
        public async Task CredentialDefaultsTab_ShowsASaveThatThrowsInTheStatusLine()
        {
            _fixture.Bootstrapper.Shell.StatusUpdate = null;
            var provider = (ISettingsProvider)new FailingProvider(typeof(ISettingsProvider)).GetTransparentProxy();
            var tab = new EditCredentialDefaultSettingsViewModel(_fixture.Shell, provider, hasManagementPermissions: true);
            tab.Configuration = await Locator.Current.GetService<ISettingsProvider>().GetApplicationConfigurationAsync();

            await Assert.ThrowsAsync<TimeoutException>(async () => await tab.SaveCommand.Execute());

            await Eventually.True(() => _fixture.Bootstrapper.Shell.StatusUpdate == Sytaro.Core.Properties.Resources.ResourceManager.GetString("Settings_SaveError"), "the failure is shown in the status line");
        }

        [Fact]
        public async Task DoorDefaultsTab_ShowsAFailedSaveInTheStatusLine()
        {
            _fixture.Bootstrapper.Shell.StatusUpdate = null;
            var tab = new EditDoorDefaultSettingsViewModel(_fixture.Shell, FailingServerSettingsProvider(), hasManagementPermissions: true);
            tab.SaveConfirmation.RegisterHandler(interaction => interaction.SetOutput(true));
            tab.Configuration = await Locator.Current.GetService<ISettingsProvider>().GetApplicationConfigurationAsync();

            var result = await tab.SaveCommand.Execute();

            Assert.Null(result.SavedObject);
            await Eventually.True(() => _fixture.Bootstrapper.Shell.StatusUpdate == Sytaro.Core.Properties.Resources.ResourceManager.GetString("Settings_SaveError"), "the failure is shown in the status line");
        }

        [Fact]
        public async Task DoorDefaultsTab_ShowsASaveThatThrowsInTheStatusLine()
        {
            _fixture.Bootstrapper.Shell.StatusUpdate = null;
            var provider = (ISettingsProvider)new FailingProvider(typeof(ISettingsProvider)).GetTransparentProxy();
            var tab = new EditDoorDefaultSettingsViewModel(_fixture.Shell, provider, hasManagementPermissions: true);

            await Assert.ThrowsAsync<TimeoutException>(async () => await tab.SaveCommand.Execute());

            await Eventually.True(() => _fixture.Bootstrapper.Shell.StatusUpdate == Sytaro.Core.Properties.Resources.ResourceManager.GetString("Settings_SaveError"), "the failure is shown in the status line");
        }

        [Fact]
        public async Task CustomFieldsTab_ShowsAFailedSaveInTheStatusLine()
        {
            _fixture.Bootstrapper.Shell.StatusUpdate = null;
            var tab = new EditCustomFieldSettingsViewModel(_fixture.Shell, FailingServerSettingsProvider(), hasManagementPermissions: true);
            tab.SaveConfirmation.RegisterHandler(interaction => interaction.SetOutput(true));
            tab.Configuration = await Locator.Current.GetService<ISettingsProvider>().GetApplicationConfigurationAsync();

            var result = await tab.SaveCommand.Execute();

            Assert.Null(result.SavedObject);
            await Eventually.True(() => _fixture.Bootstrapper.Shell.StatusUpdate == Sytaro.Core.Properties.Resources.ResourceManager.GetString("Settings_SaveError"), "the failure is shown in the status line");
        }

        [Fact]
        public async Task SystemTab_ShowsAFailedSaveInTheStatusLine()
        {
            _fixture.Bootstrapper.Shell.StatusUpdate = null;
            var tab = new EditSystemSettingsViewModel(_fixture.Shell, FailingServerSettingsProvider(), hasManagementPermissions: true);
            tab.SaveConfirmation.RegisterHandler(interaction => interaction.SetOutput(true));
            tab.Configuration = await Locator.Current.GetService<ISettingsProvider>().GetApplicationConfigurationAsync();

            var result = await tab.SaveCommand.Execute();

            Assert.Null(result.SavedObject);
            await Eventually.True(() => _fixture.Bootstrapper.Shell.StatusUpdate == Sytaro.Core.Properties.Resources.ResourceManager.GetString("Settings_SaveError"), "the failure is shown in the status line");
        }

        /// <summary>
        /// The client's settings provider over service calls that fail, as when the server cannot
        /// be reached: it logs the error and returns no saved object.
        /// </summary>
        private static ISettingsProvider FailingServerSettingsProvider()
        {
            return new SettingsProvider(new FailingServiceFactory());
        }

        private sealed class FailingServiceFactory : IServiceFactory
        {
            public T CreateClient<T>() where T : IServiceContract
            {
                return (T)new FailingProvider(typeof(T)).GetTransparentProxy();
            }

            public T CreateDuplexClient<T>() where T : IServiceContract
            {
                return CreateClient<T>();
            }
        }

        private sealed class FailingProvider : RealProxy
        {
            public FailingProvider(Type type) : base(type)
            {
            }

            public override IMessage Invoke(IMessage message)
            {
                return new ReturnMessage(new TimeoutException(), (IMethodCallMessage)message);
            }
        }

        private static Sytaro.Business.Entities.SytaroConfiguration ServerConfiguration()
        {
            return SectionsFixture.AsServer(() => SectionsFixture.Server<IApplicationConfigurationService>().GetApplicationConfiguration());
        }
    }
}
