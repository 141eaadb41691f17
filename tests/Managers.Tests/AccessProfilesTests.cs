using System;
using System.Linq;
using System.Security;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Core.Enums;
using Xunit;

namespace Managers.Tests
{
    [Collection("Managers")]
    public class AccessProfilesTests
    {
        private readonly ManagersFixture _fixture;

        public AccessProfilesTests(ManagersFixture fixture)
        {
            _fixture = fixture;
            ManagersFixture.UseLocalPrincipal();
        }

        [Fact]
        public void ACredentialWithAnAccessProfile_OpensTheProfilesDoors_UntilTheProfileIsTakenAway()
        {
            var doorManager = new DoorManager();
            var vault = doorManager.UpdateDoor(_fixture.NewDoor("Vault"));
            var groupDoor = doorManager.UpdateDoor(_fixture.NewDoor("Archive"));
            var doorGroups = new DoorGroupManager();
            var group = doorGroups.UpdateDoorGroup(new DoorGroup { DoorGroupName = "Archives", OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid });
            doorGroups.AssignDoorToDoorGroup(group.DoorGroupId, groupDoor.DoorId);

            var profiles = new AccessProfileManager();
            var profile = profiles.SaveAccessProfile(new AccessProfile { Name = "Records staff" });
            profiles.SavePrivilege(new PrivilegeItem { ItemType = PrivilegeItemType.Door, ItemId = vault.DoorId, ParentId = profile.AccessProfileId, TimeScheduleId = _fixture.AlwaysScheduleId });
            profiles.SavePrivilege(new PrivilegeItem { ItemType = PrivilegeItemType.DoorGroup, ItemId = group.DoorGroupId, ParentId = profile.AccessProfileId, TimeScheduleId = _fixture.AlwaysScheduleId });

            var user = new UserManager().UpdateUser(_fixture.NewUser("rosalind"));
            var credentials = new CredentialManager();
            var credential = credentials.UpdateCredential(new Credential
            {
                Name = "Rosalind's card",
                UserId = user.UserId,
                CredentialStatus = CredentialStatus.Active,
                ExpirationDate = DateTime.UtcNow.AddYears(1)
            });

            credentials.AssignAccessProfile(credential.CredentialId, profile.AccessProfileId);

            Assert.Equal(_fixture.MasterOrganization.OrganizationGuid, profile.OrganizationGuid);
            Assert.Contains(credentials.GetAssignedAccessProfiles(credential.CredentialId), x => x.AccessProfileId == profile.AccessProfileId);
            Assert.Equal(new[] { groupDoor.DoorId, vault.DoorId }.OrderBy(x => x), credentials.GetAllPrivilegeDoorIds(credential.CredentialId).OrderBy(x => x));
            Assert.Contains(credentials.GetAllInferredCredentialsForDoor(vault.DoorId), x => x.CredentialId == credential.CredentialId);
            Assert.Contains(credentials.GetAllCredentialsForDoor(groupDoor.DoorId),
                x => x.CredentialId == credential.CredentialId && x.PrivilegeItemType == PrivilegeItemType.DoorGroup && x.PrivilegeType == PrivilegeType.AccessProfile);
            Assert.Contains(credentials.GetCredentialIdsWithAssignedAccessProfile(profile.AccessProfileId), x => x == credential.CredentialId);
            // The client's list: the profiles of the organisations the operator may read them in.
            _fixture.UseOperatorPrincipal(new[] { "accessprofiles" }, "read");
            AccessProfile withPrivileges;
            try
            {
                withPrivileges = profiles.GetAccessProfilesWithPrivileges().Single(x => x.AccessProfileId == profile.AccessProfileId);
            }
            finally
            {
                ManagersFixture.UseLocalPrincipal();
            }
            Assert.Single(withPrivileges.DoorsPrivileges);
            Assert.Single(withPrivileges.DoorGroupPrivileges);

            credentials.RemoveAccessProfile(credential.CredentialId, profile.AccessProfileId);

            Assert.Empty(credentials.GetAllPrivilegeDoorIds(credential.CredentialId));
            Assert.DoesNotContain(credentials.GetAllInferredCredentialsForDoor(vault.DoorId), x => x.CredentialId == credential.CredentialId);
        }

        [Fact]
        public void AProfile_IsReadByAnOperatorOfItsOrganisation_ButNotByOneOfAnother()
        {
            var profiles = new AccessProfileManager();
            var profile = profiles.SaveAccessProfile(new AccessProfile { Name = "Head office only" });

            try
            {
                _fixture.UseOperatorPrincipal(new[] { "accessprofiles" }, "read");
                Assert.Equal("Head office only", profiles.GetAccessProfileWithPrivileges(profile.AccessProfileId).Name);

                _fixture.UseOperatorPrincipal(Guid.NewGuid(), new[] { "accessprofiles" }, "read");
                Assert.Null(profiles.GetAccessProfileWithPrivileges(profile.AccessProfileId));
            }
            finally
            {
                ManagersFixture.UseLocalPrincipal();
            }
        }

        [Fact]
        public void AReaderOfAccessProfiles_CannotGiveAProfileADoor()
        {
            var door = new DoorManager().UpdateDoor(_fixture.NewDoor("Server room"));
            var profiles = new AccessProfileManager();
            var profile = profiles.SaveAccessProfile(new AccessProfile { Name = "Visitors" });

            try
            {
                _fixture.UseOperatorPrincipal(new[] { "accessprofiles" }, "read");
                Assert.Throws<SecurityException>(() => profiles.SavePrivilege(new PrivilegeItem { ItemType = PrivilegeItemType.Door, ItemId = door.DoorId, ParentId = profile.AccessProfileId, TimeScheduleId = _fixture.AlwaysScheduleId }));
            }
            finally
            {
                ManagersFixture.UseLocalPrincipal();
            }
            Assert.Empty(profiles.GetAccessProfileWithPrivileges(profile.AccessProfileId).DoorsPrivileges);
        }
    }
}
