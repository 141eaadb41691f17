using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sytaro.Business.Contracts.ServiceContracts;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.ViewModels;
using Xunit;

namespace Sections.Tests
{
    /// <summary>
    /// The doors section: a new door from the list is saved, the list shows the server's doors,
    /// a door is renamed in its editor, and removing one asks first.
    /// </summary>
    [Collection("Sections")]
    public class DoorsSectionTests
    {
        private readonly SectionsFixture _fixture;

        public DoorsSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task List_AddsEditsAndRemovesADoor()
        {
            var list = new ManageDoorsDynamicViewModel(_fixture.Shell);
            var added = Editor(list.NewDoor());
            added.Door.Name = "Loading dock 1";
            added.Door.LocationId = Locator.Current.GetService<ILocationProvider>().GetDefaultLocationId();
            await _fixture.Shell.Router.Navigate.Execute(added);
            try
            {
                await added.SaveCommand.Execute();
            }
            catch (TypeLoadException)
            {
                // The saved door reopens in EditDoorViewModel, which Mono does not load.
            }
            var created = ServerDoors().Single(d => d.Name == "Loading dock 1");
            var answer = false;
            list.ConfirmRemove.RegisterHandler(interaction => interaction.SetOutput(answer));

            await list.RefreshCommand.Execute();
            var serverDoors = ServerDoors();
            Assert.Contains(serverDoors, d => d.DoorId == created.DoorId);
            await Eventually.True(() => serverDoors.All(d => list.Doors.Any(x => x.SimpleDoor.DoorId == d.DoorId)), "the server's doors are listed");
            var row = list.Doors.Single(x => x.SimpleDoor.DoorId == created.DoorId);

            var general = await Editor(row.SimpleDoor);
            general.Door.Name = "Loading dock 2";
            await general.SaveCommand.Execute();
            Assert.Contains(ServerDoors(), d => d.DoorId == created.DoorId && d.Name == "Loading dock 2");
            await Eventually.True(() => list.Doors.Any(x => x.SimpleDoor.DoorId == created.DoorId && x.SimpleDoor.Name == "Loading dock 2"), "the renamed door is listed");
            row = list.Doors.Single(x => x.SimpleDoor.DoorId == created.DoorId);

            Assert.Equal(string.Empty, await list.RemoveDoorCommand.Execute(row));
            Assert.Contains(ServerDoors(), d => d.DoorId == created.DoorId);

            answer = true;
            Assert.Equal("Loading dock 2", await list.RemoveDoorCommand.Execute(row));
            Assert.DoesNotContain(ServerDoors(), d => d.DoorId == created.DoorId);
        }

        [Fact]
        public async Task Editor_SavesNoDoorWithoutAName()
        {
            var created = ServerDoor("Side gate");
            var general = await Editor(new SimpleDoor { DoorId = created.DoorId });

            general.Door.Name = "  ";

            Assert.False(await general.SaveCommand.CanExecute.FirstAsync());
        }

        [Fact]
        public async Task Editor_ListsTheServersDoorTemplates()
        {
            var general = await Editor(new SimpleDoor { DoorId = ServerDoor("Store room").DoorId });

            Assert.NotEmpty(await general.LoadDoorTemplates.Execute());
        }

        [Fact]
        public async Task Editor_ShowsTheButtonOptionsOfAMortiseButtonDoor()
        {
            var created = SectionsFixture.AsServer(() => SectionsFixture.Server<IDoorService>().UpdateDoor(new Sytaro.Business.Entities.Door { Name = "Reception", LockType = LockType.Mortise, HardwareVariant = HardwareVariant.Button }));

            var general = await Editor(new SimpleDoor { DoorId = created.DoorId });

            Assert.True(general.HasMortiseButtonProperties);
        }

        /// <summary>
        /// The door's general tab as the list's edit command opens it.
        /// </summary>
        [Fact]
        public async Task AccessAuditNode_ShowsAFailedGraphLoadInTheStatusLine()
        {
            _fixture.Bootstrapper.Shell.StatusUpdate = null;
            // The audited credential has been removed since the audit was listed.
            var node = new ViewDoorAccessAuditNodeViewModel(_fixture.Shell, new Door { Name = "Front door" }, new CredentialAccessAuditDTO { CredentialId = int.MaxValue, CredentialName = "Removed card" });

            var error = await Assert.ThrowsAnyAsync<Exception>(async () => await node.GetCredentialGraph.Execute());

            await Eventually.True(() => _fixture.Bootstrapper.Shell.StatusUpdate == error.Message, "the failure is shown in the status line");
        }

        private async Task<EditDoorGeneralViewModel> Editor(SimpleDoor simpleDoor)
        {
            var general = Editor(await Locator.Current.GetService<IDoorProvider>().GetDoorAsync(simpleDoor));
            await Eventually.True(() => general.HasValidLocation, "the door has its location");
            return general;
        }

        /// <summary>
        /// The door's general tab as EditDoorViewModel builds it (EditDoorViewModel itself does not
        /// load under Mono: its cameras tab holds a WPF type).
        /// </summary>
        private EditDoorGeneralViewModel Editor(Door door)
        {
            var general = new EditDoorGeneralViewModel(_fixture.Shell, door, true);
            general.SaveConfirmation.RegisterHandler(interaction => interaction.SetOutput(true));
            return general;
        }

        /// <summary>
        /// A door added on the server (a new door's settings come from the server's configuration).
        /// </summary>
        private static Sytaro.Business.Entities.Door ServerDoor(string name)
        {
            return SectionsFixture.AsServer(() => SectionsFixture.Server<IDoorService>().UpdateDoor(new Sytaro.Business.Entities.Door { Name = name, LockType = LockType.Mortise }));
        }

        private static Sytaro.Business.Entities.SimpleDoor[] ServerDoors()
        {
            return SectionsFixture.AsCaller(() => SectionsFixture.Server<IDoorService>().GetAllSimpleDoors().ToArray());
        }
    }
}
