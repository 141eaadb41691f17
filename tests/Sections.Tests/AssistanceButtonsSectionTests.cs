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
