using System.Linq;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;
using Sytaro.Security;
using Xunit;
using Client = Sytaro.Client.Entities;
using ClientContracts = Sytaro.Client.Contracts;

namespace CloudAndGroups.Tests
{
    /// <summary>
    /// The user group service as the client's user group provider calls it (its contract and
    /// entities).
    /// </summary>
    [Collection("Groups")]
    public class UserGroupServiceTests
    {
        private readonly GroupsFixture _fixture;

        public UserGroupServiceTests(GroupsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void AUserManagerSavesAGroupAndItsUsers_ADoorManagerIsRefused()
        {
            var user = AddUser("ug-ann");
            var client = _fixture.Client<IUserGroupService, ClientContracts.IUserGroupService>();

            GroupsFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.UserModuleManage);
            var saved = client.UpdateUserGroup(new Client.UserGroup { UserGroupName = "Night shift" });
            Assert.NotEqual(0, saved.UserGroupId);
            Assert.Equal(_fixture.MasterOrganization.OrganizationGuid, saved.OrganizationGuid);
            Assert.False(string.IsNullOrEmpty(saved.ExternalId));

            client.AssignUserToUserGroup(saved.UserGroupId, user.UserId);
            client.AssignUserToUserGroup(saved.UserGroupId, user.UserId);
            Assert.Equal("ug-ann", Assert.Single(client.GetAssignedUsers(saved.UserGroupId)).UserName);
            Assert.Equal("Night shift", Assert.Single(client.GetAssignedUserGroups(user.UserId)).UserGroupName);
            Assert.Contains(client.GetUserGroups(false), x => x.UserGroupId == saved.UserGroupId && x.UserGroupName == "Night shift");

            saved.Notes = "weekdays";
            Assert.Equal("weekdays", client.UpdateUserGroup(saved).Notes);
            Assert.Equal("weekdays", client.GetUserGroup(saved.UserGroupId).Notes);

            client.RemoveUserFromUserGroup(saved.UserGroupId, user.UserId);
            Assert.Empty(client.GetAssignedUsers(saved.UserGroupId));

            GroupsFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.DoorModuleManage);
            ServiceAssert.Refused(() => client.GetUserGroups(false), "usergroups");
            ServiceAssert.Refused(() => client.UpdateUserGroup(new Client.UserGroup { UserGroupName = "Not allowed" }), "usergroups");
        }

        [Fact]
        public void AnImportAddsTheGroupWithItsListedUsers_SkipsItAgainUnlessForced_AndTheExportListsThem()
        {
            var ann = AddUser("imp-ann");
            var bob = AddUser("imp-bob|x");
            var client = _fixture.Client<IUserGroupService, ClientContracts.IUserGroupService>();
            GroupsFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.UserModuleManage);

            var row = new Client.ImportUserGroupDTO { ExternalId = "ug-import-1", UserGroupName = "Imported", UserList = "imp-ann|imp-bob\\|x|nobody" };
            Assert.Equal(ImportStatus.Imported, client.ImportUserGroup(row).ImportStatus);
            var group = client.GetUserGroups(false).Single(x => x.ExternalId == "ug-import-1");
            Assert.Equal(new[] { ann.UserId, bob.UserId }, client.GetAssignedUsers(group.UserGroupId).Select(x => x.UserId).OrderBy(x => x));

            row.UserGroupName = "Renamed";
            Assert.Equal(ImportStatus.Skipped, client.ImportUserGroup(row).ImportStatus);
            Assert.Equal("Imported", client.GetUserGroup(group.UserGroupId).UserGroupName);
            row.ForceUpdate = true;
            Assert.Equal(ImportStatus.Updated, client.ImportUserGroup(row).ImportStatus);
            Assert.Equal("Renamed", client.GetUserGroup(group.UserGroupId).UserGroupName);
            Assert.Equal(ImportStatus.MissingExternalId, client.ImportUserGroup(new Client.ImportUserGroupDTO { UserGroupName = "No id" }).ImportStatus);

            var server = _fixture.Client<IUserGroupService, IUserGroupService>();
            var exported = server.GetUserGroupsForExport().Single(x => x.ExternalId == "ug-import-1");
            Assert.Contains(exported.UserList, new[] { "imp-ann|imp-bob\\|x", "imp-bob\\|x|imp-ann" });
        }

        [Fact]
        public void ARemovedGroupIsNoLongerListedNorAmongTheGroupsOfItsUsers()
        {
            var user = AddUser("rm-ann");
            var client = _fixture.Client<IUserGroupService, ClientContracts.IUserGroupService>();
            GroupsFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.UserModuleManage);
            var group = client.UpdateUserGroup(new Client.UserGroup { UserGroupName = "Temporary" });
            client.AssignUserToUserGroup(group.UserGroupId, user.UserId);

            client.RemoveUserGroup(group.UserGroupId, false);

            Assert.DoesNotContain(client.GetUserGroups(false), x => x.UserGroupId == group.UserGroupId);
            Assert.DoesNotContain(client.GetUserGroupsAsKeyValuePair(), x => x.Key == group.UserGroupId);
            Assert.Empty(client.GetAssignedUserGroups(user.UserId));
        }

        private User AddUser(string userName)
        {
            return TestData.AddUser(_fixture, userName);
        }
    }
}
