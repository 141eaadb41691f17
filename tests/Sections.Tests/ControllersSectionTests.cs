using System;
using System.Linq;
using System.Reactive.Linq;
using ReactiveUI;
using System.Threading.Tasks;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.LandeLin.ViewModels;
using Sytaro.Repositories.Interfaces;
using Xunit;
using ServerController = Sytaro.Business.Entities.Controller;
using ServerControllerIO = Sytaro.Business.Entities.ControllerIO;

namespace Sections.Tests
{
    /// <summary>
    /// The controllers section: its list shows the server's controllers with their connection status, the editor
    /// saves a controller, and removing one asks first.
    /// </summary>
    [Collection("Sections")]
    public class ControllersSectionTests
    {
        private readonly SectionsFixture _fixture;

        public ControllersSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task List_ShowsTheServersControllers_AndRemovesOneOnlyWhenConfirmed()
        {
            var controller = AddController(_fixture, "Gate controller");
            var list = new ManageControllersDynamicViewModel(_fixture.Shell);
            var answer = false;
            list.ConfirmDelete.RegisterHandler(interaction => interaction.SetOutput(answer));

            // The reload lists the row; the refresh after it gives the row its status.
            await Eventually.True(() => list.Controllers.Any(x => x.ControllerGuid == controller.ControllerGuid && x.Status != null), "the controller is listed with its status");
            var row = list.Controllers.Single(x => x.ControllerGuid == controller.ControllerGuid);
            Assert.Equal("Disconnected", row.Status);

            list.OnlineFilter = true;
            await Eventually.True(() => list.Controllers.All(x => x.ControllerGuid != controller.ControllerGuid), "an offline controller leaves the online list");
            list.OnlineFilter = false;

            Assert.Equal(string.Empty, await list.DeleteControllerCommand.Execute(row));
            Assert.Contains(ServerControllers(), x => x.ControllerId == controller.ControllerId);

            answer = true;
            Assert.Equal("Gate controller", await list.DeleteControllerCommand.Execute(row));
            Assert.DoesNotContain(ServerControllers(), x => x.ControllerId == controller.ControllerId);
        }

        [Fact]
        public async Task Editor_SavesTheController()
        {
            var controller = AddController(_fixture, "Side entrance controller");
            var list = new ManageControllersDynamicViewModel(_fixture.Shell);
            await Eventually.True(() => list.Controllers.Any(x => x.ControllerGuid == controller.ControllerGuid), "the controller is listed");

            await list.EditControllerCommand.Execute(list.Controllers.Single(x => x.ControllerGuid == controller.ControllerGuid));
            var editor = Assert.IsType<EditControllerViewModel>(_fixture.Shell.Router.NavigationStack.Last());
            var general = Assert.IsType<EditControllerGeneralViewModel>(editor.SelectedItem);
            general.SaveConfirmation.RegisterHandler(interaction => interaction.SetOutput(true));
            general.Controller.Name = "Side entrance";
            await general.SaveCommand.Execute();

            Assert.Equal("Side entrance", ServerControllers().Single(x => x.ControllerId == controller.ControllerId).Name);
        }

        /// <summary>
        /// A controller the server holds but that never connected.
        /// </summary>
        internal static ServerController AddController(SectionsFixture fixture, string name)
        {
            return SectionsFixture.AsServer(() => SectionsFixture.Server<IDataRepositoryFactory>()
                .GetRepository<IControllerRepository>()
                .Add(new ServerController
                {
                    Name = name,
                    ControllerGuid = Guid.NewGuid(),
                    ControllerIO = new ServerControllerIO(),
                    OrganizationId = fixture.MasterOrganization.OrganizationId,
                    OrganizationGuid = fixture.MasterOrganization.OrganizationGuid
                }));
        }

        private static ServerController[] ServerControllers()
        {
            return SectionsFixture.AsServer(() => SectionsFixture.Server<IControllerService>().GetAllControllers().ToArray());
        }
    }
}
