using System;
using System.Linq;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Xunit;

namespace Managers.Tests
{
    [Collection("Managers")]
    public class DoorsAndDoorGroupsTests
    {
        private readonly ManagersFixture _fixture;

        public DoorsAndDoorGroupsTests(ManagersFixture fixture)
        {
            _fixture = fixture;
            ManagersFixture.UseLocalPrincipal();
        }

        [Fact]
        public void NewDoor_JoinsTheAutoEnrollGroups_AndLeavesAGroupItIsTakenOutOf()
        {
            var doorGroups = new DoorGroupManager();
            var autoEnroll = doorGroups.UpdateDoorGroup(new DoorGroup
            {
                DoorGroupName = "Every new door",
                AutoEnroll = true,
                OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid
            });

            var door = new DoorManager().UpdateDoor(_fixture.NewDoor("Front entrance"));

            Assert.Contains(door.DoorId, doorGroups.GetAssignedDoors(autoEnroll.DoorGroupId).Select(x => x.DoorId));
            Assert.Contains(door.DoorId, new DoorManager().GetDoorsByDoorGroupAsKeyValue(autoEnroll.DoorGroupId).Select(x => x.Key));

            doorGroups.RemoveDoorFromDoorGroup(autoEnroll.DoorGroupId, door.DoorId);

            Assert.DoesNotContain(door.DoorId, doorGroups.GetAssignedDoors(autoEnroll.DoorGroupId).Select(x => x.DoorId));
        }

        [Fact]
        public void DoorGroupImport_NamesItsDoors_AndASecondImportIsSkippedUnlessForced()
        {
            var doorManager = new DoorManager();
            var door = doorManager.UpdateDoor(_fixture.NewDoor("Store | room"));
            var doorGroups = new DoorGroupManager();
            var row = new ImportDoorGroupDTO
            {
                ExternalId = "zone-42",
                DoorGroupName = "Stores",
                DoorList = "Store \\| room"
            };

            var first = doorGroups.ImportDoorGroup(row);
            var second = doorGroups.ImportDoorGroup(row);
            row.ForceUpdate = true;
            row.DoorGroupName = "All stores";
            var forced = doorGroups.ImportDoorGroup(row);

            Assert.Equal(Sytaro.Core.Enums.ImportStatus.Imported, first.ImportStatus);
            Assert.Equal(Sytaro.Core.Enums.ImportStatus.Skipped, second.ImportStatus);
            Assert.Equal(Sytaro.Core.Enums.ImportStatus.Updated, forced.ImportStatus);
            var group = doorGroups.GetDoorGroupByExternalId("zone-42");
            Assert.Equal("All stores", group.DoorGroupName);
            Assert.Equal(new[] { door.DoorId }, doorGroups.GetAssignedDoors(group.DoorGroupId).Select(x => x.DoorId));
        }

        [Fact]
        public void TransportPrivilegesOfADoorGroup_NameOnlyTheDoorsOfThatGroup()
        {
            var doorManager = new DoorManager();
            var lobby = doorManager.UpdateDoor(_fixture.NewDoor("Cloud lobby"));
            var lab = doorManager.UpdateDoor(_fixture.NewDoor("Cloud lab"));
            var doorGroups = new DoorGroupManager();
            var lobbies = doorGroups.UpdateDoorGroup(new DoorGroup { DoorGroupName = "Lobbies", OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid });
            var labs = doorGroups.UpdateDoorGroup(new DoorGroup { DoorGroupName = "Labs", OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid });
            doorGroups.AssignDoorToDoorGroup(lobbies.DoorGroupId, lobby.DoorId);
            doorGroups.AssignDoorToDoorGroup(labs.DoorGroupId, lab.DoorId);
            var user = new UserManager().UpdateUser(_fixture.NewUser("hedy"));
            var credentials = new CredentialManager();
            var credential = credentials.UpdateCredential(new Credential
            {
                Name = "Hedy's phone",
                UserId = user.UserId,
                CredentialStatus = CredentialStatus.Active,
                ExpirationDate = DateTime.UtcNow.AddYears(1)
            });
            credentials.SavePrivilege(new PrivilegeItem { ItemType = PrivilegeItemType.DoorGroup, ItemId = lobbies.DoorGroupId, ParentId = credential.CredentialId, TimeScheduleId = _fixture.AlwaysScheduleId });

            var transport = ObjectBase.Container.GetExportedValue<IAcsTransportDataService>();
            var privileges = transport.GetTransportPrivilegeListAsync(new[] { credential.CredentialId }, new[] { lobby.DoorId, lab.DoorId }).Result;

            Assert.Equal(new[] { lobby.DoorId }, privileges.Where(x => x.CredentialId == credential.CredentialId).Select(x => x.DoorId));
        }

        [Fact]
        public void MigratingALocation_MovesItsDoors()
        {
            var locations = new LocationManager();
            var oldLocation = locations.UpdateLocation(new Location { LocationName = "Old wing", OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid });
            var newLocation = locations.UpdateLocation(new Location { LocationName = "New wing", OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid });
            var doorManager = new DoorManager();
            var newDoor = _fixture.NewDoor("Wing door");
            newDoor.LocationId = oldLocation.LocationId;
            var door = doorManager.UpdateDoor(newDoor);

            locations.MigrateLocation(oldLocation.LocationId, newLocation.LocationId);
            locations.RemoveLocation(oldLocation.LocationId);

            Assert.Equal(newLocation.LocationId, doorManager.GetDoor(door.DoorId).LocationId);
            Assert.DoesNotContain(locations.GetLocations(), x => x.LocationId == oldLocation.LocationId);
        }

        [Fact]
        public void TheSimpleDoorList_NamesEachDoorsLocation()
        {
            var location = new LocationManager().UpdateLocation(new Location { LocationName = "Simple list wing", OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid });
            var newDoor = _fixture.NewDoor("Simple list door");
            newDoor.LocationId = location.LocationId;
            var door = new DoorManager().UpdateDoor(newDoor);
            new DoorManager().UpdateDoorExtendedProperties(new DoorExtendedProperties { DoorId = door.DoorId, BatteryPowerRemaining = 80 });

            var simpleDoors = new SimpleDoorManager().GetAllSimpleDoorsAsync().Result;

            Assert.Equal("Simple list wing", simpleDoors.Single(x => x.DoorId == door.DoorId).LocationName);
            Assert.Equal("80%", simpleDoors.Single(x => x.DoorId == door.DoorId).BatteryPowerRemaining);
        }

        [Fact]
        public void TheSimpleDoorList_HoldsRemovedDoorsOnlyWhenAskedFor()
        {
            var doorManager = new DoorManager();
            var kept = doorManager.UpdateDoor(_fixture.NewDoor("Simple list kept door"));
            var removed = doorManager.UpdateDoor(_fixture.NewDoor("Simple list removed door"));
            doorManager.RemoveDoor(removed.DoorId, false);
            var simpleDoors = new SimpleDoorManager();

            var withRemoved = simpleDoors.GetAllSimpleDoorsAsync(true).Result.Select(x => x.DoorId).ToList();
            var withoutRemoved = simpleDoors.GetAllSimpleDoorsAsync(false).Result.Select(x => x.DoorId).ToList();

            Assert.Contains(kept.DoorId, withRemoved);
            Assert.Contains(removed.DoorId, withRemoved);
            Assert.Contains(kept.DoorId, withoutRemoved);
            Assert.DoesNotContain(removed.DoorId, withoutRemoved);
        }

        [Fact]
        public void TheDoorsLockMessageTrackers_AreReadWhileAnotherThreadChangesThem()
        {
            var trackers = new LockMessageTrackingManager();
            for (int i = 0; i < 200; i++)
                trackers.AddOrUpdateItem(new LockMessageTrackerItem(7, Guid.NewGuid(), LockMessageType.LM_LOCK_CONFIG));

            // The expiry sweep changes the trackers on the task pool as this other thread does.
            var until = DateTime.UtcNow.AddSeconds(3);
            var changer = System.Threading.Tasks.Task.Run(() =>
            {
                while (DateTime.UtcNow < until)
                {
                    var uuid = Guid.NewGuid();
                    trackers.AddOrUpdateItem(new LockMessageTrackerItem(7, uuid, LockMessageType.LM_REQUEST_AUDITS));
                    trackers.RemoveItem(uuid);
                }
            });
            while (!changer.IsCompleted)
                Assert.Single(trackers.GetLatestLockMessageTrackerItems());
            changer.Wait();

            Assert.Equal(200, trackers.GetLockMessageTrackerItems(7).Count());
        }
    }
}
