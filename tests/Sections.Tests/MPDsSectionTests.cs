using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.ViewModels;
using Xunit;
using ServerOperatorMPD = Sytaro.Business.Entities.OperatorMPD;

namespace Sections.Tests
{
    /// <summary>
    /// The mobile devices section: its list shows the server's devices, a new device needs a name, and removing one
    /// asks first.
    /// </summary>
    [Collection("Sections")]
    public class MPDsSectionTests
    {
        private readonly SectionsFixture _fixture;

        public MPDsSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task List_ShowsTheServersDevices_AndRemovesOneOnlyWhenConfirmed()
        {
            var device = AddDevice("Lobby tablet");
            var list = new ManageOperatorMPDsDynamicViewModel(_fixture.Shell);
            var answer = false;
            list.ConfirmDelete.RegisterHandler(interaction => interaction.SetOutput(answer));

            await Eventually.True(() => list.OperatorMPDs.Any(x => x.OperatorMPDId == device.OperatorMPDId), "the device is listed");
            var row = list.OperatorMPDs.Single(x => x.OperatorMPDId == device.OperatorMPDId);

            Assert.Equal(string.Empty, await list.DeleteOperatorMPDCommand.Execute(row));
            Assert.Contains(ServerDevices(), x => x.OperatorMPDId == device.OperatorMPDId);

            answer = true;
            Assert.Equal("Lobby tablet", await list.DeleteOperatorMPDCommand.Execute(row));
            Assert.DoesNotContain(ServerDevices(), x => x.OperatorMPDId == device.OperatorMPDId);
            await Eventually.True(() => list.OperatorMPDs.All(x => x.OperatorMPDId != device.OperatorMPDId), "the device leaves the list");
        }

        /// <summary>
        /// The save itself is left out: the provider reads the saved device's operator name through a Task-returning
        /// WCF operation (GetOperatorUserNameAsync), as the editor's LoadOperators reads the operators, and under
        /// Mono's WCF such a call never returns.
        /// </summary>
        [Fact]
        public async Task NewDevice_IsNotSavedWithoutAName()
        {
            var list = new ManageOperatorMPDsDynamicViewModel(_fixture.Shell);
            var editor = await list.NewOperatorMPDCommand.Execute();
            var general = (EditOperatorMPDGeneralViewModel)editor.SelectedItem;
            general.OperatorMPD.OperatorUserGuid = SectionsFixture.AsServer(() => SectionsFixture.Server<IOperatorService>().GetOperatorsAsSimpleGuidKeyValuePair().First().Key);

            Assert.False(await general.SaveCommand.CanExecute.FirstAsync());
            general.OperatorMPD.Name = "Service phone";
            Assert.True(await general.SaveCommand.CanExecute.FirstAsync());
        }

        private static ServerOperatorMPD AddDevice(string name)
        {
            var operatorGuid = SectionsFixture.AsServer(() => SectionsFixture.Server<IOperatorService>().GetOperatorsAsSimpleGuidKeyValuePair().First().Key);
            return SectionsFixture.AsServer(() => SectionsFixture.Server<IOperatorMPDService>().UpdateOperatorMPD(new ServerOperatorMPD { Name = name, OperatorUserGuid = operatorGuid }));
        }

        private static ServerOperatorMPD[] ServerDevices()
        {
            return SectionsFixture.AsServer(() => SectionsFixture.Server<IOperatorMPDService>().GetAllOperatorMPDs().ToArray());
        }
    }
}
