using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sytaro.Communication.Common.Server.Beacon;
using Sytaro.Core.Common;
using Sytaro.LandeLin.ViewModels;
using Xunit;

namespace Sections.Tests
{
    /// <summary>
    /// The beacons beside the controllers list: a controller's check-in that the server holds is listed, and
    /// allowing it lets the server answer the controller's next check-in.
    /// </summary>
    [Collection("Sections")]
    public class BeaconsSectionTests
    {
        private readonly SectionsFixture _fixture;

        public BeaconsSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task List_ShowsAHeldCheckIn_AndAllowingItLetsTheServerAnswer()
        {
            var beacon = new BeaconInfo { BeaconType = BeaconType.Controller, Address = "beacon-test-controller", Port = 4001, BeaconStatus = BeaconStatus.Good, MACAddress = "00:11:22:33:44:55" };
            var beacons = SectionsFixture.Server<IBeaconCommunicationManager>();
            Assert.False(beacons.CanSendResponseTo(beacon));

            var list = new ManageBeaconsViewModel(_fixture.Shell);
            await list.RefreshCommand.Execute();
            await Eventually.True(() => list.BeaconInfos.Any(x => x.Address == beacon.Address), "the held check-in is listed");
            Assert.Empty(list.ReBeaconInfos);

            await list.AllowBeaconCommand.Execute(list.BeaconInfos.Single(x => x.Address == beacon.Address));

            Assert.True(beacons.CanSendResponseTo(beacon));
        }
    }
}
