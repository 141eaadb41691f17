using System;
using System.Linq;
using System.Threading;
using Sytaro.Business.Entities;
using Sytaro.Core.Data;
using Sytaro.Core.Events;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using Xunit;

namespace Sytaro.Data.Tests
{
    [Collection("Database")]
    public class DoorAndUserRepositoryTests
    {
        private readonly DatabaseFixture _database;

        public DoorAndUserRepositoryTests(DatabaseFixture database)
        {
            _database = database;
        }

        [Fact]
        public void DoorIsAddedReadUpdatedAndRemoved()
        {
            var doors = _database.RemovableRepositories.GetRepository<IDoorRepository>();

            var door = doors.Add(_database.NewDoor("Front door"));
            Assert.True(door.DoorId > 0);
            Assert.True(door.CreatedDateTime > DateTime.UtcNow.AddMinutes(-5));

            door.Name = "Main entrance";
            doors.Update(door);
            Assert.Equal("Main entrance", doors.Get(door.DoorId).Name);
            Assert.Contains(doors.GetDoorsByLocation(_database.LocationId), d => d.DoorId == door.DoorId);

            doors.Remove(door.DoorId);
            Assert.DoesNotContain(doors.Get(), d => d.DoorId == door.DoorId);
            Assert.DoesNotContain(doors.GetAsync().Result, d => d.DoorId == door.DoorId);
            Assert.True(doors.Get(door.DoorId).DeleteFlag);
        }

        [Fact]
        public void DoorRemovedThroughTheBaseClassRaisesItsRemovedEvent()
        {
            var doors = (RemovableDataRepositoryBase<Door, CommonModelContext>)_database.RemovableRepositories.GetRepository<IDoorRepository>();
            var door = doors.Add(_database.NewDoor("Side door"));
            var removed = new ManualResetEventSlim();
            DataEventHandler onRemoved = (sender, args) => { if (args.EntityId == door.DoorId) removed.Set(); };
            var events = DataEventManagerController.GetRemovableDataEventManager<Door>();
            events.EntityRemovedEvent += onRemoved;
            try
            {
                doors.Remove(door.DoorId);

                Assert.True(removed.Wait(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                events.EntityRemovedEvent -= onRemoved;
            }
        }

        [Fact]
        public void DoorsAreFilteredByOrganisationUnlessShared()
        {
            var doors = _database.RemovableRepositories.GetRepository<IDoorRepository>();
            var own = doors.Add(_database.NewDoor("Own door"));
            var foreignDoor = _database.NewDoor("Foreign door");
            foreignDoor.OrganizationGuid = Guid.NewGuid();
            foreignDoor.ShareWithChildrenOrgs = false;
            var foreign = doors.Add(foreignDoor);
            var sharedDoor = _database.NewDoor("Shared door");
            sharedDoor.OrganizationGuid = Guid.NewGuid();
            sharedDoor.ShareWithChildrenOrgs = true;
            var shared = doors.Add(sharedDoor);

            var visible = doors.GetEntitiesFiltered(new[] { _database.MasterOrganization.OrganizationGuid }).Select(d => d.DoorId).ToList();

            Assert.Contains(own.DoorId, visible);
            Assert.Contains(shared.DoorId, visible);
            Assert.DoesNotContain(foreign.DoorId, visible);
        }

        [Fact]
        public void DoorsAreAddedToAndRemovedFromDoorGroups()
        {
            var doors = _database.RemovableRepositories.GetRepository<IDoorRepository>();
            var doorGroups = _database.RemovableRepositories.GetRepository<IDoorGroupRepository>();
            var group = doorGroups.Add(new DoorGroup { DoorGroupName = "Wing A", OrganizationGuid = _database.MasterOrganization.OrganizationGuid });
            var first = doors.Add(_database.NewDoor("Wing A first"));
            var second = doors.Add(_database.NewDoor("Wing A second"));

            doorGroups.AddDoorToDoorGroup(group.DoorGroupId, first.DoorId);
            doorGroups.AddDoorToDoorGroup(group.DoorGroupId, second.DoorId);
            doorGroups.RemoveDoorFromDoorGroup(group.DoorGroupId, first.DoorId);

            Assert.Equal(new[] { second.DoorId }, doorGroups.GetAssignedDoorIds(group.DoorGroupId));
            Assert.Equal(new[] { group.DoorGroupId }, doors.GetDoorWithDoorGroups(second.DoorId).AssignedDoorGroups.Select(g => g.DoorGroupId));
            Assert.Empty(doors.GetDoorWithDoorGroups(first.DoorId).AssignedDoorGroups);
            Assert.Equal(new[] { second.DoorId }, doors.GetDoorIdsThatBelongToDoorGroups(new[] { group.DoorGroupId }));
        }

        [Fact]
        public void DoorIsFoundByItsBluetoothAddressWrittenWithoutColons()
        {
            var door = _database.RemovableRepositories.GetRepository<IDoorRepository>().Add(_database.NewDoor("Side door"));
            var properties = _database.DataRepositories.GetRepository<IDoorExtendedPropertiesRepository>();
            properties.AddToDoor(new DoorExtendedProperties { DoorId = door.DoorId, BluetoothAddresses = new[] { "C0:FF:EE:00:00:01" } });

            Assert.Equal(door.DoorId, properties.GetDoorExtendedPropertiesForBLEAddress("C0FFEE000001").DoorId);
        }

        [Fact]
        public void UserIsAddedFoundByEmailAndRemoved()
        {
            var users = _database.RemovableRepositories.GetRepository<IUserRepository>();
            var user = users.Add(_database.NewUser("ann"));
            var other = users.Add(_database.NewUser("bob"));

            Assert.Equal(user.UserId, users.GetUserByEmail("ANN@example.test").UserId);
            Assert.Equal(new[] { user.UserId, other.UserId }.OrderBy(x => x), users.GetUsersByIds(new[] { user.UserId, other.UserId, -1 }).Keys.OrderBy(x => x));

            user.LastName = "Smith";
            users.Update(user);
            Assert.Equal("Smith", users.Get(user.UserId).LastName);

            users.Remove(user.UserId);
            Assert.Null(users.GetUserByEmail("ann@example.test"));
            Assert.Equal(new[] { other.UserId }, users.GetUsersByIds(new[] { user.UserId, other.UserId }).Keys);
        }
    }
}
