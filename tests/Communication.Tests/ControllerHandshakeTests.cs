using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Google.Protobuf;
using Models.AcsController;
using CommandStatus = Models.Shared.CommandStatus;
using Sytaro.Communication.Common;
using Sytaro.Communication.Common.Models.Adv;
using Sytaro.Communication.Common.Server;
using Sytaro.Core.Context;
using Sytaro.Core.Enums;
using Xunit;
using Controller = Sytaro.Business.Entities.Controller;

namespace Communication.Tests
{
    /// <summary>
    /// The controller protocol of ControllerCommandManagerBase with a server that trusts every
    /// controller; the handlers the base passes on to do not take part here.
    /// </summary>
    public class TrustingControllerCommandManager : ControllerCommandManagerBase
    {
        public TrustingControllerCommandManager(RSACryptoServiceProvider serverKey) : base(serverKey, false) { }

        protected override bool HandshakePingCommand(Guid controllerId, HandshakePingCommand hpc) => true;
        public override string GetControllerPassword(Guid controllerId) => "controller-password";

        public override void Initialize() => throw new NotSupportedException();
        protected override SetFirmwareHardwareVersionResponse SetFirmwareHardwareVersionCommand(Guid controllerId, SetFirmwareHardwareVersionCommand sfhvc) => throw new NotSupportedException();
        protected override RequestPushResponse RequestPushCommand(Guid controllerGuid, RequestPushCommand command) => throw new NotSupportedException();
        protected override PushCardPresentedResponse HandlePushCardPresentedCommand(Guid controllerGuid, PushCardPresentedCommand command) => throw new NotSupportedException();
        protected override OfflineLockStatusResponse HandleOfflineLockStatusCommand(Guid controllerGuid, OfflineLockStatusCommand command) => throw new NotSupportedException();
        protected override SetReaderBLEAddressResponse HandleSetReaderBLEAddressCommand(Guid controllerGuid, SetReaderBLEAddressCommand command) => throw new NotSupportedException();
        protected override PushAuditsResponse HandlePushAuditsCommand(Guid controllerGuid, PushAuditsCommand command) => throw new NotSupportedException();
        protected override GetCredentialInfoResponse HandleGetCredentialInfoCommand(Guid controllerGuid, GetCredentialInfoCommand command) => throw new NotSupportedException();
        protected override BLE_ScanResultResponse HandleBleScanResultCommand(Guid controllerGuid, BLE_ScanResultCommand command) => throw new NotSupportedException();
        protected override PushInputEventAuditsResponse HandlePushInputEventAuditsCommand(Guid controllerGuid, PushInputEventAuditsCommand command) => throw new NotSupportedException();
        protected override GetACSVersionResponse GetACSVersion() => new GetACSVersionResponse { AcsVersionMajor = 7 };
        public override IList<AdvertisementDataContext> GetAdvDataContexts() => throw new NotSupportedException();
        public override Task<bool> UpdateFirmwareAsync(Guid controllerGuid, byte[] bytes) => throw new NotSupportedException();
        public override Task<bool> PushCredentialInfoAsync() => throw new NotSupportedException();
        public override Task<bool> PushOnlineDoorInfoAsync() => throw new NotSupportedException();
        public override Task<bool> ConfigureConnectorsAsync() => throw new NotSupportedException();
        public override Task<bool> UnlockDoorAsync(ISourceContext sourceContext, int doorId, Guid messageGuid) => throw new NotSupportedException();
        public override Task<bool> ToggleDoorAsync(ISourceContext sourceContext, int doorId, Guid messageGuid) => throw new NotSupportedException();
        public override Task<bool> LockdownDoorAsync(ISourceContext sourceContext, int doorId, Guid messageGuid) => throw new NotSupportedException();
        public override Task<bool> CancelLockdownDoorAsync(ISourceContext sourceContext, int doorId, Guid messageGuid) => throw new NotSupportedException();
        public override Task<bool> RequestLockInfoUpdateAsync(ISourceContext sourceContext, int doorId, Guid messageGuid) => throw new NotSupportedException();
        public override Task<bool> RequestRemoteUpdateDoorAsync(int doorId, Guid messageGuid) => throw new NotSupportedException();
        public override Task<bool> RequestRemoteUpdateFirmwareAsync(int doorId, Guid messageGuid, int firmwareId) => throw new NotSupportedException();
        public override Task<bool> RequestRemotePullLogsAsync(int doorId, Guid messageGuid, bool includeClearLogs) => throw new NotSupportedException();
        public override Task<bool> ResetReaderComms(int doorId, List<int> readerIds) => throw new NotSupportedException();
        public override Task<bool> CancelLockMessageAsync(Guid lockMessageUUID) => throw new NotSupportedException();
        public override Task<IEnumerable<LogFile>> GetLogFiles(int controllerId) => throw new NotSupportedException();
        public override ReadOnlyObservableCollection<Controller> GetPendingControllerList() => throw new NotSupportedException();
        public override Controller UpdateController(Controller o, bool resetCodes, bool overridePending = false) => throw new NotSupportedException();
        public override void TriggerControllerDoorInfoPush(Guid controllerGuid) => throw new NotSupportedException();
        public override bool TriggerControllerAuxOutput(Guid controllerGuid, int outputNumber, ActionAuxOutputTiming actionAuxOutputTiming) => throw new NotSupportedException();
        public override Task<bool> RestartControllerAsync(Guid controllerGuid, bool osRestart) => throw new NotSupportedException();
        public override Task<bool> TryPushScanRequestToControllerAsync(Guid controllerGuid) => throw new NotSupportedException();
    }

    public class ControllerHandshakeTests
    {
        private readonly Guid _controllerGuid = Guid.NewGuid();
        private readonly RSACryptoServiceProvider _controllerKey = new RSACryptoServiceProvider(2048);
        private readonly TrustingControllerCommandManager _server = new TrustingControllerCommandManager(new RSACryptoServiceProvider(2048));

        private RsaPublicKey ControllerPublicKey(bool ownFingerprint = true)
        {
            var parameters = _controllerKey.ExportParameters(false);
            var fingerprint = ownFingerprint ? Cryptography.GetFingerprint(parameters) : new byte[32];
            return new RsaPublicKey
            {
                Modulus = ByteString.CopyFrom(parameters.Modulus),
                Exponent = ByteString.CopyFrom(parameters.Exponent),
                Fingerprint = ByteString.CopyFrom(fingerprint)
            };
        }

        private AcsControllerResponsePackage SendPlain(AcsCommand command)
        {
            return _server.HandleCommand(new AcsControllerCommandPackage
            {
                ControllerUuid = GuidHelper.GetUuidByteStringFromGuid(_controllerGuid),
                ComCode = "",
                EncryptedCommand = command.ToByteString()
            });
        }

        private HandshakePingResponse Handshake()
        {
            var resp = SendPlain(new AcsCommand { HandshakePingCommand = new HandshakePingCommand { Host = "127.0.0.1", Port = 5556, RsaPublicKey = ControllerPublicKey() } });
            Assert.Equal(CommandStatus.Ok, resp.CommandStatus);
            var decrypted = Cryptography.DecryptRSA(resp.EncryptedResponse.ToByteArray(), _controllerKey.ExportParameters(true));
            return AcsResponse.Parser.ParseFrom(decrypted).HandshakePingResponse;
        }

        private AcsControllerResponsePackage SendSession(HandshakePingResponse session, byte[] key, AcsCommand command, DateTime time)
        {
            command.ControllerUuid = GuidHelper.GetUuidByteStringFromGuid(_controllerGuid);
            command.Time = DateHelper.GetMillisFromEpochUlong(time);
            return _server.HandleCommand(new AcsControllerCommandPackage
            {
                ControllerUuid = command.ControllerUuid,
                ComCode = session.ComCode,
                EncryptedCommand = ByteString.CopyFrom(Cryptography.Encrypt(command.ToByteArray(), key))
            });
        }

        [Fact]
        public void AControllerExchangesKeysGetsASessionAndReportsReaderStates()
        {
            var exchange = SendPlain(new AcsCommand { HandshakeKeyExchangeCommand = new HandshakeKeyExchangeCommand { RsaPublicKey = ControllerPublicKey() } });
            var serverKey = AcsResponse.Parser.ParseFrom(exchange.EncryptedResponse).HandshakeKeyExchangeResponse.RsaPublicKey;
            Assert.True(Cryptography.VerifyFingerprint(serverKey));

            var session = Handshake();
            Assert.True(session.Trusted);
            Assert.Equal("controller-password", session.Password);
            Assert.Equal(16, session.KeyCode.Length);
            var key = Cryptography.GetKeyBytes(session.KeyCode);

            ControllerReaderStateNotificationEventArgs reported = null;
            _server.ControllerReaderStateChangedEvent += (s, a) => reported = a;
            var command = new AcsCommand { PushReaderCommStateCommand = new PushReaderCommStateCommand() };
            command.PushReaderCommStateCommand.ReaderCommStates.Add(new ReaderCommState { ReaderId = 2 });
            var resp = SendSession(session, key, command, DateTime.UtcNow);

            Assert.Equal(CommandStatus.Ok, resp.CommandStatus);
            var answer = AcsResponse.Parser.ParseFrom(Cryptography.Decrypt(resp.EncryptedResponse.ToByteArray(), key));
            Assert.Equal(PushReaderCommStateResponse.Types.Response.Success, answer.PushReaderCommStateResponse.Response);
            Assert.Equal(_controllerGuid, reported.ControllerGuid);
            Assert.Equal(2u, reported.ReaderCommStates[0].ReaderId);
            Assert.True(_server.IsControllerConnected(_controllerGuid));
        }

        [Fact]
        public void AControllerGetsTheServerVersionBeforeItHasASession()
        {
            var resp = SendPlain(new AcsCommand { GetACSVersionCommand = new GetACSVersionCommand() });

            Assert.Equal(CommandStatus.Ok, resp.CommandStatus);
            Assert.Equal(7u, AcsResponse.Parser.ParseFrom(resp.EncryptedResponse).GetACSVersionResponse.AcsVersionMajor);
        }

        [Fact]
        public void AWrongSessionKeyAStaleTimeAndAForgedFingerprintAreRefused()
        {
            var session = Handshake();
            var ping = new AcsCommand { PingCommand = new PingCommand { Host = "127.0.0.1", Port = 5556 } };

            var wrongKey = SendSession(session, Cryptography.GetKeyBytes("another key code"), ping, DateTime.UtcNow);
            Assert.Equal(CommandStatus.UnknownTransmissionCode, wrongKey.CommandStatus);

            var stale = SendSession(session, Cryptography.GetKeyBytes(session.KeyCode), ping, DateTime.UtcNow.AddSeconds(-30));
            Assert.Equal(CommandStatus.BadTimeStamp, stale.CommandStatus);

            var forged = SendPlain(new AcsCommand { HandshakePingCommand = new HandshakePingCommand { RsaPublicKey = ControllerPublicKey(ownFingerprint: false) } });
            Assert.Equal(CommandStatus.Error, forged.CommandStatus);
        }
    }
}
