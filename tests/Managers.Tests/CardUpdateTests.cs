using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using LandeVex;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Xunit;

namespace Managers.Tests
{
    [Collection("Managers")]
    public class CardUpdateTests
    {
        private readonly ManagersFixture _fixture;

        public CardUpdateTests(ManagersFixture fixture)
        {
            _fixture = fixture;
            ManagersFixture.UseLocalPrincipal();
        }

        [Fact]
        public void TheCardUpdateOfACredential_CarriesItsUserAndDoorPrivileges_EncryptedWithItsDerivedKey()
        {
            var door = new DoorManager().UpdateDoor(_fixture.NewDoor("Server room"));
            var user = _fixture.NewUser("linus");
            user.KeyPadCode = "4711";
            user = new UserManager().UpdateUser(user);
            var credentials = new CredentialManager();
            var cryptoId = new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };
            var expiration = new DateTime(2031, 6, 30, 0, 0, 0, DateTimeKind.Utc);
            var credential = credentials.UpdateCredential(new Credential
            {
                Name = "Linus's card",
                UserId = user.UserId,
                CredentialStatus = CredentialStatus.Active,
                ExpirationDate = expiration,
                CryptoCredentialId = cryptoId
            });
            credentials.SavePrivilege(new PrivilegeItem
            {
                ItemType = PrivilegeItemType.Door,
                ItemId = door.DoorId,
                ParentId = credential.CredentialId,
                TimeScheduleId = _fixture.AlwaysScheduleId,
                Toggle = true
            });

            var cards = ObjectBase.Container.GetExportedValue<Sytaro.Business.Contracts.ServiceContracts.ICardService>();
            var update = cards.BuildCardUpdates(credential.CredentialId);

            Assert.True(update.IsValid);
            Assert.Equal(credential.CredentialId, update.CredentialId);
            Assert.Equal(cryptoId, update.CryptoIdCredentialId);
            Assert.True(update.HasChanges);

            var key = CardCryptography.GetDerivedKey(ConfigurationManager.AppSettings["CardEncryptionKey"], cryptoId);
            var card = ProtoBufCaster.StructToCard(update.UserFile, update.PrivilegeFile, null, null, key);
            var plain = ProtoBufCaster.StructToCard(update.UserFilePlainText, update.PrivilegeFilePlainText, null, null);
            Assert.Equal(plain.User, card.User);
            Assert.Equal(plain.Privileges, card.Privileges);

            Assert.Equal(new byte[] { 4, 7, 1, 1 }, card.User.Pin.ToByteArray());
            Assert.Equal(BitConverter.GetBytes((long)credential.CredentialId), card.User.EncodedId.ToByteArray());
            Assert.Equal((uint)new DateTimeOffset(expiration).ToUnixTimeSeconds(), card.User.ExpirationDate.UnixDateTime);
            Assert.Equal(Sytaro.Communication.Common.GuidHelper.GetUuidByteStringFromGuid(Guid.Parse(ConfigurationManager.AppSettings["SystemId"])), card.User.SystemId);

            var privilege = Assert.Single(card.Privileges.AccessPrivileges);
            Assert.Equal(Models.Card.DoorZoneUnion.Types.DZType.Door, privilege.DoorOrZone.Type);
            Assert.Equal((uint)door.DoorId, privilege.DoorOrZone.Number);
            Assert.True(privilege.Attributes.Toggle);
            // The privilege file holds a fixed number of interval slots; the schedule's one
            // interval (the whole day, every day) comes first and the others stay empty.
            Assert.Equal(1440u, privilege.AccessIntervals[0].Duration);
            Assert.True(privilege.AccessIntervals[0].Sunday && privilege.AccessIntervals[0].Holiday);
            Assert.All(privilege.AccessIntervals.Skip(1), x => Assert.Equal(new Models.Card.AccessInterval(), x));

            // A blacklisted credential is written without privileges, so the card opens nothing.
            credentials.BlacklistCredential(credential.CredentialId);
            var stripped = ProtoBufCaster.StructToCard(null, cards.BuildCardUpdates(credential.CredentialId).PrivilegeFile, null, null, key);
            Assert.Empty(stripped.Privileges.AccessPrivileges);
        }

        [Fact]
        public void EditingTheIntervalOfASchedule_RebuildsTheCardsThatUseIt()
        {
            var schedules = new TimeScheduleManager();
            var schedule = schedules.UpdateTimeSchedule(new TimeSchedule
            {
                Name = "Day shift",
                TimeIntervals = new List<TimeInterval> { new TimeInterval { StartTimeMinutes = 8 * 60, Duration = 8 * 60, Monday = true } }
            });
            var door = new DoorManager().UpdateDoor(_fixture.NewDoor("Workshop"));
            var user = new UserManager().UpdateUser(_fixture.NewUser("margaret"));
            var credentials = new CredentialManager();
            var credential = credentials.UpdateCredential(new Credential
            {
                Name = "Margaret's card",
                UserId = user.UserId,
                CredentialStatus = CredentialStatus.Active,
                ExpirationDate = new DateTime(2031, 6, 30, 0, 0, 0, DateTimeKind.Utc),
                CryptoCredentialId = new byte[] { 0x02, 0x13, 0x24, 0x35, 0x46, 0x57, 0x68, 0x79 }
            });
            credentials.SavePrivilege(new PrivilegeItem
            {
                ItemType = PrivilegeItemType.Door,
                ItemId = door.DoorId,
                ParentId = credential.CredentialId,
                TimeScheduleId = schedule.TimeScheduleId
            });
            var cards = ObjectBase.Container.GetExportedValue<Sytaro.Business.Contracts.ServiceContracts.ICardService>();
            Assert.Contains(cards.BuildAllActiveCardUpdates(), x => x.CredentialId == credential.CredentialId);

            var interval = schedules.GetTimeSchedule(schedule.TimeScheduleId).TimeIntervals.Single();
            interval.Duration = 4 * 60;
            schedules.UpdateTimeInterval(interval);

            var update = cards.BuildAllActiveCardUpdates().Single(x => x.CredentialId == credential.CredentialId);
            var card = ProtoBufCaster.StructToCard(update.UserFilePlainText, update.PrivilegeFilePlainText, null, null);
            Assert.Equal(240u, card.Privileges.AccessPrivileges.Single().AccessIntervals[0].Duration);
        }
    }
}
