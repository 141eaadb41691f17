using System;
using System.Linq;
using System.Security;
using System.ServiceModel;
using LandeVex;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Xunit;

namespace Managers.Tests
{
    [Collection("Managers")]
    public class UsersAndCredentialsTests
    {
        private readonly ManagersFixture _fixture;

        public UsersAndCredentialsTests(ManagersFixture fixture)
        {
            _fixture = fixture;
            ManagersFixture.UseLocalPrincipal();
        }

        [Fact]
        public void UserWithACredential_GetsItsDoorPrivilege_AndRemovingTheUserRemovesTheCredential()
        {
            var door = new DoorManager().UpdateDoor(_fixture.NewDoor("Lab door"));
            var users = new UserManager();
            var credentials = new CredentialManager();

            var user = users.UpdateUser(_fixture.NewUser("ada"));
            var credential = credentials.UpdateCredential(new Credential
            {
                Name = "Ada's card",
                UserId = user.UserId,
                CredentialStatus = CredentialStatus.Active,
                ExpirationDate = DateTime.UtcNow.AddYears(1)
            });
            credentials.SavePrivilege(new PrivilegeItem
            {
                ItemType = PrivilegeItemType.Door,
                ItemId = door.DoorId,
                ParentId = credential.CredentialId,
                TimeScheduleId = _fixture.AlwaysScheduleId
            });

            Assert.Equal(new[] { door.DoorId }, credentials.GetDirectPrivilegeDoorIds(credential.CredentialId));
            Assert.Contains(credentials.GetAllPrivilegesForDoor(door.DoorId), x => x.ParentId == credential.CredentialId);
            Assert.Contains(credentials.GetUserCredentials(user.UserId), x => x.CredentialId == credential.CredentialId);

            users.RemoveUser(user.UserId);

            Assert.Empty(credentials.GetUserCredentials(user.UserId));
            Assert.DoesNotContain(users.GetAllUsers(), x => x.UserId == user.UserId);
            // The removed credential keeps its privilege rows, but its card is rewritten without
            // any.
            var cards = ObjectBase.Container.GetExportedValue<ICardService>();
            var update = cards.BuildCardUpdates(credential.CredentialId);
            Assert.True(update.HasChanges);
            Assert.Empty(ProtoBufCaster.StructToCard(null, update.PrivilegeFilePlainText, null, null).Privileges.AccessPrivileges);
        }

        [Fact]
        public void ADoorPrivilegeEditedFromTheList_KeepsItsExternalId()
        {
            var door = new DoorManager().UpdateDoor(_fixture.NewDoor("Print room"));
            var user = new UserManager().UpdateUser(_fixture.NewUser("lin"));
            var credentials = new CredentialManager();
            var credential = credentials.UpdateCredential(new Credential
            {
                Name = "Lin's card",
                UserId = user.UserId,
                CredentialStatus = CredentialStatus.Active,
                ExpirationDate = DateTime.UtcNow.AddYears(1)
            });
            credentials.SavePrivilege(new PrivilegeItem
            {
                ItemType = PrivilegeItemType.Door,
                ItemId = door.DoorId,
                ParentId = credential.CredentialId,
                TimeScheduleId = _fixture.AlwaysScheduleId,
                ExternalId = "hr-privilege-7"
            });

            var privilege = credentials.GetDirectPrivileges(credential.CredentialId).Single();
            privilege.Toggle = true;
            credentials.SavePrivilege(privilege);

            Assert.Equal("hr-privilege-7", credentials.GetDirectPrivileges(credential.CredentialId).Single().ExternalId);
        }

        [Fact]
        public void ASecondUserWithTheSameExternalId_GetsItSuffixed()
        {
            var users = new UserManager();
            var first = _fixture.NewUser("grace");
            first.ExternalId = "hr-1001";
            var second = _fixture.NewUser("grace2");
            second.ExternalId = "hr-1001";

            var savedFirst = users.UpdateUser(first);
            var savedSecond = users.UpdateUser(second);

            Assert.Equal("hr-1001", savedFirst.ExternalId);
            Assert.StartsWith("hr-1001_", savedSecond.ExternalId);
            Assert.Equal(savedFirst.UserId, users.GetUserByExternalId("hr-1001").UserId);
        }

        [Fact]
        public void AnOperatorWithoutTheCreateClaim_CannotAddAUser_ButOneWithItCan()
        {
            try
            {
                _fixture.UseOperatorPrincipal(new[] { "users" }, "read");
                Assert.Throws<SecurityException>(() => new UserManager().UpdateUser(_fixture.NewUser("mallory")));

                _fixture.UseOperatorPrincipal(new[] { "users" }, "read", "create");
                var user = new UserManager().UpdateUser(_fixture.NewUser("trent"));
                Assert.NotEqual(0, user.UserId);
            }
            finally
            {
                ManagersFixture.UseLocalPrincipal();
            }
        }

        [Fact]
        public void AnOperatorWhoMayOnlyReadUsers_CannotRemoveAUsersOrganisationLink()
        {
            var user = new UserManager().UpdateUser(_fixture.NewUser("victor"));
            var links = new OrganizationCredentialUserManager();
            var link = links.UpdateOrganizationCredentialUser(new OrganizationCredentialUser { UserId = user.UserId });

            try
            {
                _fixture.UseOperatorPrincipal(new[] { "users" }, "read");
                Assert.Contains("Access denied to users/delete", Assert.ThrowsAny<FaultException>(() => links.RemoveOrganizationCredentialUser(link.OrganizationCredentialUserId)).Message);
                Assert.Contains("Access denied to users/delete", Assert.ThrowsAny<FaultException>(() => links.RemoveOrganizationCredentialUser(link.OrganizationCredentialUserId, true)).Message);
            }
            finally
            {
                ManagersFixture.UseLocalPrincipal();
            }
            Assert.False(links.GetOrganizationCredentialUser(user.UserId, _fixture.MasterOrganization.OrganizationId).DeleteFlag);
        }
    }
}
