using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sytaro.Business.Contracts.ServiceContracts;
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

        private static Sytaro.Business.Entities.SytaroConfiguration ServerConfiguration()
        {
            return SectionsFixture.AsServer(() => SectionsFixture.Server<IApplicationConfigurationService>().GetApplicationConfiguration());
        }
    }
}
