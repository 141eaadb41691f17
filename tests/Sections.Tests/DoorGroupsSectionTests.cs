using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using Splat;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.ViewModels;
using Xunit;

namespace Sections.Tests
{
    /// <summary>
    /// The door groups section: its list shows the server's groups, a new group is saved from its
    /// editor, and removing one asks first.
    /// </summary>
    [Collection("Sections")]
    public class DoorGroupsSectionTests
    {
        private readonly SectionsFixture _fixture;

        public DoorGroupsSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task List_CreatesAndRemovesADoorGroup()
        {
            var list = new ManageDoorGroupsViewModel(_fixture.Shell);
            var answer = false;
            list.ConfirmRemove.RegisterHandler(interaction => interaction.SetOutput(answer));

            await list.RefreshCommand.Execute();
            var serverGroups = ServerGroups();
            await Eventually.True(() => serverGroups.All(g => list.DoorGroups.Any(x => x.DoorGroupId == g.DoorGroupId)), "the server's door groups are listed");

            await list.NewDoorGroupCommand.Execute();
            var editor = Assert.IsType<EditDoorGroupViewModel>(_fixture.Shell.Router.NavigationStack.Last());
            var general = Assert.IsType<EditDoorGroupGeneralViewModel>(editor.TabItems[0]);
            general.SaveConfirmation.RegisterHandler(interaction => interaction.SetOutput(true));
            general.DoorGroup.DoorGroupName = "Loading docks";
            var saved = await general.SaveCommand.Execute();
            var created = Assert.Single(ServerGroups(), g => g.DoorGroupName == "Loading docks");

            await list.RefreshCommand.Execute();
            await Eventually.True(() => list.DoorGroups.Any(x => x.DoorGroupId == created.DoorGroupId), "the new door group is listed");
            var row = list.DoorGroups.Single(x => x.DoorGroupId == created.DoorGroupId);

            Assert.Equal(string.Empty, await list.RemoveDoorGroupCommand.Execute(row));
            Assert.Contains(ServerGroups(), g => g.DoorGroupId == created.DoorGroupId);

            answer = true;
            Assert.Equal("Loading docks", await list.RemoveDoorGroupCommand.Execute(row));
            Assert.DoesNotContain(ServerGroups(), g => g.DoorGroupId == created.DoorGroupId);
        }

        [Fact]
        public async Task Editor_SavesAnEditMadeAfterASave()
        {
            var provider = Locator.Current.GetService<IDoorGroupProvider>();
            var group = (Sytaro.Client.Entities.DoorGroup)(await provider.SaveDoorGroupAsync(new Sytaro.Client.Entities.DoorGroup { DoorGroupName = "Stairwells", OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid })).SavedObject;
            var general = new EditDoorGroupGeneralViewModel(_fixture.Shell, group, true, provider);
            general.SaveConfirmation.RegisterHandler(interaction => interaction.SetOutput(true));
            Sytaro.Client.Entities.DoorGroup shown = null;
            general.WhenAnyValue(x => x.DoorGroup).Subscribe(x => shown = x);

            await general.SaveCommand.Execute();
            await Eventually.True(() => general.DoorGroup != group, "the saved group is taken");
            shown.DoorGroupName = "Stairwells north";
            await general.SaveCommand.Execute();

            Assert.Contains(ServerGroups(), g => g.DoorGroupId == group.DoorGroupId && g.DoorGroupName == "Stairwells north");
        }

        private static Sytaro.Business.Entities.DoorGroup[] ServerGroups()
        {
            return SectionsFixture.AsCaller(() => SectionsFixture.Server<IDoorGroupService>().GetDoorGroups(false).ToArray());
        }
    }
}
