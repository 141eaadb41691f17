using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.LandeLin.ViewModels;
using Xunit;

namespace Sections.Tests
{
    /// <summary>
    /// The assistance buttons section: the button editor saves a new button, the list shows the
    /// server's buttons, removing one asks first, and a button needs a label.
    /// </summary>
    [Collection("Sections")]
    public class AssistanceButtonsSectionTests
    {
        private readonly SectionsFixture _fixture;

        public AssistanceButtonsSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task List_CreatesAndRemovesAButton()
        {
            var list = new ManageAssistanceButtonsViewModel(_fixture.Shell);
            var answer = false;
            list.ConfirmRemove.RegisterHandler(interaction => interaction.SetOutput(answer));

            var general = await NewButton(list);
            general.ButtonConfiguration.ButtonLabel = "Call security";
            await general.SaveCommand.Execute();
            var created = ServerButtons().Single(x => x.ButtonLabel == "Call security");

            await list.RefreshCommand.Execute();
            await Eventually.True(() => ServerButtons().All(s => list.ButtonConfigurations.Any(x => x.AssistanceButtonConfigurationId == s.AssistanceButtonConfigurationId)), "the server's buttons are listed");

            var row = list.ButtonConfigurations.Single(x => x.AssistanceButtonConfigurationId == created.AssistanceButtonConfigurationId);
            Assert.Equal("Remove cancelled.", await list.RemoveButtonCommand.Execute(row));
            Assert.Contains(ServerButtons(), x => x.AssistanceButtonConfigurationId == created.AssistanceButtonConfigurationId);

            answer = true;
            await list.RemoveButtonCommand.Execute(row);
            Assert.DoesNotContain(ServerButtons(), x => x.AssistanceButtonConfigurationId == created.AssistanceButtonConfigurationId);
            await Eventually.True(() => list.ButtonConfigurations.All(x => x.AssistanceButtonConfigurationId != created.AssistanceButtonConfigurationId), "the removed button leaves the list");
        }

        [Fact]
        public async Task Editor_SavesNoButtonWithoutALabel()
        {
            var general = await NewButton(new ManageAssistanceButtonsViewModel(_fixture.Shell));

            general.ButtonConfiguration.ButtonLabel = " ";

            Assert.False(await general.SaveCommand.CanExecute.FirstAsync());
        }

        [Fact]
        public async Task Assignments_MovingAnAssignmentToAnotherGroupListsItOnce()
        {
            var button = SectionsFixture.AsServer(() => SectionsFixture.Server<IAssistanceButtonService>().UpdateAssistanceButtonConfiguration(new Sytaro.Business.Entities.AssistanceButtonConfiguration { ButtonLabel = "Call reception" }));
            var first = UserGroup("Front desk");
            var second = UserGroup("Back office");
            var assignments = new EditAssistanceButtonAssignmentsViewModel(_fixture.Shell, new Sytaro.Client.Entities.AssistanceButtonConfiguration { AssistanceButtonConfigurationId = button.AssistanceButtonConfigurationId, ButtonLabel = "Call reception" }, true);
            var pick = first;
            _fixture.Dialogs.Answer = dialog =>
            {
                var select = Assert.IsType<SelectUserGroupDialogViewModel>(dialog);
                select.SelectedUserGroup = select.UserGroups.Single(x => x.Key == pick.UserGroupId);
                select.AffirmativeCommand.Execute().Subscribe();
            };
            await assignments.AddUserGroupCommand.Execute();
            await Eventually.True(() => assignments.UserGroupAssignments.Count == 1, "the assignment is listed");

            pick = second;
            await assignments.EditUserGroupCommand.Execute(assignments.UserGroupAssignments[0]);

            await Eventually.True(() => assignments.UserGroupAssignments.Count == 1 && assignments.UserGroupAssignments[0].UserGroupId == second.UserGroupId, "only the moved assignment is listed");
        }

        private Sytaro.Business.Entities.UserGroup UserGroup(string name)
        {
            return SectionsFixture.AsServer(() => SectionsFixture.Server<IUserGroupService>().UpdateUserGroup(new Sytaro.Business.Entities.UserGroup { UserGroupName = name, OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid }));
        }

        private async Task<EditAssistanceButtonGeneralViewModel> NewButton(ManageAssistanceButtonsViewModel list)
        {
            var editor = await list.NewButtonCommand.Execute();
            await Eventually.True(() => _fixture.Shell.Router.NavigationStack.LastOrDefault() == editor, "the button editor opens");
            var general = Assert.IsType<EditAssistanceButtonGeneralViewModel>(editor.SelectedItem);
            general.SaveConfirmation.RegisterHandler(interaction => interaction.SetOutput(true));
            return general;
        }

        private static Sytaro.Business.Entities.AssistanceButtonConfiguration[] ServerButtons()
        {
            return SectionsFixture.AsServer(() => SectionsFixture.Server<IAssistanceButtonService>().GetAssistanceButtonConfigurations().ToArray());
        }
    }
}
