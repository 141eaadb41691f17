using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.ViewModels;
using Splat;
using Xunit;
using ServerUser = Sytaro.Business.Entities.User;
using ServerUserGroup = Sytaro.Business.Entities.UserGroup;

namespace Sections.Tests
{
    /// <summary>
    /// The user groups section: its list shows the server's groups, a new group is saved from the
    /// group editor, a user joins it from the user's groups tab, and removing one asks first.
    /// </summary>
    [Collection("Sections")]
    public class UserGroupsSectionTests
    {
        private readonly SectionsFixture _fixture;

        public UserGroupsSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task List_SavesANewGroup_AUserJoinsIt_AndRemovesItWhenConfirmed()
        {
            var existing = SectionsFixture.AsServer(() => SectionsFixture.Server<IUserGroupService>().UpdateUserGroup(new ServerUserGroup
            {
                UserGroupName = "Night staff",
                OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid,
            }));
            var list = new ManageUserGroupsViewModel(_fixture.Shell);
            var answer = false;
            list.ConfirmRemove.RegisterHandler(interaction => interaction.SetOutput(answer));

            await list.RefreshCommand.Execute();
            await Eventually.True(() => list.UserGroups.Any(x => x.UserGroupId == existing.UserGroupId), "the server's group is listed");

            await list.NewUserGroupCommand.Execute();
            var editor = Assert.IsType<EditUserGroupViewModel>(_fixture.Shell.Router.GetCurrentViewModel());
            var general = Assert.IsType<EditUserGroupGeneralViewModel>(Assert.Single(editor.TabItems));
            general.SaveConfirmation.RegisterHandler(interaction => interaction.SetOutput(true));
            general.UserGroup.UserGroupName = "Cleaners";
            await general.SaveCommand.Execute();
            var created = Assert.Single(ServerGroups(), x => x.UserGroupName == "Cleaners");
            await Eventually.True(() => list.UserGroups.Any(x => x.UserGroupId == created.UserGroupId), "the new group is listed");

            var user = SectionsFixture.AsServer(() => SectionsFixture.Server<IUserService>().UpdateUser(new ServerUser
            {
                FirstName = "Eva",
                LastName = "Holm",
                OrganizationId = _fixture.MasterOrganization.OrganizationId,
                OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid,
            }));
            var userGroups = new EditUserUserGroupsViewModel(_fixture.Shell, Locator.Current.GetService<IUserProvider>().GetUser(user.UserId), true);
            await userGroups.ReloadUserGroupKeyValueList.Execute();
            await userGroups.ReloadAssignedUserGroups.Execute();
            userGroups.SelectedAvailableUserGroup = userGroups.AvailableUserGroups.Single(x => x.Key == created.UserGroupId);
            await userGroups.AssignUserGroupCommand.Execute(userGroups.SelectedAvailableUserGroup);
            Assert.Contains(SectionsFixture.AsCaller(() => SectionsFixture.Server<IUserGroupService>().GetAssignedUserGroups(user.UserId)), x => x.UserGroupId == created.UserGroupId);
            await Eventually.True(() => userGroups.AssignedUserGroups.Any(x => x.Key == created.UserGroupId) && userGroups.AvailableUserGroups.All(x => x.Key != created.UserGroupId), "the group moves to the user's groups");

            var row = list.UserGroups.Single(x => x.UserGroupId == created.UserGroupId);
            Assert.Equal(string.Empty, await list.RemoveUserGroupCommand.Execute(row));
            Assert.Contains(ServerGroups(), x => x.UserGroupId == created.UserGroupId);

            answer = true;
            Assert.Equal("Cleaners", await list.RemoveUserGroupCommand.Execute(row));
            Assert.DoesNotContain(ServerGroups(), x => x.UserGroupId == created.UserGroupId);
            await Eventually.True(() => list.UserGroups.All(x => x.UserGroupId != created.UserGroupId), "the removed group leaves the list");
        }

        [Fact]
        public async Task UsersGroupsTab_CreatesNoGroupWithoutAName()
        {
            var user = SectionsFixture.AsServer(() => SectionsFixture.Server<IUserService>().UpdateUser(new ServerUser
            {
                FirstName = "Olof",
                LastName = "Dahl",
                OrganizationId = _fixture.MasterOrganization.OrganizationId,
                OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid,
            }));
            var userGroups = new EditUserUserGroupsViewModel(_fixture.Shell, Locator.Current.GetService<IUserProvider>().GetUser(user.UserId), true);

            userGroups.SelectedAvailableUserGroupText = " ";

            Assert.False(await userGroups.CreateNewUserGroupCommand.CanExecute.FirstAsync());
        }

        [Fact]
        public async Task Provider_UsersGroupIdsShowAGroupAssignedAfterTheyWereRead()
        {
            var user = SectionsFixture.AsServer(() => SectionsFixture.Server<IUserService>().UpdateUser(new ServerUser
            {
                FirstName = "Ines",
                LastName = "Berg",
                OrganizationId = _fixture.MasterOrganization.OrganizationId,
                OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid,
            }));
            var group = SectionsFixture.AsServer(() => SectionsFixture.Server<IUserGroupService>().UpdateUserGroup(new ServerUserGroup
            {
                UserGroupName = "Gardeners",
                OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid,
            }));
            var provider = Locator.Current.GetService<IUserGroupProvider>();
            Assert.Empty(await provider.GetUsersUserGroupIdsAsync(user.UserId));

            await provider.AddUserGroupToUserAsync(group.UserGroupId, user.UserId);

            Assert.Contains(group.UserGroupId, await provider.GetUsersUserGroupIdsAsync(user.UserId));
        }

        private static ServerUserGroup[] ServerGroups()
        {
            return SectionsFixture.AsCaller(() => SectionsFixture.Server<IUserGroupService>().GetUserGroups(false));
        }
    }
}
