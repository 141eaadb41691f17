using System;
using DateTime = Models.Shared.DateTime;
using Google.Protobuf;
using LandeVex;
using Models.Card;
using Models.Shared;
using Xunit;

namespace Models.Tests
{
    public class CardFileTests
    {
        private static readonly byte[] CryptoCredentialId = { 0, 0, 0, 0, 0, 0, 0x75, 0x30 };

        private static User NewUser()
        {
            return new User
            {
                FormatVersion = 1,
                SystemId = ByteString.CopyFrom(new byte[] { 9, 8, 7, 6, 5, 4, 3, 2, 1, 0, 1, 2, 3, 4, 5, 6 }),
                EncodedId = ByteString.CopyFrom(CryptoCredentialId),
                OidBitCount = 26,
                Oid = ByteString.CopyFrom(new byte[16] { 0x12, 0x34, 0x56, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0 }),
                ActivationDate = new DateTime { UnixDateTime = 1700000000 },
                ExpirationDate = new DateTime { UnixDateTime = 1893456000 },
                Pin = ByteString.CopyFrom(new byte[] { 1, 2, 3, 4 })
            };
        }

        [Fact]
        public void EncryptedCardFiles_CastBackToTheCard()
        {
            var privileges = new Privileges { RevalidationDate = new DateTime { UnixDateTime = 1710000000 } };
            var privilege = new AccessPrivilege
            {
                DoorOrZone = new DoorZoneUnion { Type = DoorZoneUnion.Types.DZType.Zone, Number = 5 },
                Attributes = new Attributes { Normal = true, FirstIn = true }
            };
            privilege.AccessIntervals.Add(new AccessInterval { StartTime = 291, Duration = 5, Sunday = true, Holiday = true });
            privilege.AccessIntervals.Add(new AccessInterval());
            privilege.AccessIntervals.Add(new AccessInterval());
            privilege.AccessIntervals.Add(new AccessInterval());
            privileges.AccessPrivileges.Add(privilege);
            var audits = new Audits();
            audits.Audits_.Add(new Audit
            {
                DateTime = new DateTime { UnixDateTime = 1700000100 },
                Id = ByteString.CopyFrom(CryptoCredentialId),
                Event = new EventUnion { Group = EventUnion.Types.EventType.ValidAccess, ValidAccess = ValidAccess.Entry },
                EventDetails = 3
            });
            var key = CardCryptography.GetDerivedKey("site card key", CryptoCredentialId);

            var card = ProtoBufCaster.StructToCard(
                ProtoBufCaster.CreateUserFile(NewUser(), key),
                ProtoBufCaster.CreatePrivilegeFile(privileges, key),
                ProtoBufCaster.CreateAuditFile(audits),
                null,
                key);

            Assert.Equal(NewUser(), card.User);
            Assert.Equal(privileges, card.Privileges);
            Assert.Equal(audits, card.Audits);
        }

        [Fact]
        public void AuditFile_ReadsBackAnAuditWithoutIdAndAnEgressEvent()
        {
            var audits = new Audits();
            audits.Audits_.Add(new Audit
            {
                DateTime = new DateTime { UnixDateTime = 1700000100 },
                Event = new EventUnion { Group = EventUnion.Types.EventType.DoorAlert, DoorAlert = DoorAlert.DoorForcedOpen }
            });
            audits.Audits_.Add(new Audit
            {
                DateTime = new DateTime { UnixDateTime = 1700000200 },
                Id = ByteString.CopyFrom(CryptoCredentialId),
                Event = new EventUnion { Group = EventUnion.Types.EventType.ContactPoint, ContactPoint = ContactPoint.EgressDetected },
                EventDetails = 3
            });

            var read = ProtoBufCaster.StructToAudits(ProtoBufCaster.CreateAuditFile(audits));

            audits.Audits_[0].Id = ByteString.CopyFrom(new byte[8]);
            Assert.Equal(audits, read);
        }

        [Fact]
        public void EncryptAndGetIV_GivesTheAesCbcCipherText()
        {
            // AES-128 CBC, the first block of NIST SP 800-38A F.2.1.
            var key = new byte[] { 0x2b, 0x7e, 0x15, 0x16, 0x28, 0xae, 0xd2, 0xa6, 0xab, 0xf7, 0x15, 0x88, 0x09, 0xcf, 0x4f, 0x3c };
            var iv = new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 };
            var plain = new byte[] { 0x6b, 0xc1, 0xbe, 0xe2, 0x2e, 0x40, 0x9f, 0x96, 0xe9, 0x3d, 0x7e, 0x11, 0x73, 0x93, 0x17, 0x2a };

            Assert.Equal(new byte[] { 0x76, 0x49, 0xab, 0xac, 0x81, 0x19, 0xb2, 0x46, 0xce, 0xe9, 0x8e, 0x9b, 0x12, 0xe9, 0x19, 0x7d },
                CardCryptography.EncryptAndGetIV(plain, iv, key));
        }

        [Fact]
        public void UserFile_ReadWithAnotherCredentialsKey_FailsItsCrc()
        {
            var userFile = ProtoBufCaster.CreateUserFile(NewUser(), CardCryptography.GetDerivedKey("site card key", CryptoCredentialId));
            var otherKey = CardCryptography.GetDerivedKey("site card key", new byte[] { 0, 0, 0, 0, 0, 0, 0x75, 0x31 });

            var error = Assert.Throws<Exception>(() => ProtoBufCaster.StructToCard(userFile, null, null, null, otherKey));
            Assert.Equal("Bad Crc for user file", error.Message);
        }
    }
}
