using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Splat;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.ViewModels;
using SytaroCloudServer;
using Xunit;
using ServerCredential = Sytaro.Business.Entities.Credential;
using ServerSettings = Sytaro.Business.Entities.MobileCredentialSettings;
using ServerUser = Sytaro.Business.Entities.User;

namespace Sections.Tests
{
    /// <summary>
    /// The mobile credentials section against the cloud stand-in on loopback, through its provider
    /// and list rows (its view model holds the WPF issues document, which does not load here): the
    /// settings are saved to the server, and a user's mobile credential is turned off and saved.
    /// </summary>
    [Collection("Sections")]
    public class MobileCredentialsSectionTests : IDisposable
    {
        private readonly SectionsFixture _fixture;
        private readonly string _prefix = $"http://127.0.0.1:{FreePort()}/";
        private readonly CloudServer _cloud;

        public MobileCredentialsSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
            _cloud = new CloudServer(_prefix, TimeSpan.FromHours(1));
            _cloud.AddAccount("acs-sections", "sections-token");
            _cloud.Start();
        }

        public void Dispose()
        {
            SectionsFixture.AsServer(() => SectionsFixture.Server<ISytaroCloudService>().UpdateMobileCredentialSettings(new ServerSettings { IsEnabled = false }));
            _cloud.Dispose();
        }

        [Fact]
        public async Task ProviderAndRow_SaveTheCloudSettings_AndAUsersMobileCredential()
        {
            var user = SectionsFixture.AsServer(() => SectionsFixture.Server<IUserService>().UpdateUser(new ServerUser
            {
                FirstName = "Mia",
                LastName = "Strand",
                Email = "mia.strand@example.test",
                OrganizationId = _fixture.MasterOrganization.OrganizationId,
                OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid,
            }));
            var credential = SectionsFixture.AsServer(() => SectionsFixture.Server<ICredentialService>().UpdateCredential(new ServerCredential
            {
                UserId = user.UserId,
                Name = "Phone",
                CredentialStatus = CredentialStatus.Active,
                ActivationDate = DateTime.UtcNow.AddDays(-1),
                ExpirationDate = DateTime.UtcNow.AddYears(1),
                RevalidationDate = DateTime.UtcNow,
                EnableMobileCredential = true,
            }));
            var provider = Locator.Current.GetService<IMobileCredentialProvider>();

            await provider.UpdateSettingsCommandAsync(new Sytaro.Client.Entities.MobileCredentialSettings
            {
                AcsName = "Sections test",
                Host = _prefix,
                McAcsId = "acs-sections",
                McToken = "sections-token",
                IsEnabled = true,
            });
            var settings = SectionsFixture.AsServer(() => SectionsFixture.Server<ISytaroCloudService>().GetMobileCredentialSettings());
            Assert.Equal(_prefix, settings.Host);
            Assert.Equal("sections-token", settings.McToken);

            await provider.RefreshAsync();
            var row = new MobileCredentialUserViewModel(provider.All.Lookup(user.UserId).Value, provider);
            row.Credentials.Single(x => x.CredentialId == credential.CredentialId).EnableMobileCredential = false;
            Assert.True(row.CanSave);
            await row.SaveAsync();

            Assert.False(SectionsFixture.AsServer(() => SectionsFixture.Server<ICredentialService>().GetCredential(credential.CredentialId)).EnableMobileCredential);
            Assert.False(row.CanSave);
        }

        [Fact]
        public void AdvancedFilter_OpensASavedFilterWithItsRules()
        {
            var startsWith = new AdvancedFilter<CredentialSearchableProperties, UsingRule, string> { SearchProperty = CredentialSearchableProperties.Name, SelectedRule = UsingRule.StartsWith, SearchValue = "Phone" };
            var lessThan = new AdvancedFilter<CredentialSearchableProperties, UsingRule, string> { SearchProperty = CredentialSearchableProperties.CredentialId, SelectedRule = UsingRule.LessThan, SearchValue = "100" };
            var isFalse = new AdvancedFilter<CredentialSearchableProperties, UsingRule, string> { SearchProperty = CredentialSearchableProperties.Blacklist, SelectedRule = UsingRule.IsFalse };
            var after = new AdvancedFilter<CredentialSearchableProperties, UsingRule, string> { SearchProperty = CredentialSearchableProperties.ExpirationDate, SelectedRule = UsingRule.GreaterThan, SearchValue = new DateTime(2025, 1, 1).ToShortDateString() };

            _ = new MobileCredentialAdvancedFilterGroupViewModel(new AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>
            {
                Filters = new List<AdvancedFilter<CredentialSearchableProperties, UsingRule, string>> { startsWith, lessThan, isFalse, after }
            });

            Assert.Equal(UsingRule.StartsWith, startsWith.SelectedRule);
            Assert.Equal(UsingRule.LessThan, lessThan.SelectedRule);
            Assert.Equal(UsingRule.IsFalse, isFalse.SelectedRule);
            Assert.Equal(UsingRule.GreaterThan, after.SelectedRule);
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
