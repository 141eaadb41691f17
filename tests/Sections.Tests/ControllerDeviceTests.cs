using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Splat;
using Sytaro.Client.Contracts;
using Sytaro.Communication.Common.Helpers;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.ViewModels;
using Xunit;
using Controller = Sytaro.Client.Entities.Controller;

namespace Sections.Tests
{
    /// <summary>
    /// The screens that talk to a connected controller: the controller editor restarts it, its offline doors tab
    /// shows the doors it hears and asks it for a new scan, and a door's assign-controller dialog lists the
    /// controllers near the door's address.
    /// </summary>
    [Collection("Sections")]
    public class ControllerDeviceTests : IClassFixture<ControllerDeviceFixture>
    {
        private readonly SectionsFixture _fixture;
        private readonly ControllerDeviceFixture _device;

        public ControllerDeviceTests(SectionsFixture fixture, ControllerDeviceFixture device)
        {
            _fixture = fixture;
            _device = device;
        }

        [Fact]
        public async Task ControllerEditor_RestartsTheController_WhenConfirmed()
        {
            var general = new EditControllerGeneralViewModel(_fixture.Shell, await ClientController());
            _fixture.Dialogs.Answer = dialog =>
            {
                var confirm = Assert.IsType<RestartControllerConfirmDialogViewModel>(dialog);
                confirm.FullSystemRestart = true;
                confirm.ContinueCommand.Execute().Subscribe();
            };
            var restarts = _device.Device.Restarts;

            await general.RestartControllerCommand.Execute();

            Assert.Equal(restarts + 1, _device.Device.Restarts);
        }

        [Fact]
        public async Task OfflineDoorsTab_ShowsTheDoorsTheControllerHears_AndRefreshScansAgain()
        {
            var tab = new EditAssignedOfflineDoorsViewModel(_fixture.Shell, await ClientController());
            var percentage = BluetoothHelper.GetRssiPercent(ControllerDeviceFixture.DoorRssi);
            await Eventually.True(() =>
            {
                tab.LoadOfflineDoorAssignments.Execute().Wait();
                return Shown(tab, _device.Door.DoorId) == percentage;
            }, "the door is listed with the signal the controller hears");

            var other = SectionsFixture.AsServer(() =>
            {
                var doors = SectionsFixture.Server<Sytaro.Business.Contracts.ServiceContracts.IDoorService>();
                var door = doors.UpdateDoor(new Sytaro.Business.Entities.Door { Name = "Archive back lock", LockType = LockType.Mortise, DoorType = DoorType.Offline });
                doors.UpdateBluetoothAddresses(door.DoorId, new[] { "C0:FF:EE:00:21:02" });
                return door;
            });
            _device.Device.Hear("C0:FF:EE:00:21:02", -75);
            var reports = _device.Device.ScanReports;
            var scans = 0;
            Action<Models.AcsController.ControllerCommand> counter = command => scans += command.BleScanCommand != null ? 1 : 0;
            _device.Device.CommandReceived += counter;
            try
            {
                await tab.RefreshDoorsCommand.Execute();
                await Eventually.True(() => scans > 0, "the controller is asked to scan");
            }
            finally
            {
                _device.Device.CommandReceived -= counter;
            }
            await Eventually.True(() => _device.Device.ScanReports > reports, "the controller reports what it hears");

            await Eventually.True(() =>
            {
                tab.LoadOfflineDoorAssignments.Execute().Wait();
                return Shown(tab, other.DoorId) == BluetoothHelper.GetRssiPercent(-75) && Shown(tab, _device.Door.DoorId) == percentage;
            }, "both doors are listed with the signal the controller hears");
        }

        [Fact]
        public async Task AssignControllerDialog_ListsTheControllersNearTheDoor()
        {
            var dialog = new AssignDoorControllerViewModel(_fixture.Shell, _device.Door.DoorId, _device.Door.Name, ControllerDeviceFixture.DoorAddress, DoorType.Offline,
                Locator.Current.GetService<IDoorProvider>(), Locator.Current.GetService<IControllerProvider>());

            await Eventually.True(() =>
            {
                dialog.LoadSuggestedControllersCommand.Execute().Wait();
                return dialog.Controllers.Any(x => x.ControllerId == _device.Controller.ControllerId);
            }, "the controller that hears the door is listed");

            var row = dialog.Controllers.Single(x => x.ControllerId == _device.Controller.ControllerId);
            Assert.Equal("Archive controller", row.Name);
            Assert.Equal(BluetoothHelper.GetRssiPercent(ControllerDeviceFixture.DoorRssi), row.RssiPercentage);
        }

        [Fact]
        public void AnUnknownControllerOrAddress_GivesFalseOrNothing()
        {
            var services = Locator.Current.GetService<IServiceFactory>();
            var controllers = services.CreateClient<IControllerService>();
            var doors = services.CreateClient<IDoorService>();

            Assert.False(controllers.RestartController(Guid.NewGuid(), false));
            Assert.False(controllers.RefreshBleScanList(Guid.NewGuid()));
            Assert.Empty(doors.GetOfflineDoorRssiForController(-1));
            Assert.Empty(doors.GetNearbyControllersByBleAddress("C0:FF:EE:00:21:FF"));
            Assert.Empty(doors.GetNearbyControllersByBleAddress(null));
        }

        private Task<Controller> ClientController()
        {
            return Locator.Current.GetService<IControllerProvider>().GetControllerAsync(_device.Controller.ControllerId);
        }

        /// <summary>
        /// The signal the tab shows for the door, among the assigned or the other offline doors.
        /// </summary>
        private static int? Shown(EditAssignedOfflineDoorsViewModel tab, int doorId)
        {
            return tab.AssignedOfflineDoors.Concat(tab.AvailableOfflineDoors).FirstOrDefault(x => x.DoorId == doorId)?.RssiPercentage;
        }
    }
}
