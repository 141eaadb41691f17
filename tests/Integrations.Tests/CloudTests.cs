using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sytaro.Communication.MibeVik;
using Sytaro.Communication.MibeVik.Models;
using Sytaro.Core.Enums;
using SytaroCloudServer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Integrations.Tests
{
    /// <summary>
    /// The cloud service (003) against the cloud stand-in on loopback. The phones' and the cloud's
    /// own side are played through the stand-in's api/v1/devices calls.
    /// </summary>
    public class CloudTests : IDisposable
    {
        private static readonly byte[] ReservedId1 = { 1, 0, 0, 0, 0, 0, 0, 1 };
        private static readonly byte[] ReservedId2 = { 1, 0, 0, 0, 0, 0, 0, 2 };
        private static readonly byte[] UnreservedId = { 9, 9, 9, 9, 9, 9, 9, 9 };

        private readonly string _prefix = Loopback.FreePrefix();
        private readonly CloudServer _server;
        private readonly CloudConfiguration _config;
        private readonly HttpClient _device = new HttpClient();

        public CloudTests()
        {
            _server = new CloudServer(_prefix, TimeSpan.FromHours(1));
            _server.AddAccount("acs-1", "mc-token");
            _server.Start();
            _config = new CloudConfiguration { Host = _prefix, McAcsId = "acs-1", McToken = "mc-token" };
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        [Fact]
        public async Task ReservedCredentialsArePushedAndLockDataIsPulled()
        {
            var cloud = new SytaroCloudApiServiceFactory().GetApiService(_config);
            Assert.Equal(PingResponse.SUCCESS, await cloud.PingAsync());

            await DevicePost("credential-ids", new[] { ReservedId1, ReservedId2 });
            var reservations = await cloud.GetCredentialIdsAsync();
            Assert.Equal(2, reservations.Total);
            Assert.Contains(reservations.CredentialIds, x => x.SequenceEqual(ReservedId2));

            var refused = await cloud.SetUsersAsync(new List<AcsUserViewModel>
            {
                User("Alice", "alice@sytaro.test", ReservedId1),
                User("Bob", "bob@sytaro.test", UnreservedId),
            });
            var refusal = Assert.Single(refused);
            Assert.Equal("bob@sytaro.test", refusal.EmailAddress);
            Assert.Equal(BadCredentialIdReason.CREDENTIAL_ID_NOT_RESERVED_BY_ACS, refusal.BadCredentialIdReason);

            refused = await cloud.PatchUsersAsync(new AcsUsersPatchViewModel
            {
                UpsertAcsUsers = new List<AcsUserViewModel> { User("Carol", "carol@sytaro.test", ReservedId1) },
                DeleteAcsUserEmailAddresses = new List<string> { "bob@sytaro.test" },
            });
            Assert.Equal("alice@sytaro.test", Assert.Single(refused).OtherUserEmailAddress);
            var alice = JObject.Parse(await _device.GetStringAsync(_prefix + "api/v1/devices/acs-1/users/alice@sytaro.test"));
            Assert.Equal(Convert.ToBase64String(ReservedId1), (string)alice["Credentials"][0]["CredentialId"]);

            cloud.SetAllowNotificationConnect(true);
            var notified = cloud.GetNotificationObservable().FirstAsync().Timeout(TimeSpan.FromSeconds(20)).ToTask();
            await Task.Delay(300);
            await DevicePost("lock-data", new { DoorId = 7, LockDataType = "AUDIT", Data = new byte[] { 1, 2, 3 } });
            await DevicePost("lock-data", new { DoorId = 8, LockDataType = "AUDIT_MC_KEY", Data = new byte[] { 4 } });
            Assert.Equal(NotificationType.PENDING_LOCK_DATA, (await notified).NotificationType);

            var page = await cloud.GetLockDatasAsync();
            Assert.Equal(2, page.Total);
            var first = page.LockDatas.First();
            Assert.Equal(7, first.DoorId);
            Assert.Equal(LockDataTypeEnum.AUDIT, first.GetLockDataType());
            Assert.Equal(new byte[] { 1, 2, 3 }, first.Data);
            Assert.Equal(1, (await cloud.DeleteLockDataBeforeAndIncludingIdAsync(first.Id)).Total);
            Assert.Equal(8, (await cloud.GetLockDatasAsync()).LockDatas.Single().DoorId);
        }

        [Fact]
        public async Task SwitchTechDataGoesOutInOrderAndEventsComeBackOnce()
        {
            var cloud = new SytaroCloudApiService(_config);
            var early = await cloud.SetExternalAccessDataAsync(new AcsAccessDataViewModel());
            Assert.False(early.Success);
            Assert.Equal("NOT_REGISTERED", early.FailureCode);

            Assert.True((await cloud.EnsureSwitchTechRegistrationAsync()).Success);
            Assert.Equal("INITIAL_SYNC_INCOMPLETE", (await cloud.SetExternalAccessDataAsync(new AcsAccessDataViewModel())).FailureCode);
            Assert.True((await cloud.SetExternalCredentials(new[]
            {
                new AcsExternalCredentialViewModel { CredentialId = 41, Pin = "1234", ExternalStatus = ExternalStatus.Claimed },
            })).Success);
            Assert.True((await cloud.SetExternalAccessDataAsync(new AcsAccessDataViewModel
            {
                Privileges = new[] { new AcsPrivilegeViewModel { CredentialId = 41, DoorId = 7 } },
            })).Success);
            Assert.Equal(ExternalStatus.Claimed, (await cloud.GetExternalCredential(ExternalSystemType.SwitchTech, 41)).ExternalStatus);
            Assert.Null(await cloud.GetExternalCredential(ExternalSystemType.SwitchTech, 42));

            await DevicePost("external/SwitchTech/events", new ExternalDeviceLog { DeviceEventBytes = new byte[] { 8, 7 } });
            var events = await cloud.GetLatestExternalEvents(ExternalSystemType.SwitchTech, 0);
            Assert.True(events.HasDeviceLogs);
            Assert.Equal(new byte[] { 8, 7 }, events.DeviceLogs.Single().DeviceEventBytes);
            var again = await cloud.GetLatestExternalEvents(ExternalSystemType.SwitchTech, events.ReportedResultsDateTimeHistory);
            Assert.False(again.HasDeviceLogs);
        }

        [Fact]
        public async Task PingTellsUnreachableHostFromRefusedAccount()
        {
            var unreachable = new SytaroCloudApiService(new CloudConfiguration { Host = Loopback.FreePrefix(), McAcsId = "acs-1", McToken = "mc-token" });
            Assert.Equal(PingResponse.UNREACHABLE_HOST, await unreachable.PingAsync());

            var refused = new SytaroCloudApiService(new CloudConfiguration { Host = _prefix, McAcsId = "acs-1", McToken = "wrong" });
            Assert.Equal(PingResponse.INVALID_CREDENTIALS, await refused.PingAsync());
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => refused.GetLockDataTotalAsync());
        }

        [Fact]
        public async Task EndedSessionIsSignedInAgain()
        {
            var cloud = new SytaroCloudApiService(_config);
            Assert.Equal(0, (await cloud.GetLockDataTotalAsync()).Total);
            _server.EndSessions();
            Assert.True(await cloud.SetDoorsAsync(new List<AcsDoorViewModel> { new AcsDoorViewModel { DoorId = 7, Name = "Main" } }));
        }

        private static AcsUserViewModel User(string name, string email, byte[] credentialId)
        {
            return new AcsUserViewModel
            {
                Name = name,
                EmailAddress = email,
                Credentials = new List<AcsUserCredentialViewModel>
                {
                    new AcsUserCredentialViewModel { Name = name + "'s phone", CredentialId = credentialId, DoorIds = new[] { 7 } },
                },
            };
        }

        private async Task DevicePost(string route, object body)
        {
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            (await _device.PostAsync(_prefix + "api/v1/devices/acs-1/" + route, content)).EnsureSuccessStatusCode();
        }
    }
}
