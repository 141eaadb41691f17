using System;
using System.Linq;
using Xunit;

namespace WebApi.Tests
{
    [Collection("WebApi")]
    public class DoorTests
    {
        private readonly WebApiFixture _fixture;

        public DoorTests(WebApiFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void ADoorIsCreatedReadUpdatedAndRemoved()
        {
            var created = _fixture.Post("api/door/createdoor", new { ExternalId = "door-3001", Name = "Front door", LockType = "Cylindrical" });
            var doorId = (int)created["DoorId"];
            Assert.Equal("Offline", (string)created["DoorType"]);

            _fixture.Put($"api/door/updatedoor/{doorId}", new { DoorId = doorId, ExternalId = "door-3001", Name = "Main entrance" });

            var read = _fixture.Get("api/door/getdoorbyexternalid/door-3001");
            Assert.Equal(doorId, (int)read["DoorId"]);
            Assert.Equal("Main entrance", (string)read["Name"]);
            Assert.Contains(_fixture.Get("api/door/getdoors"), x => (int)x["DoorId"] == doorId);

            _fixture.Delete($"api/door/removedoor/{doorId}");

            Assert.DoesNotContain(_fixture.Get("api/door/getdoors"), x => (int)x["DoorId"] == doorId);
        }

        [Fact]
        public void AnUpdateWithoutAMinimumValidationDateKeepsTheStoredOne()
        {
            var doorId = (int)_fixture.Post("api/door/createdoor", new { ExternalId = "door-3011", Name = "Store room", MinimumValidationDate = "2024-05-01T12:00:00Z" })["DoorId"];

            _fixture.Put($"api/door/updatedoor/{doorId}", new { DoorId = doorId, ExternalId = "door-3011", Name = "Store room east" });

            var read = _fixture.Get("api/door/getdoorbyexternalid/door-3011");
            Assert.Equal("Store room east", (string)read["Name"]);
            Assert.Equal(new DateTime(2024, 5, 1), ((DateTime)read["MinimumValidationDate"]).Date);
        }

        [Fact]
        public void ADoorGroupIsCreatedWithADoorAndUpdatedToAnotherByExternalIds()
        {
            var firstDoor = _fixture.Post("api/door/createdoor", new { ExternalId = "door-3101", Name = "Lab door" });
            var firstDoorId = (int)firstDoor["DoorId"];
            Assert.Equal("Online", (string)firstDoor["DoorType"]);
            var secondDoorId = (int)_fixture.Post("api/door/createdoor", new { ExternalId = "door-3102", Name = "Lab annex door" })["DoorId"];

            var created = _fixture.Post("api/door/createdoorgroup", new { ExternalId = "group-3101", Name = "Labs", AssignedDoorsExternalIds = new[] { "door-3101" } });
            var doorGroupId = (int)created["DoorGroupId"];
            Assert.Equal(new[] { firstDoorId }, created["AssignedDoorsIds"].Select(x => (int)x));

            _fixture.Put("api/door/updatedoorgroupbyexternalid/group-3101", new { DoorGroupId = doorGroupId, ExternalId = "group-3101", AssignedDoorsExternalIds = new[] { "door-3102" } });

            var read = _fixture.Get("api/door/getdoorgroupbyexternalid/group-3101");
            Assert.Equal("Labs", (string)read["Name"]);
            Assert.Equal(new[] { secondDoorId }, read["AssignedDoorsIds"].Select(x => (int)x));
            Assert.Equal(new[] { "door-3102" }, read["AssignedDoorsExternalIds"].Select(x => (string)x));
            Assert.Contains(_fixture.Get("api/door/getdoorgroups"), x => (int)x["DoorGroupId"] == doorGroupId);
        }

        [Fact]
        public void ALocationIsCreatedAndUpdated()
        {
            var created = _fixture.Post("api/door/createlocation", new { ExternalId = "site-3201", LocationName = "North site", City = "Utrecht" });
            var locationId = (int)created["LocationId"];

            _fixture.Put($"api/door/updatelocation/{locationId}", new { LocationId = locationId, LocationName = "North campus" });

            var read = _fixture.Get("api/door/getlocations").Single(x => (int)x["LocationId"] == locationId);
            Assert.Equal("North campus", (string)read["LocationName"]);
            Assert.Equal("Utrecht", (string)read["City"]);
            Assert.Equal("site-3201", (string)read["ExternalId"]);
        }
    }
}
