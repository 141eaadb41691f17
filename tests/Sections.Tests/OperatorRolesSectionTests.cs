using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.LandeLin.ViewModels;
using Xunit;

namespace Sections.Tests
{
    /// <summary>
    /// The operator roles section: its list shows the server's roles, a new role is created in the
    /// role editor (which then opens it with its privileges), and removing one asks first.
    /// </summary>
    [Collection("Sections")]
    public class OperatorRolesSectionTests
    {
        private readonly SectionsFixture _fixture;

        public OperatorRolesSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task List_CreatesAndRemovesARole()
        {
            var list = new ManageOperatorRolesViewModel(_fixture.Shell);
            var answer = false;
            list.ConfirmRemove.RegisterHandler(interaction => interaction.SetOutput(answer));

            await list.RefreshCommand.Execute();
            var serverRoles = ServerRoles();
            Assert.NotEmpty(serverRoles);
            await Eventually.True(() => serverRoles.All(s => list.OperatorRoles.Any(x => x.OperatorRoleId == s.OperatorRoleId)), "the server's roles are listed");

            await list.NewOperatorRoleCommand.Execute();
            var editor = Assert.IsType<EditOperatorRoleViewModel>(_fixture.Shell.Router.NavigationStack.Last());
            var general = Assert.IsType<EditOperatorRoleGeneralViewModel>(editor.SelectedItem);
            general.OperatorRole.Name = "Night guards";
            await general.SaveCommand.Execute();

            var created = ServerRoles().Single(x => x.Name == "Night guards");
            var saved = Assert.IsType<EditOperatorRoleViewModel>(_fixture.Shell.Router.NavigationStack.Last());
            Assert.Equal(created.OperatorRoleId, saved.OperatorRole.OperatorRoleId);
            Assert.Contains(saved.TabItems, x => x is EditOperatorRolePrivilegesViewModel);
            await Eventually.True(() => list.OperatorRoles.Any(x => x.OperatorRoleId == created.OperatorRoleId), "the new role is listed");

            var row = list.OperatorRoles.Single(x => x.OperatorRoleId == created.OperatorRoleId);
            await list.RemoveOperatorRoleCommand.Execute(row);
            Assert.Contains(ServerRoles(), x => x.OperatorRoleId == created.OperatorRoleId);

            answer = true;
            await list.RemoveOperatorRoleCommand.Execute(row);
            Assert.DoesNotContain(ServerRoles(), x => x.OperatorRoleId == created.OperatorRoleId);
            await Eventually.True(() => list.OperatorRoles.All(x => x.OperatorRoleId != created.OperatorRoleId), "the removed role leaves the list");
        }

        private static Sytaro.Business.Entities.OperatorRole[] ServerRoles()
        {
            return SectionsFixture.AsServer(() => SectionsFixture.Server<IOperatorService>().GetOperatorRoles().ToArray());
        }
    }
}
