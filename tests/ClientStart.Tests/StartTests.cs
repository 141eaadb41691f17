using System.Collections.Generic;
using System.Configuration;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.ViewModels;
using Xunit;

namespace ClientStart.Tests
{
    /// <summary>
    /// The first start makes the connection profile of the application settings the active one and keeps it in the
    /// client's cache, where the next start (and the shell's profile menu) read it.
    /// </summary>
    [Collection("Client")]
    public class StartTests
    {
        private readonly ClientFixture _fixture;

        public StartTests(ClientFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task FirstStart_KeepsTheSettingsProfileAsTheActiveOne()
        {
            var profiles = await BlobCache.UserAccount.GetObject<List<ClientConfiguration>>("SavedClientConfigurations");

            var active = Assert.Single(profiles, x => x.Active);
            Assert.Equal(ConfigurationManager.AppSettings["ServiceHost"], active.Host);
            Assert.Equal(int.Parse(ConfigurationManager.AppSettings["ServiceSecurePort"]), active.ServiceSecurePort);
            Assert.Equal(int.Parse(ConfigurationManager.AppSettings["ServiceUnsecuredPort"]), active.ServiceUnsecuredPort);
            Assert.Equal(ConfigurationManager.AppSettings["IdentityAuthorityUrl"], active.IdentityAuthorityUrl);
            Assert.Equal("landelin", active.IdentityClientId);
            Assert.Equal(ConfigurationManager.AppSettings["IdentityClientSecret"], active.IdentityClientSecret);
        }

        [Fact]
        public async Task DecliningToRemoveAProfile_KeepsTheListedProfiles()
        {
            var shell = new BasicShellViewModel(_fixture.Bootstrapper.Shell);
            shell.ConfirmRemoveClientConfiguration.RegisterHandler(interaction => interaction.SetOutput(false));
            await shell.GetClientConfigurationsCommand.Execute();
            var listed = shell.ClientConfigurations.Count;

            await shell.DeleteClientConfigurationCommand.Execute(shell.ClientConfigurations[0]);

            Assert.NotEqual(0, listed);
            Assert.Equal(listed, shell.ClientConfigurations.Count);
        }
    }
}
