using System;
using System.Linq;
using Google.Protobuf;
using MobileProgrammingDevice;
using Models.AcsMpd;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Core.Common;
using Sytaro.Security;
using Sytaro.Security.Identity;
using Xunit;
using CommandStatus = Models.Shared.CommandStatus;
using LockState = Models.AcsController.DoorStateChangeCommand.Types.LockState;

namespace ServerCommunication.Tests
{
    [Collection("Server")]
    public class MobileProgrammingDeviceTests
    {
        private readonly ServerFixture _fixture;

        public MobileProgrammingDeviceTests(ServerFixture fixture)
        {
            _fixture = fixture;
            ServerFixture.UseLocalPrincipal();
        }

        /// <summary>
        /// A device set up in the client for the Administrator operator (or the one given): what its QR code holds.
        /// </summary>
        private static AcsMpdQrInfo NewDeviceQrCode(string name, Guid? operatorUserGuid = null)
        {
            Guid administrator;
            using (var identity = new SytaroIdentityDbContext())
                administrator = identity.Users.Single(x => x.UserName == "Administrator").OperatorUserGuid;
            var mpds = new OperatorMPDManager();
            var mpd = mpds.UpdateOperatorMPD(new OperatorMPD { Name = name, Enabled = true, OperatorUserGuid = operatorUserGuid ?? administrator });
            var connection = mpds.GetOperatorMPDConnectionInfo(mpd.OperatorMPDId);
            var qrCode = new AcsMpdQrInfo
            {
                ComCode = connection.ComCode,
                KeyCode = connection.KeyCode,
                Host = connection.NetworkACSAddress,
                Port = connection.NetworkMPDPort,
                ProxyInstallationId = connection.ProxyInstallationId,
                NamingConvention = connection.ProxyNamingConvention,
                IsDynamic = connection.ProxyIsDynamic
            };
            qrCode.Preferred.Add(connection.ProxyPreferredProxies);
            return qrCode;
        }

        [Fact]
        public void ADevice_GetsTheAcsTimeAndTheUserList()
        {
            new UserManager().UpdateUser(_fixture.NewUser("grace"));
            var device = new ProgrammingDevice(NewDeviceQrCode("Grace's phone"), Guid.NewGuid()) { ClockOffset = TimeSpan.FromMinutes(-5) };

            var acsTime = device.GetAcsTime();

            Assert.InRange(acsTime, DateTime.UtcNow.AddSeconds(-10), DateTime.UtcNow.AddSeconds(10));
            var users = device.GetAllLiteUsers(0, 50);
            Assert.Contains(users.LiteUsers, x => x.Name.StartsWith("Last, First grace"));
        }

        [Fact]
        public void AUserOutsideTheOperatorsOrganisations_IsNeitherReadNorChangedNorRemovedFromADevice()
        {
            var user = new UserManager().UpdateUser(_fixture.NewUser("heidi"));
            var operators = ObjectBase.Container.GetExportedValue<OperatorManager>();
            var branchOperator = operators.RegisterOperator(new Operator { UserName = "branch.clerk", Email = "branch.clerk@example.test", FirstName = "Branch", LastName = "Clerk" }, "Corr3ct-Horse-Battery!");
            new OrganizationManager().RemoveFromOrganization(branchOperator.OperatorUserId, _fixture.MasterOrganization.OrganizationGuid);
            var role = operators.UpdateOperatorRole(new Sytaro.Business.Entities.OperatorRole { Name = "DeviceUserClerks", Description = "Manage users from a device" });
            operators.SaveRoleClaims(new[] { SytaroClaimTypes.MpdClaims.ManageUsers }, role.OperatorRoleId);
            Assert.True(operators.AddRole(branchOperator.OperatorUserId, "DeviceUserClerks").Succeeded);
            var device = new ProgrammingDevice(NewDeviceQrCode("Clerk's phone", branchOperator.OperatorUserGuid), Guid.NewGuid());
            device.GetAcsTime();

            Assert.Equal(CommandStatus.SystemError, Assert.Throws<MpdCommandException>(() => device.Send(new Command { GetMpdUserCommand = new GetMpdUserCommand { UserId = user.UserId } })).Status);
            var changed = new MPDUser { UserId = user.UserId, FirstName = "Changed", LastName = "Last", UserName = "heidi", OrganizationGuid = user.OrganizationGuid.ToString() };
            Assert.Equal(CommandStatus.SystemError, Assert.Throws<MpdCommandException>(() => device.Send(new Command { SaveMpdUserCommand = new SaveMpdUserCommand { User = changed } })).Status);
            Assert.Equal(CommandStatus.SystemError, Assert.Throws<MpdCommandException>(() => device.Send(new Command { RemoveMpdUserCommand = new RemoveMpdUserCommand { UserId = user.UserId } })).Status);
            Assert.Equal("First heidi", new UserManager().GetUser(user.UserId).FirstName);

            // The Administrator's device, whose operator holds the user's organisation, reads it.
            var administratorsDevice = new ProgrammingDevice(NewDeviceQrCode("Admin phone"), Guid.NewGuid());
            administratorsDevice.GetAcsTime();
            Assert.Equal("First heidi", administratorsDevice.Send(new Command { GetMpdUserCommand = new GetMpdUserCommand { UserId = user.UserId } }).GetMpdUserResponse.User.FirstName);
        }

        [Fact]
        public void ACredentialRemovedFromADevice_LeavesItsUserAndTheUserWithTheSameId()
        {
            var users = new UserManager();
            var owner = users.UpdateUser(_fixture.NewUser("ivan"));
            var credentials = new CredentialManager();
            var credential = credentials.UpdateCredential(new Credential { Name = "Ivan's card", UserId = owner.UserId, CredentialStatus = Sytaro.Core.Enums.CredentialStatus.Active });
            while (users.GetUser(credential.CredentialId) == null)
                users.UpdateUser(_fixture.NewUser("filler" + Guid.NewGuid().ToString("N")));
            var device = new ProgrammingDevice(NewDeviceQrCode("Card desk phone"), Guid.NewGuid());
            device.GetAcsTime();

            Assert.True(device.Send(new Command { RemoveMpdCredentialCommand = new RemoveMpdCredentialCommand { CredentialId = credential.CredentialId } }).RemoveMpdCredentialResponse.Success);

            Assert.DoesNotContain(credentials.GetUserCredentials(owner.UserId), x => x.CredentialId == credential.CredentialId);
            Assert.False(users.GetUser(credential.CredentialId)?.DeleteFlag ?? true);
        }

        [Fact]
        public void AFactoryResetOfALockWhoseDoorWasRemoved_ReportsTheResetItMade()
        {
            var doors = new DoorManager();
            var door = _fixture.NewOnlineDoor("Old store room");
            doors.UpdateDoorExtendedProperties(new DoorExtendedProperties { DoorId = door.DoorId, BluetoothAddresses = new[] { "C0:FF:EE:00:35:49" } });
            doors.RemoveDoor(door.DoorId, false);
            var device = new ProgrammingDevice(NewDeviceQrCode("Locksmith phone"), Guid.NewGuid());
            device.GetAcsTime();

            var reset = new PushLockFactoryResetCommand { BluetoothAddress = "C0:FF:EE:00:35:49", MessageUuid = ByteString.CopyFrom(Guid.NewGuid().ToByteArray()) };
            var response = device.Send(new Command { PushLockFactoryResetCommand = reset }).PushLockFactoryResetResponse;

            // The door's keys were reset: the device is told so, though the lock info cache holds no removed door.
            Assert.Equal(PushLockFactoryResetResponse.Types.LockFactoryResetStatus.Success, response.LockFactoryResetStatus);
            Assert.NotNull(response.LockUpdateInfo);
        }

        [Fact]
        public void ARemoteUnlockFromADevice_UnlocksTheControllersDoor()
        {
            var (controller, door) = _fixture.ConnectedController("Staff door");
            using (controller)
            {
                var device = new ProgrammingDevice(NewDeviceQrCode("Door phone"), Guid.NewGuid());
                device.GetAcsTime();

                Assert.NotNull(device.SendRemoteDoorCommand(door.DoorId, RemoteDoorCommandAction.QuickUnlock));

                Assert.True(ServerFixture.WaitFor(() => controller.DoorStates.TryGetValue((uint)door.DoorId, out var state) && state == LockState.DscMomentaryUnlock));
            }
        }

        [Fact]
        public void AWrongKey_AStaleClockAndAnotherDeviceWithTheSameCodes_AreRefused()
        {
            var qrCode = NewDeviceQrCode("Kiosk tablet");
            var device = new ProgrammingDevice(qrCode, Guid.NewGuid());
            device.GetAcsTime();

            var wrongKey = qrCode.Clone();
            wrongKey.KeyCode = "0123456789ABCDEF0123456789ABCDEF";
            Assert.Equal(CommandStatus.InvalidAuthentication, Assert.Throws<MpdCommandException>(() => new ProgrammingDevice(wrongKey, device.MpdId).GetAcsTime()).Status);

            device.ClockOffset = TimeSpan.FromMinutes(-2);
            Assert.Equal(CommandStatus.TimestampTooOld, Assert.Throws<MpdCommandException>(() => device.GetAllLiteUsers(0, 10)).Status);

            var otherDevice = new ProgrammingDevice(qrCode, Guid.NewGuid());
            Assert.Equal(CommandStatus.InvalidAuthentication, Assert.Throws<MpdCommandException>(() => otherDevice.GetAcsTime()).Status);
        }

        [Fact]
        public void ADeviceAwayFromTheSite_ReachesTheServerThroughTheCloudProxy()
        {
            var device = new ProgrammingDevice(NewDeviceQrCode("Travel phone"), Guid.NewGuid()) { UseProxy = true };

            Assert.InRange(device.GetAcsTime(), DateTime.UtcNow.AddSeconds(-10), DateTime.UtcNow.AddSeconds(10));
        }
    }
}
