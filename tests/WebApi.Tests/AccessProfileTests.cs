using System.Net;
using System.Net.Http;
using Xunit;

namespace WebApi.Tests
{
    [Collection("WebApi")]
    public class AccessProfileTests
    {
        private readonly WebApiFixture _fixture;

        public AccessProfileTests(WebApiFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void AnAccessProfileGetsADoorPrivilegeAndIsRemoved()
        {
            var doorId = (int)_fixture.Post("api/door/createdoor", new { ExternalId = "door-4001", Name = "Store room" })["DoorId"];
            var scheduleId = _fixture.AlwaysScheduleId();

            var created = _fixture.Post("api/accessprofile/createaccessprofile", new { ExternalId = "profile-4001", Name = "Stock keepers" });
            var accessProfileId = (int)created["AccessProfileId"];

            _fixture.Put($"api/accessprofile/savedoorprivilegeassignment/{accessProfileId}", new { DoorId = doorId, TimeScheduleId = scheduleId, Toggle = true });

            var read = _fixture.Get("api/accessprofile/getaccessprofilebyexternalid/profile-4001");
            var privilege = Assert.Single(read["DoorPrivileges"]);
            Assert.Equal(doorId, (int)privilege["DoorId"]);
            Assert.Equal(scheduleId, (int)privilege["TimeScheduleId"]);
            Assert.True((bool)privilege["Toggle"]);

            _fixture.Delete("api/accessprofile/removeaccessprofilebyexternalid/profile-4001");

            Assert.DoesNotContain(_fixture.Get("api/accessprofile/getaccessprofiles"), x => (int)x["AccessProfileId"] == accessProfileId);
        }

        [Fact]
        public void AnUpdateSkipsADoorPrivilegeWhoseDoorIsNotFound()
        {
            var doorId = (int)_fixture.Post("api/door/createdoor", new { ExternalId = "door-4201", Name = "Porters' lodge" })["DoorId"];
            var scheduleId = _fixture.AlwaysScheduleId();
            var accessProfileId = (int)_fixture.Post("api/accessprofile/createaccessprofile", new { ExternalId = "profile-4201", Name = "Porters" })["AccessProfileId"];
            var stored = Assert.Single(_fixture.Put($"api/accessprofile/savedoorprivilegeassignment/{accessProfileId}", new { DoorId = doorId, TimeScheduleId = scheduleId })["DoorPrivileges"]);
            var storedId = (int)stored["PrivilegeId"];

            // The stored privilege moved to a door that is not found, and a new one without a door.
            _fixture.Put($"api/accessprofile/updateaccessprofile/{accessProfileId}", new
            {
                AccessProfileId = accessProfileId,
                Name = "Night porters",
                DoorPrivileges = new object[]
                {
                    new { PrivilegeId = storedId, DoorExternalId = "door-4299", TimeScheduleId = scheduleId, Toggle = true },
                    new { TimeScheduleId = scheduleId, Toggle = true }
                }
            });

            var read = _fixture.Get("api/accessprofile/getaccessprofilebyexternalid/profile-4201");
            Assert.Equal("Night porters", (string)read["Name"]);
            var privilege = Assert.Single(read["DoorPrivileges"]);
            Assert.Equal(doorId, (int)privilege["DoorId"]);
            Assert.False((bool)privilege["Toggle"]);

            // The stored privilege changed without naming its door keeps that door.
            _fixture.Put($"api/accessprofile/updateaccessprofile/{accessProfileId}", new
            {
                AccessProfileId = accessProfileId,
                Name = "Night porters",
                DoorPrivileges = new object[] { new { PrivilegeId = storedId, TimeScheduleId = scheduleId, Toggle = true } }
            });

            privilege = Assert.Single(_fixture.Get("api/accessprofile/getaccessprofilebyexternalid/profile-4201")["DoorPrivileges"]);
            Assert.Equal(doorId, (int)privilege["DoorId"]);
            Assert.True((bool)privilege["Toggle"]);
        }

        [Fact]
        public void AnUpdateSkipsADoorGroupPrivilegeWhoseDoorGroupIsNotFound()
        {
            var doorGroupId = (int)_fixture.Post("api/door/createdoorgroup", new { ExternalId = "group-4301", Name = "Lodges" })["DoorGroupId"];
            var scheduleId = _fixture.AlwaysScheduleId();
            var accessProfileId = (int)_fixture.Post("api/accessprofile/createaccessprofile", new { ExternalId = "profile-4301", Name = "Wardens" })["AccessProfileId"];
            var stored = Assert.Single(_fixture.Put($"api/accessprofile/savedoorgroupprivilegeassignment/{accessProfileId}", new { DoorGroupId = doorGroupId, TimeScheduleId = scheduleId })["DoorGroupPrivileges"]);
            var storedId = (int)stored["PrivilegeId"];

            // The stored privilege moved to a door group that is not found, and a new one naming
            // an unknown door group.
            _fixture.Put($"api/accessprofile/updateaccessprofile/{accessProfileId}", new
            {
                AccessProfileId = accessProfileId,
                Name = "Night wardens",
                DoorGroupPrivileges = new object[]
                {
                    new { PrivilegeId = storedId, DoorGroupExternalId = "group-4399", TimeScheduleId = scheduleId, Toggle = true },
                    new { DoorGroupId = 434399, TimeScheduleId = scheduleId }
                }
            });

            var read = _fixture.Get("api/accessprofile/getaccessprofilebyexternalid/profile-4301");
            Assert.Equal("Night wardens", (string)read["Name"]);
            var privilege = Assert.Single(read["DoorGroupPrivileges"]);
            Assert.Equal(doorGroupId, (int)privilege["DoorGroupId"]);
            Assert.False((bool)privilege["Toggle"]);

            // The stored privilege changed without naming its door group keeps that group.
            _fixture.Put($"api/accessprofile/updateaccessprofile/{accessProfileId}", new
            {
                AccessProfileId = accessProfileId,
                Name = "Night wardens",
                DoorGroupPrivileges = new object[] { new { PrivilegeId = storedId, TimeScheduleId = scheduleId, Toggle = true } }
            });

            privilege = Assert.Single(_fixture.Get("api/accessprofile/getaccessprofilebyexternalid/profile-4301")["DoorGroupPrivileges"]);
            Assert.Equal(doorGroupId, (int)privilege["DoorGroupId"]);
            Assert.True((bool)privilege["Toggle"]);
        }

        [Fact]
        public void AnUpdateByIdWithoutAnExternalIdKeepsTheStoredOne()
        {
            var accessProfileId = (int)_fixture.Post("api/accessprofile/createaccessprofile", new { ExternalId = "profile-4101", Name = "Cleaners" })["AccessProfileId"];

            _fixture.Put($"api/accessprofile/updateaccessprofile/{accessProfileId}", new { AccessProfileId = accessProfileId, Name = "Night cleaners" });

            Assert.Equal("Night cleaners", (string)_fixture.Get("api/accessprofile/getaccessprofilebyexternalid/profile-4101")["Name"]);
        }

        [Fact]
        public void AnUpdateOfAnUnknownProfileIsNotFound()
        {
            Assert.Equal(HttpStatusCode.NotFound, _fixture.StatusOf(HttpMethod.Put, "api/accessprofile/updateaccessprofile/4199", new { AccessProfileId = 4199, Name = "Nobody" }));
        }
    }
}
