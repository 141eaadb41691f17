using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;
using Sytaro.Data.Contexts;
using Sytaro.Security;
using SytaroCloudServer;
using Xunit;
using Client = Sytaro.Client.Entities;
using ClientContracts = Sytaro.Client.Contracts;

namespace CloudAndGroups.Tests
{
    /// <summary>
    /// The cloud service (mobile credentials) against the cloud stand-in on loopback: set up as
    /// the server's start does from a cloud token file, then synced by the client's mobile
    /// credential provider.
    /// </summary>
    [Collection("Groups")]
    public class SytaroCloudServiceTests : IDisposable
    {
        private static readonly byte[] ReservedId = { 1, 0, 0, 0, 0, 0, 0, 7 };

        private readonly GroupsFixture _fixture;
        private readonly string _prefix = $"http://127.0.0.1:{GroupsFixture.FreePort()}/";
        private readonly CloudServer _cloud;

        public SytaroCloudServiceTests(GroupsFixture fixture)
        {
            _fixture = fixture;
            _cloud = new CloudServer(_prefix, TimeSpan.FromHours(1));
            _cloud.AddAccount("acs-groups", "groups-token");
            _cloud.Start();
        }

        public void Dispose()
        {
            _cloud.Dispose();
        }

        [Fact]
        public void ASettingsManagerSyncsTheMobileUsersToTheCloud_AUserManagerIsRefused()
        {
            GroupsFixture.AsServer(() => GroupsFixture.Service<ISytaroCloudService>().UpdateMobileCredentialSettings(new MobileCredentialSettings
            {
                AcsName = "Groups test",
                Host = _prefix,
                McAcsId = "acs-groups",
                McToken = "groups-token",
                IsEnabled = true
            }));
            var user = TestData.AddUser(_fixture, "mc-ann");
            AddMobileCredential(user);
            using (var device = new HttpClient())
            {
                var reserve = new StringContent(JsonConvert.SerializeObject(new[] { ReservedId }), Encoding.UTF8, "application/json");
                device.PostAsync(_prefix + "api/v1/devices/acs-groups/credential-ids", reserve).Result.EnsureSuccessStatusCode();
            }
            var client = _fixture.Client<ISytaroCloudService, ClientContracts.ISytaroCloudService>();

            GroupsFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.SettingsManagementModuleManage);
            var settings = client.GetMobileCredentialSettings();
            Assert.Equal("groups-token", settings.McToken);
            Assert.Equal(_prefix, settings.Host);

            client.RebuildAndSync();
            var watch = Stopwatch.StartNew();
            var status = client.GetMobileCredentialStatus();
            while (status.UpdateStateInfo.UpdateState != Client.UpdateState.NONE && watch.Elapsed < TimeSpan.FromSeconds(60))
            {
                Assert.NotEqual(Client.UpdateState.ERROR, status.UpdateStateInfo.UpdateState);
                Thread.Sleep(200);
                status = client.GetMobileCredentialStatus();
            }
            Assert.Equal(100, status.UpdateStateInfo.Percentage);
            Assert.Equal(1, status.UsedCredentials);

            using (var device = new HttpClient())
            {
                var cloudUser = JObject.Parse(device.GetStringAsync(_prefix + "api/v1/devices/acs-groups/users/mc-ann@example.test").Result);
                Assert.Equal(Convert.ToBase64String(ReservedId), (string)cloudUser["Credentials"][0]["CredentialId"]);
            }

            GroupsFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.UserModuleManage);
            ServiceAssert.Refused(() => client.RebuildAndSync(), "settingsmanagement");
        }

        private void AddMobileCredential(User user)
        {
            using (var context = new CommonModelContext())
            {
                context.Credentials.Add(new Credential
                {
                    UserId = user.UserId,
                    Name = "Phone",
                    CredentialStatus = CredentialStatus.Active,
                    ActivationDate = DateTime.UtcNow.AddDays(-1),
                    ExpirationDate = DateTime.UtcNow.AddYears(1),
                    RevalidationDate = DateTime.UtcNow,
                    CardLastWrittenDate = DateTime.UtcNow,
                    EnableMobileCredential = true
                });
                context.SaveChanges();
            }
        }
    }
}
