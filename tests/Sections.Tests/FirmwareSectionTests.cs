using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Splat;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.ViewModels;
using Xunit;
using ServerFirmwareFile = Sytaro.Business.Entities.FirmwareFile;

namespace Sections.Tests
{
    /// <summary>
    /// The firmware section: its list shows the server's firmware files, deleting one asks first, and the
    /// firmware editor saves from its toolbar entry.
    /// </summary>
    [Collection("Sections")]
    public class FirmwareSectionTests
    {
        private readonly SectionsFixture _fixture;

        public FirmwareSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task List_ShowsTheServersFirmware_AndDeletesOneOnlyWhenConfirmed()
        {
            var firmware = SectionsFixture.AsServer(() => SectionsFixture.Server<IFirmwareService>()
                .UpdateControllerFirmware(new ServerFirmwareFile { RawVersion = "9.8.7", VersionMajor = 9, VersionMinor = 8, VersionBuild = 7 }));
            var list = new ManageFirmwaresViewModel(_fixture.Shell);
            var answer = false;
            list.ConfirmDelete.RegisterHandler(interaction => interaction.SetOutput(answer));

            await list.RefreshCommand.Execute();
            await Eventually.True(() => list.FirmwareFiles.Any(x => x.ControllerFirmwareId == firmware.ControllerFirmwareId), "the firmware is listed");
            var row = list.FirmwareFiles.Single(x => x.ControllerFirmwareId == firmware.ControllerFirmwareId);

            Assert.Equal(string.Empty, await list.DeleteControllerFirmwareCommand.Execute(row));
            Assert.Contains(ServerFirmware(), x => x.ControllerFirmwareId == firmware.ControllerFirmwareId);

            answer = true;
            Assert.Equal("9.8.7", await list.DeleteControllerFirmwareCommand.Execute(row));
            Assert.DoesNotContain(ServerFirmware(), x => x.ControllerFirmwareId == firmware.ControllerFirmwareId);
            await Eventually.True(() => list.FirmwareFiles.All(x => x.ControllerFirmwareId != firmware.ControllerFirmwareId), "the deleted firmware leaves the list");
        }

        [Fact]
        public async Task Editor_SavesTheFirmwareFromItsToolbarEntry()
        {
            var general = new EditFirmwareGeneralViewModel(_fixture.Shell, new Sytaro.Client.Entities.FirmwareFile { RawVersion = "9.8.6", VersionMajor = 9, VersionMinor = 8, VersionBuild = 6 });

            Assert.Same(general.SaveCommand, general.HeaderCommands.Single().Command);
            var saved = await general.SaveCommand.Execute();

            Assert.True(saved.IsNew);
            Assert.Contains(ServerFirmware(), x => x.ControllerFirmwareId == general.ControllerFirmware.ControllerFirmwareId && x.RawVersion == "9.8.6");
            Assert.Contains(Locator.Current.GetService<IFirmwareProvider>().AllObjects.Items, x => x.ControllerFirmwareId == general.ControllerFirmware.ControllerFirmwareId);
        }

        private static ServerFirmwareFile[] ServerFirmware()
        {
            return SectionsFixture.AsServer(() => SectionsFixture.Server<IFirmwareService>().GetAllFirmware().ToArray());
        }
    }
}
