using System;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Infrastructure.Interception;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using ControllerDevice;
using Google.Protobuf;
using LandeVex;
using Models.Card;
using Models.Shared;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Core.Common;
using Sytaro.Core.Context;
using Sytaro.Core.Enums;
using Xunit;
using LockState = Models.AcsController.DoorStateChangeCommand.Types.LockState;

namespace ServerCommunication.Tests
{
    [Collection("Server")]
    public class ControllerTests
    {
        private readonly ServerFixture _fixture;

        public ControllerTests(ServerFixture fixture)
        {
            _fixture = fixture;
            ServerFixture.UseLocalPrincipal();
        }

        [Fact]
        public void ATrustedController_GetsItsDoorConfigurationAndTheCredentialsPushed()
        {
            var door = _fixture.NewOnlineDoor("Lobby");
            var user = new UserManager().UpdateUser(_fixture.NewUser("ada"));
            var credentials = new CredentialManager();
            var cryptoId = new byte[] { 0x10, 0x20, 0x30, 0x40, 0x50, 0x60, 0x70, 0x80 };
            var credential = credentials.UpdateCredential(new Credential { Name = "Ada's card", UserId = user.UserId, CredentialStatus = CredentialStatus.Active, CryptoCredentialId = cryptoId });
            credentials.SavePrivilege(new PrivilegeItem { ItemType = PrivilegeItemType.Door, ItemId = door.DoorId, ParentId = credential.CredentialId, TimeScheduleId = _fixture.AlwaysScheduleId });

            var (device, _) = _fixture.ConnectedController("Lobby", door);
            using (device)
            {
                Assert.True(ServerFixture.WaitFor(() => device.DoorInfo != null && device.Connectors != null && device.IOConfig != null && device.Scan != null));
                Assert.True(ServerFixture.WaitFor(() => device.Credentials.Any(x => x.CryptoIdCredentialId.ToByteArray().SequenceEqual(cryptoId))));
            }
        }

        [Fact]
        public void ABeaconingController_IsHeldUntilAllowed_ThenGetsTheServersLocationAndConnects()
        {
            using (var device = new DoorController(null, Guid.NewGuid(), new RSACryptoServiceProvider(2048)))
            {
                device.Start();
                var found = Task.Run(() => device.FindServer(_fixture.Server.ControllerBeaconPort));

                // An operator allows the held check-in, as from the Beacons section.
                var beacons = new BeaconManager();
                var checkIn = ServerFixture.WaitFor(() => beacons.GetPendingBeaconInfos().FirstOrDefault(x => x.BeaconType == BeaconType.Controller && x.Address == "127.0.0.1"));
                Assert.NotNull(checkIn);
                Assert.False(found.IsCompleted);
                beacons.AllowResponseForAddress(checkIn.Address);

                Assert.True(found.Wait(TimeSpan.FromSeconds(30)));
                Assert.Equal(_fixture.Server.ControllerPort, (int)found.Result.Port);
                Assert.False(device.Connect());
                Assert.NotNull(ServerFixture.WaitFor(() => new ControllerManager().GetPendingControllers().SingleOrDefault(x => x.ControllerGuid == device.ControllerGuid)));
            }
        }

        [Fact]
        public void ADoorStateChangeTheControllerReports_ReachesTheDoorStateManager()
        {
            var (device, door) = _fixture.ConnectedController("Garage");
            using (device)
            {
                device.ReportDoorState((uint)door.DoorId, LockState.DscUnlock, doorOpen: true);

                var doorStates = ObjectBase.Container.GetExportedValue<IDoorStateService>();
                var state = ServerFixture.WaitFor(() => doorStates.GetDoorStateNotifications().FirstOrDefault(x => x.DoorId == door.DoorId && x.LockState == Sytaro.Core.Enums.LockState.UNLOCK));
                Assert.NotNull(state);
            }
        }

        [Fact]
        public void AnAuditTheControllerPushes_ReachesTheAuditLog()
        {
            var (device, door) = _fixture.ConnectedController("Loading dock");
            using (device)
            {
                var audits = new Audits();
                audits.Audits_.Add(new Audit
                {
                    DateTime = new Models.Shared.DateTime { UnixDateTime = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds() },
                    Id = ByteString.CopyFrom(new byte[] { 9, 9, 9, 9, 9, 9, 9, 9 }),
                    Event = new EventUnion { Group = EventUnion.Types.EventType.ValidAccess, ValidAccess = ValidAccess.Entry }
                });

                Assert.True(device.PushAudits(ProtoBufCaster.CreateAuditFile(audits)));

                var logs = new AuditLogManager().GetLatestAuditLogs(20, 0);
                Assert.Contains(logs, x => x.SourceEntityId == door.DoorId && x.EventCode?.EventCodeType == EventCodeType.VALID_ACCESS);
            }
        }

        [Fact]
        public void TheSameCardAuditFileSentTwice_IsBufferedWithTheSameHash()
        {
            var (device, _) = _fixture.ConnectedController("Records room");
            using (device)
            {
                var audits = new Audits();
                audits.Audits_.Add(new Audit
                {
                    DateTime = new Models.Shared.DateTime { UnixDateTime = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds() },
                    Id = ByteString.CopyFrom(new byte[] { 7, 7, 7, 7, 7, 7, 7, 7 }),
                    Event = new EventUnion { Group = EventUnion.Types.EventType.ValidAccess, ValidAccess = ValidAccess.Entry }
                });
                var auditFile = ProtoBufCaster.CreateAuditFile(audits);
                // A mobile id (top bit set): its card audit is buffered under the id without the mobile bit.
                var cryptoId = new byte[] { 0x9A, 0x21, 0x32, 0x43, 0x54, 0x65, 0x76, 0x87 };
                var recorder = new AuditBufferInsertRecorder("CARD_AUDIT_1A21324354657687");
                DbInterception.Add(recorder);
                try
                {
                    for (int i = 0; i < 2; i++)
                    {
                        var card = new Models.AcsController.CredentialInfoCardPresented
                        {
                            CryptoIdCredentialId = ByteString.CopyFrom(cryptoId),
                            UserFileStruct = ByteString.CopyFrom(new byte[] { 1, 2, 3 }),
                            AuditFileStruct = ByteString.CopyFrom(auditFile)
                        };
                        var command = new Models.AcsController.PushCardPresentedCommand();
                        command.CredentialInfo.Add(card);
                        device.Send(new Models.AcsController.AcsCommand { PushCardPresentedCommand = command });
                    }
                }
                finally
                {
                    DbInterception.Remove(recorder);
                }

                Assert.Equal(2, recorder.Hashes.Count);
                Assert.Equal(recorder.Hashes[0], recorder.Hashes[1]);
            }
        }

        /// <summary>
        /// Notes the AuditBundleHashCode of each audit buffer row inserted with the given source.
        /// </summary>
        private class AuditBufferInsertRecorder : IDbCommandTreeInterceptor
        {
            private readonly string _source;

            public AuditBufferInsertRecorder(string source)
            {
                _source = source;
            }

            public System.Collections.Generic.List<object> Hashes { get; } = new System.Collections.Generic.List<object>();

            public void TreeCreated(DbCommandTreeInterceptionContext interceptionContext)
            {
                if (!(interceptionContext.Result is DbInsertCommandTree insert))
                    return;
                var values = insert.SetClauses.Cast<DbSetClause>()
                    .Where(x => x.Value is DbConstantExpression)
                    .ToDictionary(x => ((DbPropertyExpression)x.Property).Property.Name, x => ((DbConstantExpression)x.Value).Value);
                if (values.TryGetValue("ComCode", out var source) && _source.Equals(source) && values.TryGetValue("AuditBundleHashCode", out var hash))
                    lock (Hashes)
                        Hashes.Add(hash);
            }
        }

        [Fact]
        public void AnUnlockSentFromTheDoorManager_UnlocksTheControllersDoor()
        {
            var (device, door) = _fixture.ConnectedController("Side entrance");
            using (device)
            {
                var operatorContext = new SourceContext { Id = 1, Name = "Administrator", ContextType = ContextType.SystemOperator };
                Assert.True(new DoorManager().SendUnlockDoorMessage(operatorContext, door.DoorId, Guid.NewGuid()));

                var command = Assert.Single(device.DoorCommands);
                Assert.Equal(Models.AcsController.Stimuli.DscVcpPassThrough, command.Stimuli);
                Assert.Equal(LockState.DscMomentaryUnlock, device.DoorStates[(uint)door.DoorId]);
            }
        }

        [Fact]
        public void AnAuxOutputTriggeredByAnOperator_DrivesTheControllersOutput()
        {
            var (device, _) = _fixture.ConnectedController("Gate");
            using (device)
            {
                // The controller's first output (port 1) is active high by default.
                Assert.True(new ControllerManager().TriggerAuxOutput(device.ControllerGuid, 1, ActionAuxOutputTiming.KeepOn));

                Assert.True(device.Outputs[1]);
            }
        }

        [Fact]
        public void TheControllersLogFiles_AreReadBackForTheOperator()
        {
            var (device, _) = _fixture.ConnectedController("Parking");
            using (device)
            {
                var controllers = new ControllerManager();
                var controller = controllers.GetControllerByControllerGuid(device.ControllerGuid);

                var logFile = Assert.Single(controllers.GetLogFiles(controller.ControllerId));
                Assert.Equal("controller.log", logFile.FileName);
                Assert.Contains(device.ControllerGuid.ToString(), System.Text.Encoding.UTF8.GetString(logFile.LogFileBytes));
            }
        }

        [Fact]
        public void AControllerShowingAnotherKeyThanTheTrustedOne_GetsNoSession()
        {
            var (device, door) = _fixture.ConnectedController("Back office");
            device.Dispose();

            using (var impostor = new DoorController(_fixture.ControllerAddress, device.ControllerGuid, new RSACryptoServiceProvider(2048)))
            {
                impostor.Start();
                Assert.False(impostor.Connect());
            }
        }
    }
}
