using System.Collections.Generic;
using System.Linq;
using Google.Protobuf;
using Models.AcsController;
using Models.AcsMpd;
using Models.OfflineLock;
using Models.Shared;
using Sytaro.Communication.Common;
using Sytaro.Communication.Common.ModelConverters;
using Sytaro.Communication.Common.ModelConverters.Exceptions;
using Xunit;

namespace Models.Tests
{
    // One class: MessageHelper.compress is static, so these tests must not run side by side.
    public class ProtocolRoundTripTests
    {
        private static byte[] Reassemble(List<byte[]> packets, int headerLength)
        {
            Assert.Equal(new byte[] { 1 }, packets.Last());
            return packets.Take(packets.Count - 1).SelectMany(p => p.Skip(headerLength)).ToArray();
        }

        [Fact]
        public void ControllerCommandPackage_SurvivesCompressionAndPackets()
        {
            var command = new AcsCommand
            {
                ControllerUuid = ByteString.CopyFrom(new byte[16] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 }),
                Time = 1700000000000,
                PingCommand = new PingCommand { Host = "localhost", Port = 8031 }
            };
            var package = new AcsControllerCommandPackage
            {
                ControllerUuid = command.ControllerUuid,
                ComCode = "ABCDEFGHIJKLMNOP",
                EncryptedCommand = command.ToByteString()
            };

            MessageHelper.compress = true;
            try
            {
                var header = new byte[] { 0xA5, 0x01 };
                var packets = Packetizer.Packetize(header, MessageHelper.PackMessage(package.ToByteArray()), 20, true);
                Assert.All(packets.Take(packets.Count - 1), p => Assert.True(p.Length <= 20 && p[0] == 0xA5));

                var received = AcsControllerCommandPackage.Parser.ParseFrom(MessageHelper.UnpackMessage(Reassemble(packets, header.Length)));
                Assert.Equal(package, received);
                Assert.Equal(command, AcsCommand.Parser.ParseFrom(received.EncryptedCommand));
            }
            finally
            {
                MessageHelper.compress = false;
            }
        }

        [Fact]
        public void MpdLockUpdateResponse_CarriesLockBundlesAndStatus()
        {
            var blacklist = new BlacklistBundle { Wipe = true };
            blacklist.BlacklistedCards.Add(new BlockedCard
            {
                EncodedId = ByteString.CopyFrom(new byte[] { 0, 0, 0, 0, 0, 0, 0x75, 0x30 }),
                Expiration = new DateTime { UnixDateTime = 1893456000 }
            });
            var union = new MessageUnion
            {
                Type = MessageUnion.Types.MessageType.BlacklistBundle,
                Bundle = ByteString.CopyFrom(new BlacklistBundleSerializer().Serialize(blacklist))
            };
            var info = new LockUpdateInfo { LockId = 7, Version = 3 };
            info.MessageUnionPackages.Add(new MessageUnionPackage { MessageUnion = ByteString.CopyFrom(new MessageUnionSerializer().Serialize(union)) });
            var response = new Response { Time = 1700000000000, GetLockUpdateInfoResponse = new GetLockUpdateInfoResponse { UpdateInfosTotal = 1 } };
            response.GetLockUpdateInfoResponse.UpdateInfos.Add(info);

            var package = new AcsMpdResponsePackage
            {
                CommandStatus = CommandStatus.Success,
                EncryptedResponse = ByteString.CopyFrom(MessageHelper.PackMessage(response.ToByteArray()))
            };

            var received = AcsMpdResponsePackage.Parser.ParseFrom(package.ToByteArray());
            Assert.Equal(CommandStatus.Success, received.CommandStatus);
            var receivedResponse = Response.Parser.ParseFrom(MessageHelper.UnpackMessage(received.EncryptedResponse.ToByteArray()));
            var receivedUnion = new MessageUnionSerializer().Deserialize(
                receivedResponse.GetLockUpdateInfoResponse.UpdateInfos[0].MessageUnionPackages[0].MessageUnion.ToByteArray());
            Assert.Equal(MessageUnion.Types.MessageType.BlacklistBundle, receivedUnion.Type);
            Assert.Equal(blacklist, new BlacklistBundleSerializer().Deserialize(receivedUnion.Bundle.ToByteArray()));
        }

        [Fact]
        public void BlacklistOfMoreCardsThanItsCountByteHolds_KeepsCountAndCardsInStep()
        {
            var blacklist = new BlacklistBundle { Wipe = true };
            for (var i = 1; i <= 300; i++)
            {
                blacklist.BlacklistedCards.Add(new BlockedCard
                {
                    EncodedId = ByteString.CopyFrom(new byte[] { 0, 0, 0, 0, 0, 0, (byte)(i >> 8), (byte)i }),
                    Expiration = new DateTime { UnixDateTime = 1893456000 }
                });
            }

            var received = new BlacklistBundleSerializer().Deserialize(new BlacklistBundleSerializer().Serialize(blacklist));

            Assert.Equal(blacklist.BlacklistedCards.Take(255), received.BlacklistedCards);
        }

        private static CalendarBundle Holidays()
        {
            var calendar = new CalendarBundle();
            calendar.CalendarEvents.Add(new CalendarEvent
            {
                EventType = CalendarEvent.Types.EventType.Holiday,
                DayType = CalendarEvent.Types.DayType.Date,
                DateEvent = new DateEvent { Year = 2025, StartMonth = 12, StartCalendarDay = 25, StartTime = 0, Duration = 1440 }
            });
            calendar.CalendarEvents.Add(new CalendarEvent
            {
                EventType = CalendarEvent.Types.EventType.Holiday,
                Annual = true,
                DayType = CalendarEvent.Types.DayType.Relative,
                RelativeEvent = new RelativeEvent { StartMonth = 11, StartDayOccurence = 4, StartDay = 4, StartTime = 480, Duration = 600 }
            });
            return calendar;
        }

        [Fact]
        public void OfflineLockMessage_CarriesCalendarBundleToTheLock()
        {
            var calendarBytes = new CalendarBundleSerializer().Serialize(Holidays());
            Assert.Equal(CalendarBundleSerializer.LENGTH, calendarBytes.Length);
            var union = new MessageUnion { Type = MessageUnion.Types.MessageType.CalendarBundle, Bundle = ByteString.CopyFrom(calendarBytes) };
            var lockMessage = new LockMessage { BluetoothAddress = "C0:FF:EE:00:00:01", LockMessageType = LockMessage.Types.LockMessageType.LmLockConfig };
            lockMessage.MessageUnions.Add(ByteString.CopyFrom(new MessageUnionSerializer().Serialize(union)));
            lockMessage.BleKeys.Add(new Key { KeyVersion = 2, KeyBytes = ByteString.CopyFrom(new byte[16]) });

            var received = LockMessage.Parser.ParseFrom(lockMessage.ToByteArray());
            Assert.Equal(lockMessage, received);
            var receivedUnion = new MessageUnionSerializer().Deserialize(received.MessageUnions[0].ToByteArray());
            var calendar = new CalendarBundleSerializer().Deserialize(receivedUnion.Bundle.ToByteArray());

            var expected = Holidays();
            expected.CalendarEvents[0].Annual = false;
            expected.CalendarEvents[1].RelativeEvent.Year = 0;
            Assert.Equal(expected, calendar);
        }

        [Fact]
        public void CalendarBundle_WithACorruptedByte_FailsItsCrc()
        {
            var bytes = new CalendarBundleSerializer().Serialize(Holidays());
            bytes[5] ^= 0x01;

            Assert.Throws<CRCException>(() => new CalendarBundleSerializer().Deserialize(bytes));
        }

        [Fact]
        public void MessageUnion_LongerDeclaredLengthThanBytes_KeepsWhatArrived()
        {
            var bytes = new MessageUnionSerializer().Serialize(new MessageUnion
            {
                Type = MessageUnion.Types.MessageType.RequestBundle,
                Bundle = ByteString.CopyFrom(new MpdRequestSerializer().Serialize(new MpdRequest { RequestType = MpdRequest.Types.BundleType.Audits, Index = 1 }))
            });

            var union = new MessageUnionSerializer().Deserialize(bytes.Take(bytes.Length - 1).ToArray());

            Assert.Equal(MessageUnion.Types.MessageType.RequestBundle, union.Type);
            Assert.Equal(bytes.Skip(3).Take(bytes.Length - 4), union.Bundle.ToByteArray());
        }

        [Fact]
        public void AuditBundle_RoundTripsEachEventGroup()
        {
            var bundle = new AuditBundle();
            var events = new[]
            {
                new EventUnion { Group = EventUnion.Types.EventType.ValidAccess, ValidAccess = ValidAccess.ExitUnderLockdown },
                new EventUnion { Group = EventUnion.Types.EventType.InvalidAccess, InvalidAccess = InvalidAccess.CredentialHasExpired },
                new EventUnion { Group = EventUnion.Types.EventType.ContactPoint, ContactPoint = ContactPoint.DodFaultOpen },
                new EventUnion { Group = EventUnion.Types.EventType.LockEvent, LockEvent = LockEvent.DeadboltLockedDoor },
                new EventUnion { Group = EventUnion.Types.EventType.Communications, Communications = Communications.CommunicationRestoredToSytaroHost },
                new EventUnion { Group = EventUnion.Types.EventType.DoorAlert, DoorAlert = DoorAlert.DoorForcedOpen },
            };
            uint time = 1700000000;
            foreach (var e in events)
            {
                bundle.AuditLog.Add(new Audit
                {
                    DateTime = new DateTime { UnixDateTime = time++ },
                    Id = ByteString.CopyFrom(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }),
                    Event = e,
                    EventDetails = 513
                });
            }

            var received = new AuditBundleSerializer().Deserialize(new AuditBundleSerializer().Serialize(bundle));

            Assert.Equal(bundle, received);
        }

        [Fact]
        public void LockdownConfigurationByte_PacksDelayUnitsAndFlags()
        {
            var config = new LockdownConfigurationSerializer().DeserializeByte(0xA5);

            Assert.True(config.PassThroughCancelsLockdown);
            Assert.False(config.EgressCancelsLockdown);
            Assert.Equal(Delay.Types.Units.Minutes, config.LockDownCancelDelay.DelayUnits);
            Assert.Equal(5u, config.LockDownCancelDelay.Delay_);
            Assert.Equal(0xA5, new LockdownConfigurationSerializer().SerializeToByte(config));
        }
    }
}
